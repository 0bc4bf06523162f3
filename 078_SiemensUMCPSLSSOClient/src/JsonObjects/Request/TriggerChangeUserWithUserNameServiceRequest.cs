/*
 * Adds a user name to a change-user request; the TriggerChangeUser overload that takes userName
 * sends it, and the field is written because serialization uses the runtime type.
 */
using Newtonsoft.Json;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Request
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class TriggerChangeUserWithUserNameServiceRequest : TriggerChangeUserServiceRequest
    {
        [JsonProperty("user")]
        internal string UserName { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
