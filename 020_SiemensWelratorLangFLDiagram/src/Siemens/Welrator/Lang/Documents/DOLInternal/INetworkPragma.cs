namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

    internal interface INetworkPragma
    {
        DocumentPragma DocumentPragma { get; set; }
        string NetworkPragmaName { get; set; }
        string NetworkPragmaValue { get; set; }
    }
}
