/*
 * Holds one name and value pair from the attributes list of UserSessionDetails, both kept as
 * strings with no further parsing.
 */
using Newtonsoft.Json;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails
{
#pragma warning disable S3459  // Unused private types or members should be removed - Json Property
    internal class UserAttribute
    {
        [JsonProperty("name")]
        internal string Name { get; set; }

        [JsonProperty("value")]
        internal string Value { get; set; }
    }
#pragma warning restore S3459  // Unused private types or members should be removed - Json Property
}
