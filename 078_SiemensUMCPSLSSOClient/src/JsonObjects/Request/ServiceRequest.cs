/*
 * Holds the two fields every request sends: the request id and the action.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Request
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class ServiceRequest
    {
        [JsonProperty("reqId")]
        internal string RequestId { get; set; }

        /// <summary>
        /// StringEnumConverter writes the action as its enum member name instead of its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty("action")]
        internal RequestTypes RequestType { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
