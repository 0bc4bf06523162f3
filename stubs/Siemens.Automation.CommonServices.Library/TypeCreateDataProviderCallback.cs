// Stand-in for the host framework: Siemens.Automation.CommonServices.Library class TypeCreateDataProviderCallback, which
// answers the questions of the create-type command in place of its dialog (for a caller without user interface): the
// name and comment language of the new type, its first version number, its comment per culture, and whether the
// answers are final.
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Automation.CommonServices.Library
{
    public class TypeCreateDataProviderCallback
    {
        public TypeCreateDataProviderCallback(string typeName, string language, string versionNumber, IDictionary<CultureInfo, string> comments, bool isSilent)
        {
            TypeName = typeName;
            Language = language;
            VersionNumber = versionNumber;
            Comments = comments ?? new Dictionary<CultureInfo, string>();
            IsSilent = isSilent;
        }

        public string TypeName { get; }

        public string Language { get; }

        public string VersionNumber { get; }

        public IDictionary<CultureInfo, string> Comments { get; }

        /// <summary>Whether the command takes the answers without showing its dialog.</summary>
        public bool IsSilent { get; }
    }
}
