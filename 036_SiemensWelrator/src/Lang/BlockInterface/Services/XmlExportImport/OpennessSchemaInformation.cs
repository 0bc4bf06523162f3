using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// One version of the Openness interface schema; its elements go by the prefix "SPL".
    /// </summary>
    public sealed class OpennessSchemaInformation : SchemaInformation
    {
        private const string s_NamespacePrefix = "http://www.plc-schemas.example/automation/Openness/SW/Interface/v";

        public OpennessSchemaInformation(SchemaVersion version)
            : base(version)
        {
            NamespaceMapping = new Dictionary<string, string> { { "SPL", Step7OpennessIecplNamespace } };
        }

        public override string Step7OpennessIecplNamespace => s_NamespacePrefix + ((ushort)Version).ToString(CultureInfo.InvariantCulture);

        public override string URN_Step7Openness => "SW.Interface_v" + ((ushort)Version).ToString(CultureInfo.InvariantCulture) + ".xsd";

        public override IDictionary<string, string> NamespaceMapping { get; }

        /// <summary>
        /// The dialect maps no entities.
        /// </summary>
        public override IDictionary<string, string> EntityMapping { get; } = new Dictionary<string, string>();
    }
}
