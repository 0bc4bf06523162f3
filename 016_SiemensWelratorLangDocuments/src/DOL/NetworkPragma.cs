using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL
{
  internal class NetworkPragma : INetworkPragma
  {
    public NetworkPragma(DocumentPragma documentPragma, string networkPragmaName, string networkPragmaValue)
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
