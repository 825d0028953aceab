namespace AccessMonitorDataManager.Views.MainView.ParcerControl
{
    /// <summary>
    /// The panels of the running operation (fingerprint, NFC, RFID card, error), chosen by the view
    /// model's OperationState.
    /// </summary>
    public partial class ParcerControl
    {
        public ParcerControl()
        {
            InitializeComponent();
        }
    }
}
