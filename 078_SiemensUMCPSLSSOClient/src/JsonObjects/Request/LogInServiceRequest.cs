/*
 * Adds the credentials to the base request for a create-session call.
 */
using Newtonsoft.Json;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Request
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class LogInServiceRequest : ServiceRequest
    {
        [JsonProperty("user", Order = -1)]
        internal string UserName { get; set; }

        /// <summary>
        /// Order -2 sorts before the user field's -1, so Json.NET writes password ahead of user.
        /// </summary>
        [JsonProperty("password", Order = -2)]
        internal string Password { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
