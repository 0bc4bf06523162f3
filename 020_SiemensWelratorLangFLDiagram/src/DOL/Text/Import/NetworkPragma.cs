using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import
{
    internal class NetworkPragma : INetworkPragma
    {
        internal NetworkPragma(DocumentPragma documentPragma, string networkPragmaName, string networkPragmaValue)
        {
            DocumentPragma = documentPragma;
            NetworkPragmaName = networkPragmaName;
            NetworkPragmaValue = networkPragmaValue;
        }

        public DocumentPragma DocumentPragma { get; }

        public string NetworkPragmaName { get; }

        public string NetworkPragmaValue { get; }
    }
}
