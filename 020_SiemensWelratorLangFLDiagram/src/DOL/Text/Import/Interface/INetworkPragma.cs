using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    internal interface INetworkPragma
    {
        /// <summary>
        /// Gets the document pragma.
        /// </summary>
        /// <value>The document pragma.</value>
        DocumentPragma DocumentPragma { get; }

        /// <summary>
        /// Gets the name of the network pragma.
        /// </summary>
        /// <value>The name of the network pragma.</value>
        string NetworkPragmaName { get; }

        /// <summary>
        /// Gets the value of the network pragma.
        /// </summary>
        /// <value>The value of the network pragma.</value>
        string NetworkPragmaValue { get; }
    }
}
