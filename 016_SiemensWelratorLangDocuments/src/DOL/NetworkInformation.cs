using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL
{
  /// <summary>
  /// Represents the network information.
  /// </summary>
  /// <seealso cref="INetworkInformation" />
  internal class NetworkInformation : INetworkInformation
  {
    /// <inheritdoc/>
    public string Title { get; }

    /// <inheritdoc/>
    public string Comment { get; }

    /// <inheritdoc/>
    public string Language { get; }

    /// <inheritdoc/>
    public string Body { get; }

    /// <inheritdoc/>
    public string PragmaContent { get; }

    internal NetworkInformation(string language, string body, string title, string comment, string pragmaContent = "")
    {
      Language = language;
      Body = body;
      Title = title;
      Comment = comment;
      PragmaContent = pragmaContent;
    }

  }
}
