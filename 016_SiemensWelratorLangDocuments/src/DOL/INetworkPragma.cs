namespace Siemens.Welrator.Lang.Documents.DOL
{
    using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

    internal interface INetworkPragma
    {
        DocumentPragma DocumentPragma { get;  }

        string NetworkPragmaName { get; }

        string NetworkPragmaValue { get; }
    }
}
