/*
 * Extends the base response with the currentUser object, which GetCurrentUser passes to the
 * payload converter; it stays null if the member is absent.
 */
using Newtonsoft.Json;
using Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Response
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class UserSessionResponse : ServiceResponse
    {
        [JsonProperty("currentUser")]
        internal UserSessionDetails UserSessionDetails { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
