namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.NodeInformation
{
    /// <summary>
    /// Holds the element and attribute names used in the suggestion XML.
    /// </summary>
    internal class IecplSuggestionsStrings
    {
        /// <summary>
        /// The XML node Suggestions
        /// </summary>
        public const string SXmlNodeSuggestions = "Suggestions";

        /// <summary>
        /// The XML node - Suggestion
        /// </summary>
        public const string SXmlNodeSuggestion = "Suggestion";

        /// <summary>
        /// XML attribute - UId
        /// </summary>
        public const string s_XMLAttributeUId = "UId";

        /// <summary>
        /// XML attribute - UIdOfLine
        /// </summary>
        public const string SXmlAttributeUIdOfLine = "UIdOfLine";
    }
}
