/*
 * Deserialization target for a reCAPTCHA verification reply, mapped from the JSON fields "success"
 * and "error-codes".
 */
namespace RFIDCardService.Models.Models
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Newtonsoft.Json;
    using NullGuard;

    public class CaptchaResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }

        [SuppressMessage(
            "Microsoft.Usage",
            "CA2227:CollectionPropertiesShouldBeReadOnly",
            Justification = "use in seriealization")]
        [JsonProperty("error-codes")]
        [AllowNull]
        public List<string> ErrorCodes { get; set; }
    }
}
