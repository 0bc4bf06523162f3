/*
 * Adds the authentication method, language and override flag to a change-user request;
 * UpdateTriggerChangeUserRequest fills all three before the request is sent.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Request
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class TriggerChangeUserServiceRequest : ServiceRequest
    {
        [JsonProperty("authnmethod")]
        [JsonConverter(typeof(StringEnumConverter))]
        internal AuthenticationMethod AuthenticationMethod { get; set; }


        [JsonProperty("language")]
        internal string Language { get; set; }

        /// <summary>
        /// This property is public, unlike the others; the attribute still fixes its JSON name as
        /// override.
        /// </summary>
        [JsonProperty("override")]
        public bool Override { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
