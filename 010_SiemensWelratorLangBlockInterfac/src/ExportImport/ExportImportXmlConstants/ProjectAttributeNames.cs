/*
 * Attribute names of the project XML for operand types, array bounds, sizes and slots, kept as
 * literal strings that must match the stored XML exactly.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.ExportImportXmlConstants
{
    internal static class ProjectAttributeNames
    {
        internal const string OperandType = "OperandType";
        internal const string TypeRID = "TypeRID";
        internal const string ExternalTypeName = "ExternalTypeName";
        internal const string ExportTimeLibBlockNumber = "ExportTimeLibBlockNumber";
        internal const string DataTypeRef = "DataTypeRef";
        internal const string UpperLimit = "UpperLimit";
        internal const string ArrayLowerBound = "ArrayLowerBound";
        internal const string ArrayUpperBound = "ArrayUpperBound";
        /// <summary>
        /// The size names here end in Size without a Bitsize suffix, unlike the library names.
        /// WidestMemberBitsize and LStackBitsize do carry it and have the same spelling as the
        /// library constants.
        /// </summary>
        internal const string TComOffset = "TComOffset";
        internal const string TComSize = "TComSize";
        internal const string ClassicSize = "ClassicSize";
        internal const string VolatileSize = "VolatileSize";
        internal const string RetainSize = "RetainSize";
        internal const string WidestMemberBitsize = "WidestMemberBitsize";
        internal const string LStackBitsize = "LStackBitsize";
        internal const string SlotNumber = "SlotNumber";
        internal const string SlotType = "SlotType";
    }
}
