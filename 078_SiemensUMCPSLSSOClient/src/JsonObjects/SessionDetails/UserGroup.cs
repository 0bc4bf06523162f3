/*
 * Holds one entry of the groups list in the session details: a name, a numeric id and a comment.
 */
using Newtonsoft.Json;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property

    internal class UserGroup
    {
        /// <summary>
        /// Order 1 places name after comment when this object is written.
        /// </summary>
        [JsonProperty("name", Order = 1)]
        internal string Name { get; set; }

        [JsonProperty("id")]
        internal uint Id { get; set; }

        [JsonProperty("comment", Order = -1)]
        internal string Comment { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
