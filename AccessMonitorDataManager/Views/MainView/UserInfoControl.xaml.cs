namespace AccessMonitorDataManager.Views.MainView
{
    /// <summary>
    /// The selected employee and the buttons of the operations; bound to the MainView's view model.
    /// </summary>
    public partial class UserInfoControl
    {
        public UserInfoControl()
        {
            InitializeComponent();
        }
    }
}
