namespace AccessMonitorDataManager.Views.MainView
{
    /// <summary>
    /// The fingerprints of the selected employee; MainView focuses FingerListItemsControl when the
    /// list opens.
    /// </summary>
    public partial class FingerprintListControl
    {
        public FingerprintListControl()
        {
            InitializeComponent();
        }
    }
}
