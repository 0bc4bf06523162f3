namespace Siemens.Welrator.Lang.Blocks.Importer.DOLInternal
{
    /// <summary>
    /// One network's texts as read for import.
    /// </summary>
    public interface INetworkInformation
    {
        string Title { get; }

        string Comment { get; }

        string Language { get; }

        string Body { get; }

        string PragmaContent { get; }
    }
}
