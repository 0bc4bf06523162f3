/*
 * XML node names for the group structure: one per group kind, plus names for the unit, name and
 * OnlineID nodes.
 */
namespace Siemens.Welrator.Lang.Load.DOL.GroupStructure.Xml
{
    internal static class Constants
    {
        internal const string GroupNode = "Group";
        internal const string ProgramBlocksNode = "ProgramBlocks";
        internal const string PlcDataTypesNode = "PlcDataTypes";
        internal const string PlcTagTablesNode = "PlcTagTables";
        internal const string TechnologicalObjectsNode = "TechnologicalObjects";

        internal const string UnitNode = "Unit";
        internal const string Name = "Name";

        internal const string OnlineIdNode = "OnlineId";
    }
}
