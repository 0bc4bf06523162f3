/*
 * Describes the user inside the session details; PayloadConverter copies its Id and FullName into
 * the session info.
 */
using Newtonsoft.Json;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class UserDetails
    {
        [JsonProperty("canchangepassword")]
        internal bool CanChangePassword { get; set; }

        /// <summary>
        /// Order values only affect writing, where comment comes before name; reading matches
        /// members by name in any order.
        /// </summary>
        [JsonProperty("comment", Order = -1)]
        internal string Comment { get; set; }

        [JsonProperty("datalanguage")]
        internal Language DataLanguage { get; set; }

        [JsonProperty("fullname")]
        internal string FullName { get; set; }

        /// <summary>
        /// Reading fails if id is negative or too large for a 32-bit unsigned integer.
        /// </summary>
        [JsonProperty("id")]
        internal uint Id { get; set; }

        [JsonProperty("isadmin")]
        internal bool IsAdmin { get; set; }

        [JsonProperty("language")]
        internal Language Language { get; set; }

        [JsonProperty("name", Order = 1)]
        internal string Name { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
