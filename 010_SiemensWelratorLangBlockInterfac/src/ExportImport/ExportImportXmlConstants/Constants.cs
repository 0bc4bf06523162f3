/*
 * Holds the literal element, attribute and value names of the official export/import XML for block
 * interfaces, so readers and writers share one spelling. The strings are matched exactly as
 * written, so editing one changes which XML nodes are found or emitted.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.ExportImportXmlConstants
{
    /// <summary>
    /// Attribute names in the official format. Some of them, such as Path, PaddedSize and
    /// UserVisible, have the same spelling as names in LibAttributeNames, but each class is used
    /// for its own format.
    /// </summary>
    public static class OfficialAttributeNames
    {
        public const string Name = "Name";
        public const string At = "At";
        public const string Informative = "Informative";
        public const string SystemDefined = "SystemDefined";
        public const string Datatype = "Datatype";
        public const string Version = "Version";

        public const string Accessibility = "Accessibility";
        public const string Remanence = "Remanence";
        public const string Offset = "Offset";
        public const string PaddedSize = "PaddedSize";

        public const string HmiAccessible = "HmiAccessible";
        public const string HmiVisible = "HmiVisible";
        public const string HmiReadonly = "HmiReadonly";
        public const string ExternalAccessible = "ExternalAccessible";
        public const string ExternalVisible = "ExternalVisible";
        public const string ExternalWritable = "ExternalWritable";
        public const string UserVisible = "UserVisible";
        public const string UserReadOnly = "UserReadOnly";
        public const string UserDeletable = "UserDeletable";
        public const string SetPoint = "SetPoint";

        public const string Path = "Path";
        public const string IsBulkValue = "IsBulkValue";

        public const string ConstantName = "ConstantName";
        public const string Lang = "Lang";
        public const string AssignedProDiagFB = "AssignedProDiagFB";
    }

    /// <summary>
    /// Element names in the official format. A member's Comment and StartValue live under these,
    /// and typed attributes are grouped under AttributeList by their value kind.
    /// </summary>
    public static class OfficialElementNames
    {
        public const string Sections = "Sections";
        public const string Section = "Section";
        public const string Member = "Member";
        public const string Subelement = "Subelement";
        public const string Comment = "Comment";
        public const string MultiLanguageText = "MultiLanguageText";
        public const string StartValue = "StartValue";

        public const string AttributeList = "AttributeList";
        public const string IntegerAttribute = "IntegerAttribute";
        public const string BooleanAttribute = "BooleanAttribute";
        public const string StringAttribute = "StringAttribute";
    }

    /// <summary>
    /// Attribute values rather than names. Unlike the two public classes above, these stay inside
    /// the assembly.
    /// </summary>
    internal static class OfficialValueNames
    {
        internal const string Base = "Base";
        internal const string None = "None";
        internal const string Constant = "Constant";
        internal const string Return = "Return";
        internal const string Input = "Input";

        /// <summary>
        /// The C# name and the XML text differ: code that refers to Classic reads or writes
        /// SetInIDB.
        /// </summary>
        internal const string Classic = "SetInIDB";

        internal const string Retain = "Retain";
        /// <summary>
        /// The C# name is Volatile, but the XML text is NonRetain, the counterpart of Retain above.
        /// </summary>
        internal const string Volatile = "NonRetain";
    }
}
