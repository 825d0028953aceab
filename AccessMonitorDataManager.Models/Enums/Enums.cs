namespace AccessMonitorDataManager.Models.Enums
{
    /// <summary>
    /// None is the zero value, so an unset process reads as None.
    /// </summary>
    public enum ProcessType
    {
        None,
        QRGeneration,
        HandRecognition,
        NFCOperation,
        RFIDCardOperation,
        FingerprintList
    }

    public enum OperationResult
    {
        None,
        Canceled,
        Yes,
        No
    }
}
