namespace AccessMonitorDataManager.Models.Enums
{
    /// <summary>
    /// Free is the zero value, so an unset process reads as Free.
    /// </summary>
    public enum ProcessType
    {
        Free,
        ShowQRCode,
        AddFingerprint,
        CreateUpdateNFC,
        AddOverrideRFID,
        ShowFingerprintList
    }

    public enum OperationResult
    {
        None,
        Canceled,
        Yes,
        No
    }
}
