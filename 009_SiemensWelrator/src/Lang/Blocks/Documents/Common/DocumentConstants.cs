namespace Siemens.Welrator.Lang.Blocks.Documents.Common
{
    class DocumentConstants
    {
        internal const string StartPragma = "{";
        internal const string EndPragma = "}";
        internal const string StartType = "TYPE";
        internal const string EndType = "END_TYPE";
        internal const string StartNamespace = "NAMESPACE";
        internal const string EndNamespace = "END_NAMESPACE";
        internal const string SemiColon = ";";

        /// <summary>
        /// The same extension appears as a literal in CodeBlockDocumentProvider; the two must stay
        /// equal.
        /// </summary>
        internal const string FileExtensionForInterfaceAndBody = ".s7dcl";
		/// <summary>
		/// Despite its name, this is the resource file extension; CodeBlockDocumentProvider also
		/// uses ".s7res" as a literal.
		/// </summary>
		internal const string ResFileName = ".s7res";
		internal const string Group = "S7_Group";
		/// <summary>
		/// The surrounding spaces are part of the output; the visibility and access values below
		/// follow the same " := " form.
		/// </summary>
		internal const string Assignment = " := ";
		/// <summary>
		/// CodeBlockExporter puts this between a function's quoted name and its return type, as in
		/// FUNCTION "Calc" : Int.
		/// </summary>
		internal const string Colon = " : ";
		internal const string DoubleQuotes = "\"";
		internal const string UnitsFolderName = "UNITS";
		internal const string TypesFolderName = "TYPES";
		internal const string Hash = "#";
		internal const string Space = " ";
		/// <summary>
		/// Four spaces; CodeBlockExporter indents namespace bodies, interface members and networks
		/// by this unit.
		/// </summary>
		internal const string Indent = "    ";
		internal const string Underscore = "_";
		internal const string Dot = ".";
		internal const string GlobalAccessPrefix = "_.";
		internal const string EmptyParenthesis = "()";
		internal const string OpeningSquareBrace = "[";
		internal const string ClosingSquareBrace = "]";
		internal const string Comma = ",";

		// Types and Sections
		internal const string Struct = "STRUCT";
		internal const string EndStruct = "END_STRUCT";
		internal const string StartDataBlock = "DATA_BLOCK";
		internal const string EndDataBlock = "END_DATA_BLOCK";

		// OBAttributes
		internal const string Title = "S7_BlockTitle";
		internal const string Number = "S7_BlockNumber";
		internal const string FailSafe = "S7_Safety";
		internal const string UnitAccess = "S7_UnitAccess";

		// OBAttributeList
		internal const string BlockComment = "S7_BlockComment";
		internal const string MLCPrefix = "ID_MLC_";
		internal const string TitleSuffix = "_Title";
		internal const string CommentSuffix = "_Comment";
		internal const string OnlySymbolicAccess = "S7_Optimized";
		internal const string StandardRetain = "S7_StandardRetain";
		internal const string Author = "S7_Author";
		internal const string Family = "S7_Family";
		internal const string Version = "S7_Version"; //This will be used for unit only.
		internal const string Name = "S7_Name";
		internal const string EditorMode = "S7_EditorMode";
		internal const string Language = "S7_Language"; 
		internal const string PreferredLanguage = "S7_PreferredLanguage";
		internal const string UserDefinedID = "S7_UserDefinedId";
		internal const string IECCheck = "S7_IECCheck";
		internal const string SetPoint = "S7_Setpoint";

		//External Attributes
		internal const string CfcEnumerationTexts = "CFC_EnumerationTexts";
		internal const string InstructionName = "InstructionName";
		internal const string LibVersion = "LibVersion";
        internal const string Mlc = "S7_MLC";

        // Visibility
        public const string S7Visibility = "S7_Visibility";
        public const string S7Access = "S7_Access";
        /// <summary>
        /// Complete values with the assignment embedded, written as they stand under the
        /// S7_Visibility and S7_Access keys.
        /// </summary>
        internal const string HiddenVisibilityExternal = "Hidden := External";
		internal const string UnlistedVisibilityExternal = "Unlisted := External";
		internal const string ReadOnlyAccessExternal = "ReadOnly := External";
        /// <summary>
        /// CodeblockAttributesBuilder writes this key with the value "TRUE" only when the compiler
        /// setting is on.
        /// </summary>
        public const string S7AutoSetENO = "S7_GenerateENOforBRIVOBEX";

        //Block Interfaces
        internal const string LadLanguage = "LAD";
        internal const string FbdLanguage = "FBD";
        internal const string BrivobexLanguage = "BRIVOBEX";
        internal const string TextualInterface = "TextualInterface";

        //Networks
        internal const string NetworkTitle = "S7_NetworkTitle";
        internal const string NetworkComment = "S7_NetworkComment";
        internal const string StartNetwork = "NETWORK";
        internal const string EndNetwork = "END_NETWORK";
    }
}
