/*
 * Defines the attribute and element names of the library XML format for block interfaces, along
 * with its version strings. The constants are matched literally, so their spelling, including
 * case, must agree with the stored documents.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.ExportImportXmlConstants
{
    internal static class LibAttributeNames
    {
        internal const string RuntimeID = "RuntimeID";
        internal const string Path = "Path";
        internal const string Value = "Value";
        internal const string Base = "Base";
        internal const string BaseName = "BaseName";
        internal const string DataType = "DataType";
        internal const string DataTypeName = "DataTypeName";
        internal const string DataTypeRef = "DataTypeRef";
        internal const string UserVisible = "UserVisible";
        internal const string UserReadOnly = "UserReadOnly";
        internal const string HmiAccessible = "HmiAccessible";
        internal const string HmiVisible = "HmiVisible";
        /// <summary>
        /// The value is HmiReadOnly with a capital O, while the official name is HmiReadonly; XML
        /// matching is case-sensitive, so the two are different attributes.
        /// </summary>
        internal const string HmiReadOnly = "HmiReadOnly";
        internal const string TCom = "TCom";
        internal const string Volatile = "Volatile";
        internal const string Classic = "Classic";
        internal const string Retain = "Retain";
        internal const string Default = "Default";
        /// <summary>
        /// The size names on this and the next five lines end in Bitsize in the XML even though
        /// their C# names end in Size. StructPaddedSize and OptimizedPaddedSize below have no
        /// Bitsize suffix.
        /// </summary>
        internal const string TComSize = "TComBitsize";
        internal const string VolatileSize = "VolatileBitsize";
        internal const string ClassicSize = "ClassicBitsize";
        internal const string RetainSize = "RetainBitsize";
        internal const string LStackSize = "LStackBitsize";
        internal const string PaddedSize = "PaddedBitsize";
        internal const string WidestMemberSize = "WidestMemberBitsize";
        internal const string StructPaddedSize = "StructPaddedSize";
        internal const string OptimizedPaddedSize = "OptimizedPaddedSize";
        internal const string Packing = "Packing";

        internal const string Unpacked = "Unpacked";
        internal const string CodeReadOnly = "CodeReadOnly";
        internal const string HideMembers = "HideMembers";
        internal const string CultureName = "CultureName";
    }


    internal static class LibElementNames
    {
        internal const string Interface = "Interface";
        internal const string Member = "Member";
        internal const string Values = "Values";
        internal const string Value = "Value";
        internal const string Comments = "Comments";
        internal const string Comment = "Comment";
        internal const string BitOffset = "BitOffset";
        internal const string SlotNumber = "SlotNumber";
        internal const string BlockSizes = "BlockSizes";
        internal const string StructureSizes = "StructureSizes";
    }


    /// <summary>
    /// Default and V13_1 hold the same string, so code that compares against either one gets the
    /// same result. Version and TGuid are attribute names, not version values.
    /// </summary>
    internal static class LibaryVersion
    {
        internal const string Default = "V13.0.1.0";
        internal const string V13_0 = "V13.0.0.0";
        internal const string V13_1 = "V13.0.1.0";
        internal const string Version = "Version";
        internal const string TGuid = "TGuid";
    }
}
