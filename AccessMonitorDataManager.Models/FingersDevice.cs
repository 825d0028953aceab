namespace AccessMonitorDataManager.Models
{
    /// <summary>
    /// Steps and errors reported by the fingerprint scanner. WaitingForFinger is the zero value.
    /// </summary>
    public enum FingerprintsDeviceState
    {
        WaitingForFinger,
        WaitingForFingerConfirmation,
        RemoveFinger,
        FingerRecognized,
        FingerNotRecognized,
        FingerConverted,
        FingerNotConverted,
        FingerprintsMatched,
        FingerprintsMissmatched,
        MessyFingerprint,
        DeviceCommunicationError,
        DeviceImagingError,
        MissingFeatureError,
        UnknownError,
        InvalidTemplate,
        ValidTemplate,
        SavingModel,
        BufferClearing,
        FingerAbsent,
        FingerPresented,
        FingerRemoved,
        TemplateCreating,
        TemplateCreatedSuccessfully,
        TemplateAbsent,
        FingerprintCapturingError,
        RecognitionFailed,
        RecognitionError,
        RegistrationError,
        WaitForFinger,
        WaitForRecognition,
        DeviceError,
        PortError
    }

    /// <summary>
    /// The outcome that FingerprintRecognizeResult checks. Only Success unlocks the fingerprint
    /// data.
    /// </summary>
    public enum RecognizeResult
    {
        /// <summary>
        /// Распознавание прошло успешно
        /// </summary>
        Success,

        /// <summary>
        /// Ошибка работы с устройством распознавания отпечатков
        /// </summary>
        PortError,

        /// <summary>
        /// Проблема с пальцем (он размазан по сканеру или из него не хватает важных признаков)
        /// </summary>
        RecognitionError,

        /// <summary>
        /// Отменено пользователем
        /// </summary>
        Canceled
    }
}
