/*
 * Outcome of a fingerprint scan, with the captured data meant to be read only on success.
 */
using NullGuard;
using System;

namespace AccessMonitorDataManager.Models
{
    [NullGuard(ValidationFlags.AllPublic)]
    public class FingerprintRecognizeResult
    {
        private byte[] fingerprintData;

        /// <summary>
        /// Throws InvalidOperationException named after the result unless it is Success; otherwise
        /// returns a copy, so callers cannot alter the stored bytes.
        /// </summary>
        public byte[] GetFingerprintData()
        {
            if (RecognizeResult != RecognizeResult.Success)
            {
                throw new InvalidOperationException(RecognizeResult.ToString());
            }

            return (byte[])fingerprintData.Clone();
        }

        public RecognizeResult RecognizeResult { get; set; }

        /// <summary>
        /// Stores the given array itself, not a copy.
        /// </summary>
        public void SetFingerprintData(byte[] bytes)
        {
            fingerprintData = bytes;
        }
    }
}
