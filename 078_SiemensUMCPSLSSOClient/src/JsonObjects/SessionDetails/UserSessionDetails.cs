/*
 * Holds the full session payload from the server: user, groups, attributes, authentication data,
 * language, domain id and several unsigned counters named for renewal, expiry and result time. It
 * inherits the action field from AsynchronousNotification, so one JSON object can carry both.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class UserSessionDetails : AsynchronousNotification
    {
        [JsonProperty("attributes")]
        internal IList<UserAttribute> Attributes { get; set; }

        [JsonProperty("authnlevel")]
        internal AuthenticationLevel AuthenticationLevel { get; set; }

        /// <summary>
        /// Only authnmethod uses StringEnumConverter, so it is read from a member name; the other
        /// non-string members use the default conversion for their types.
        /// </summary>
        [JsonProperty("authnmethod")]
        [JsonConverter(typeof(StringEnumConverter))]
        internal AuthenticationMethod AuthenticationMethod { get; set; }

        [JsonProperty("groups")]
        internal IList<UserGroup> Groups { get; set; }

        [JsonProperty("language")]
        internal Language Language { get; set; }

        [JsonProperty("nextsessionrenewal")]
        internal uint NextSessionRenewal { get; set; }

        [JsonProperty("resulttime")]
        internal uint ResultTime { get; set; }

        [JsonProperty("sessionexpires")]
        internal uint SessionExpires { get; set; }

        [JsonProperty("sessionrenewal")]
        internal uint SessionRenewal { get; set; }

        /// <summary>
        /// PayloadConverter reads this without a null check, so GetCurrentUser needs the server to
        /// send a user object.
        /// </summary>
        [JsonProperty("user")]
        internal UserDetails UserDetails { get; set; }

        [JsonProperty("domainid")]
        internal string DomainId { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
