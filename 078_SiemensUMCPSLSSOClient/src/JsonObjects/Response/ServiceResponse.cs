/*
 * Holds the fields every response shares: the action, the request id and the result, the two enums
 * read from their member names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Common;
using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Response
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class ServiceResponse
    {
        [JsonProperty("action")]
        [JsonConverter(typeof(StringEnumConverter))]
        internal ResponseType ResponseType { get; set; }

        [JsonProperty("reqId")]
        internal string ResponseId { get; set; }

        /// <summary>
        /// RequestProcessingServiceProvider either returns this value to its caller or checks it
        /// for NoSession, depending on the operation.
        /// </summary>
        [JsonProperty("result")]
        [JsonConverter(typeof(StringEnumConverter))]
        internal Result Result { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
