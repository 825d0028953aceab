/*
 * Deserialization target for a token response: Newtonsoft maps the snake_case JSON names to these
 * properties, and Error receives the error field when the response has one.
 */
using Newtonsoft.Json;
using System;

namespace AccessMonitorDataManager.Models
{
    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("expire_date")]
        public DateTime ExpireDate { get; set; }
    }
}
