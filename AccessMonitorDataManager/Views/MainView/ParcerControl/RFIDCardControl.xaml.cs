/*
 * WPF user control whose code-behind only loads its XAML layout.
 */
using System.Windows.Controls;

namespace AccessMonitorDataManager.Views.MainView.ParcerControl
{
    public partial class RFIDCardControl : UserControl
    {
        public RFIDCardControl()
        {
            // Creates the XAML-declared elements; they exist only after this call.
            InitializeComponent();
        }
    }
}
