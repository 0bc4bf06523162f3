namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    internal struct IFRConstants
    {
        internal const string RootElementName = "BlockInterface"; //this is the name of the root element of the IFR
        internal const string Version = "Version"; //version attribute name in the root element
        /// <summary>
        /// The attribute is named "MaxUID", not "HighestUID"; only the string counts in the file.
        /// </summary>
        internal const string HighestUID = "MaxUID";
        /// <summary>
        /// Written into the Version attribute of the root element; readers comparing against it
        /// expect exactly "2.0".
        /// </summary>
        internal const string RootVersion = "2.0"; //the current version of the IFR root element
        internal const string Part = "Part"; //the name of a part element name
        internal const string Payload = "Payload"; //the name of the payload node in a part element
        internal const string SubParts = "SubParts"; // the name of the sub parts node in a part element
        internal const string Externals = "ExternalReferences"; //the name of external references tag list within the IFR
        internal const string External = "External"; //the name of the external reference tags
        internal const string References = "References"; //the list of references for this IFR part node
        internal const string Reference = "Reference"; //the name of the reference element within the list of references
        internal const string LibRef = "LibElement"; //the name of the library reference within the list of references
        internal const string BlockName = "Block"; //the name of a block reference within the list of references
        internal const string Comments = "Comments"; //the name of the comments node of this node
        internal const string Comment = "Comment"; //the value of the comment tag is the comment itself
        internal const string Values = "Values"; //the list of values nodes of this node
        internal const string IdentStorage = "IdentStorage"; //the name of the identification storage tag
        internal const string TrackingGuid = "Tracking"; //the attribute name that stores the actual tracking GUID
        /// <summary>
        /// Short name "cur" used on the node element for the current tracking GUID.
        /// </summary>
        internal const string CurrentTGuid = "cur"; //the tracking guid of this node element
        internal const string HistoryEntry = "History"; //the name of a history entry element
        /// <summary>
        /// The one-letter name "e" keeps repeated history entries short.
        /// </summary>
        internal const string HistoryEntryElement = "e"; // the value of an element in a history entry element
        internal const string s_InterfaceLineComments = "InterfaceLineComments";
        /// <summary>
        /// Same text as Comment above; both refer to the same element name "Comment".
        /// </summary>
        internal const string s_Comment = "Comment";
        internal const string s_DictEntry = "DictEntry";
        internal const string s_Language = "Language";
        internal const string CommentID = "CommentID";
        internal const string Path = "Path";
    }
}
