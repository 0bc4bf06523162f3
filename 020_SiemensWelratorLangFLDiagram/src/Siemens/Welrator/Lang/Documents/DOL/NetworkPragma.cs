using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal class NetworkPragma : INetworkPragma, DOLInternal.INetworkPragma
    {
        public DocumentPragma DocumentPragma { get; set; }

        public string NetworkPragmaName { get; set; }

        public string NetworkPragmaValue { get; set; }

        /// <summary>
        /// All three values are stored as given, with no null or empty checks.
        /// </summary>
        internal NetworkPragma(DocumentPragma documentPragma, string networkPragmaName, string networkPragmaValue)
        {
            this.DocumentPragma = documentPragma;
            this.NetworkPragmaName = networkPragmaName;
            this.NetworkPragmaValue = networkPragmaValue;
        }
    }
}
