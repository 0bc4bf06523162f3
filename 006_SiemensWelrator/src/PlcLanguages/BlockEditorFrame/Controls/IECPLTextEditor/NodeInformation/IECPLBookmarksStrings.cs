namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.NodeInformation
{
    #region class IECPLBookmarksStrings
    /// <summary>
    /// Holds the element and attribute names used in the bookmark XML.
    /// </summary>
    internal class IECPLBookmarksStrings
    {
        #region Constants
        /// <summary>
        /// The XML node Bookmarks
        /// </summary>
        public const string s_XMLNodeBookmarks = "Bookmarks";

        /// <summary>
        /// The XML node - Bookmark
        /// </summary>
        public const string s_XMLNodeBookmark = "Bookmark";

        /// <summary>
        /// XML attribute - UId
        /// </summary>
        public const string s_XMLAttributeUId = "UId";

        /// <summary>
        /// XML attribute - UIdOfLine
        /// </summary>
        public const string s_XMLAttributeUIdOfLine = "UIdOfLine";
        #endregion // Constants
    }
    #endregion

    #region class IECPLConstTypes
    /// <summary>
    /// Holds the data bag keys under which the folding XML and the bookmark XML are stored.
    /// </summary>
    public class IECPLConstTypes
    {
        #region Constants
        /// <summary>
        /// The id of the attribute folding from element compileunitdatabag
        /// </summary>
        public const string c_FoldingIdInDataBag = "Siemens.Simatic.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView.FoldingExpando";
        
        /// <summary>
        /// The id of the attribute bookmarks from element compileunitdatabag
        /// </summary>
        public const string c_BookmarkIdInDataBag = "Siemens.Simatic.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView.BookmarksExpando";
        #endregion // Constants
    }
    #endregion
}
