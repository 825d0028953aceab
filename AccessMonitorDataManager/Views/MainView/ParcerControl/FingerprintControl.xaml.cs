namespace AccessMonitorDataManager.Views.MainView.ParcerControl
{
    /// <summary>
    /// The fingerprint enrolment steps; MainView focuses CancelButton when an operation starts.
    /// </summary>
    public partial class FingerprintControl
    {
        public FingerprintControl()
        {
            InitializeComponent();
        }
    }
}
