/*
 * Holds the relation name strings used in browsing, grouped into card reader, lifelist and classic
 * refresh-trigger names.
 */
namespace Siemens.Welrator.Lang.Online.Browsing
{
    internal static class BrowsingRelationName
    {
        /// <summary>
        /// These are passed as relationName strings, for example to GetVirtualFolders, so the value
        /// and not the constant name selects the relation.
        /// </summary>
        internal const string CardReaderSystemFolders = "EpromIecplSystemFolders";
        internal const string CardReaderBlocks = "CardReaderBlocks";
        internal const string CardReaderTagTables = "CardReaderTagTables";
        internal const string CardReaderSystemDataFolder = "OnlineSystemDataVirtualFolderRelation";
        internal const string CardReaderForceDataFolder = "OnlineForceDataVirtualFolderRelation";

        internal const string LifelistSystemFolders = "OnlineIecplSystemFolders";
        internal const string LifelistBlocks = "LifelistBlocks";
        internal const string LifelistTagTables = "LifelistTagTables";

        internal const string ClassicProgramBlocksRefreshTrigger = "ClassicProgramBlocksRefreshTrigger";
    }
}
