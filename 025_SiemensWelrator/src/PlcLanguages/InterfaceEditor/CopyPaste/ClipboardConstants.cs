/*
 * Holds the fixed strings for member copy-paste data. Most are element or attribute names, and one
 * is a version value. Each is a compile-time constant, so changing a value changes the text that
 * is written and also the text that is expected when the data is read back.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
    internal static class ClipboardConstants
    {
        public const string s_IdentContainer = "IdentContainer";

        public const string s_Ident = "Ident";

        public const string s_Version = "Version";

        /// <summary>
        /// Unlike the other constants, this holds a version number rather than a name.
        /// </summary>
        public const string s_IdentXmlVersion = "1.0";

        public const string s_Name = "Name";

        public const string s_Scope = "Scope";

        public const string s_Section = "Section";

        public const string s_Remanence = "Remanence";

        public const string s_CommentDictUId = "CommentDictUId";

        public const string s_MultiLanguageComment = "MultiLanguageComment";

        public const string s_UId = "UId";

        public const string s_DictEntry = "DictEntry";

        public const string s_Language = "Language";

        public const string s_Local = "Local";

        public const string s_Global = "Global";

        /// <summary>
        /// The constant name spells out the word, but the stored value is only the short form Decl.
        /// </summary>
        public const string s_Declaration = "Decl";

        public const string s_Access = "Access";

        public const string s_ComplexAccess = "ComplexAccess";

        public const string s_MemberAccess = "MemberAccess";

        public const string s_GlobalAccess = "GlobalAccess";

        public const string s_SubClass = "SubClass";

        public const string s_DbNumber = "DbNumber";

        public const string s_Width = "Width";

        public const string s_ByteNumber = "ByteNumber";

        public const string s_BitNumber = "BitNumber";

        public const string s_SimpleType = "SimpleType";

        public const string s_InitialValue = "InitialValue";

        /// <summary>
        /// StartValue and StartValues differ only by the trailing s, and InitialValue is a third
        /// separate string, so pick the intended one carefully.
        /// </summary>
        public const string s_StartValue = "StartValue";

        public const string s_StartValues = "StartValues";

        public const string s_Array = "Array";

        public const string s_Dimensions = "Dimensions";

        public const string s_Bounds = "Bounds";

        /// <summary>
        /// Low, High and Index are grouped with Array, Dimensions and Bounds, the array-related
        /// names.
        /// </summary>
        public const string s_Low = "Low";

        public const string s_High = "High";

        public const string s_Index = "Index";

        public const string s_Struct = "Struct";

        public const string s_Field = "Field";

        public const string s_ExternalType = "ExternalType";

        public const string s_TypeName = "TypeName";

        public const string s_Type = "Type";

        public const string s_ArrayType = "ArrayType";

        public const string s_RefId = "RefId";

        /// <summary>
        /// This is the only value with capitals and an underscore, so it does not match the
        /// spelling of its constant name.
        /// </summary>
        public const string s_CFTAGS = "CF_TAGS";

        public const string s_WelratorStorage = "WelratorStorage";

        public const string s_AccessModifier = "AccessModifier";

        public const string s_AccessObject = "AccessObject";
    }
}
