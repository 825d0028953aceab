/*
 * Names the stages of fingerprint, NFC and RFID card operations and the shared outcomes. Values
 * are numbered from 0 in declaration order, so inserting a member shifts the number of every
 * member after it wherever states are kept as integers.
 */
namespace AccessMonitorDataManager.Models
{
    /// <summary>
    /// None is the zero value, so an unset state reads as None.
    /// </summary>
    public enum OperationState
    {
        None,
        WaitingFirstTime,
        WaitingSecondTime,
        Scanning,
        BeforeFingerConfirmation,
        NFCFinding,
        NFCBeforeWrite,
        NFCProgramming,
        RFIDCardFinding,
        RFIDCardBeforeRead,
        RFIDCardProgramming,
        RFIDCardOverriding,
        FingerprintFinding,
        Success,
        Error,
        Saving,
        Running,
        RecognitionWaitingDevice,
        RecognitionPreparing,
        RecognitionPutTheFinger,
        RecognitionTakingOfFinger,
        SecondRecognitionConfirmation,
        RecognitionTiming,
        RecognitionSuccessful,
        RecognitionError,
        NFCWaitingDevice,
        NFCOperation,
        NFCRead,
        RFIDCardWaitingDevice,
        RFIDCardReading,
        RFIDCardOverride,
        RFIDCardError
    }
}
