using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport
{
    /// <summary>
    /// What one version of a schema dialect consists of: its namespace, the resource of its schema and its prefixes.
    /// </summary>
    public abstract class SchemaInformation
    {
        /// <summary>
        /// The highest version read and written.
        /// </summary>
        public static SchemaVersion MaximalSupportedVersion => SchemaVersion.V3;

        protected SchemaInformation(SchemaVersion version)
        {
            Version = version;
        }

        public SchemaVersion Version { get; }

        public abstract string Step7OpennessIecplNamespace { get; }

        /// <summary>
        /// The name of the resource holding the schema.
        /// </summary>
        public abstract string URN_Step7Openness { get; }

        public abstract IDictionary<string, string> NamespaceMapping { get; }

        public abstract IDictionary<string, string> EntityMapping { get; }
    }
}
