/*
 * Holds the action of a notification message as a NotificationType read from its name;
 * UserSessionDetails derives from it, so session details also carry this action field.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Siemens.UMC.PSLSSO.Client.JsonObjects.Common;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class AsynchronousNotification
    {
        [JsonProperty("action")]
        [JsonConverter(typeof(StringEnumConverter))]
        internal NotificationType NotificationType { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
