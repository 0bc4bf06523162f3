using System.Globalization;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;

namespace Siemens.Welrator.Lang.IPI.Common
{
    /// <summary>
    /// XML handling of the IPI dialect of the block interface: the schema version written and the
    /// namespace that carries it (its number ends the namespace, as in the Openness dialect).
    /// </summary>
    public static class IPIXmlHandling
    {
        private const string s_NamespacePrefix = "http://www.plc-schemas.example/automation/IPI/SW/Interface/v";

        private static SchemaVersion s_Version = SchemaInformation.MaximalSupportedVersion;

        /// <summary>
        /// The namespace of the IPI elements in the schema version set last.
        /// </summary>
        public static string Step7IpiIecplNamespace
        {
            get { return s_NamespacePrefix + ((ushort)s_Version).ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Sets the schema version to the maximal supported version.
        /// </summary>
        public static void DetermineSchemaVersion()
        {
            s_Version = SchemaInformation.MaximalSupportedVersion;
        }
    }
}
