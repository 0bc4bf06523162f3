/*
 * Holds the element and attribute names of the ident XML as compile-time string constants in one
 * static class. Code that reads or writes that XML can then share a single spelling of each name.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// The element and attribute names of the ident XML, as the external ident writer writes them (an "attr" name
    /// is an attribute; the ident storage element is written under its current name, WelratorStorage).
    /// </summary>
    internal static class IdentXmlConstants
    {
        /// <summary>
        /// Each value is the exact name that appears in the XML. XML names are case-sensitive, so
        /// the value's casing decides what matches, not the constant's name. Changing a value means
        /// XML written under the old name no longer matches.
        /// </summary>
        public const string AbsOffsetattr = "AbsOffset";
        public const string Access = "Access";
        public const string AccessModifierattr = "AccessModifier";
        public const string AccessObject = "AccessObject";
        public const string AccessedAreaattr = "AccessedArea";
        public const string Address = "Address";
        public const string Alarm = "Alarm";
        public const string Area = "Area";
        public const string ArrayTypeData = "ArrayTypeData";
        public const string AufDBBlock = "AufDBBlock";
        public const string BRIVOBEX_UId = "BRIVOBEX_UId";
        public const string BlockInterfaceInfo = "BlockInterfaceInfo";
        public const string BlockNumberattr = "BlockNumber";
        public const string BlockParameterInfoNameattr = "BlockParameterInfoName";
        public const string BlockTypeattr = "BlockType";
        public const string CBBlock = "CBBlock";
        /// <summary>
        /// ClassicAbsOffset, RetainAbsOffset and VolatileAbsOffset have no attr suffix, so by the
        /// class's convention they are element names. AbsOffsetattr, with the same stem, is an
        /// attribute.
        /// </summary>
        public const string ClassicAbsOffset = "ClassicAbsOffset";
        public const string Constant = "Constant";
        public const string ConstantValue = "ConstantValue";
        /// <summary>
        /// CreationIdAttr, IdentStateAttr and VersionAttr end in Attr with a capital A. In this
        /// class the attribute suffix is spelled both ways.
        /// </summary>
        public const string CreationIdAttr = "CreationId";
        public const string CrossRefInfo = "CrossRefInfo";
        public const string DataTypeAccess = "DataTypeAccess";
        public const string DataTypeBlock = "DataTypeBlock";
        public const string DbNumberattr = "DbNumber";
        public const string DepDBBlock = "DepDBBlock";
        public const string DerefFlags = "DerefFlags";
        public const string DirectType = "DirectType";
        public const string Expression = "Expression";
        public const string FBBlock = "FBBlock";
        public const string FBTBlock = "FBTBlock";
        public const string FCBlock = "FCBlock";
        public const string FailSafe = "FailSafe";
        public const string FormatFlagsattr = "FormatFlags";
        public const string Formatattr = "Format";
        public const string GlobalAccess = "GlobalAccess";
        public const string Ident = "Ident";
        public const string IdentStateAttr = "IdentState";
        public const string Index = "Index";
        public const string IndirectDBAccess = "IndirectDBAccess";
        public const string Instruction = "Instruction";
        public const string InterfaceAccess = "InterfaceAccess";
        public const string InterfaceFlags = "InterfaceFlags";
        public const string InterfaceModifiedTS = "InterfaceModifiedTS";
        public const string Label = "Label";
        public const string MTHBlock = "MTHBlock";
        public const string MigrationInstruction = "MigrationInstruction";
        public const string MigrationOrigPartName = "MigrationOrigPartName";
        public const string MultiInstanceAccess = "MultiInstanceAccess";
        public const string Name = "Name";
        public const string OBBlock = "OBBlock";
        public const string Parameter = "Parameter";
        public const string ParameterModifiedTS = "ParameterModifiedTS";
        public const string Rangeattr = "Range";
        public const string ReferenceOperand = "ReferenceOperand";
        public const string ReferencedIdent = "ReferencedIdent";
        /// <summary>
        /// The constant is spelled Refid but its value is RefId. Only the value's casing counts in
        /// the XML.
        /// </summary>
        public const string Refid = "RefId";
        public const string RetainAbsOffset = "RetainAbsOffset";
        public const string Scopeattr = "Scope";
        public const string Section = "Section";
        /// <summary>
        /// Renaming this constant leaves the XML unchanged. Changing its value changes the element
        /// name that is read and written.
        /// </summary>
        public const string SimaticStorage = "WelratorStorage";
        public const string SimpleAccess = "SimpleAccess";
        public const string SimpleAccessModifierattr = "SimpleAccessModifier";
        public const string StructureModifiedTS = "StructureModifiedTS";
        public const string StructuredTagAccess = "StructuredTagAccess";
        public const string ThisBlock = "ThisBlock";
        public const string TrackingGuid = "TrackingGuid";
        public const string TypeData = "TypeData";
        public const string TypeDataFormat = "TypeDataFormat";
        public const string TypeObjectIdattr = "TypeObjectId";
        public const string TypeRId = "TypeRId";
        public const string Typeattr = "Type";
        public const string UDTName = "UDTName";
        /// <summary>
        /// ValueString is an element name, while Valueattr names the attribute Value. The two must
        /// not be swapped when reading a value back.
        /// </summary>
        public const string ValueString = "ValueString";
        public const string Valueattr = "Value";
        public const string VersionAttr = "Version";
        public const string VersionIdattr = "VersionId";
        public const string VolatileAbsOffset = "VolatileAbsOffset";
    }
}
