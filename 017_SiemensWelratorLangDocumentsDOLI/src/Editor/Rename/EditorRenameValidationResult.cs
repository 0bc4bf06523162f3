/*
 * Holds the result of checking whether a rename can go ahead: the user's selection, a possibly
 * wider selection, and a flag saying whether to expand to it.
 */
namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor.Rename
{
    public class EditorRenameValidationResult
    {
        public bool CanRename { get; }
        public bool ExpandSelection { get; }
        public EditorSelection UserSelection { get; }
        public EditorSelection ExpandedSelection { get; }

        /// <summary>
        /// All four values are stored as given; nothing requires ExpandedSelection to be non-null
        /// when ExpandSelection is true.
        /// </summary>
        public EditorRenameValidationResult(
            bool canRename, 
            bool expandSelection, 
            EditorSelection userSelection, 
            EditorSelection expandedSelection)
        {
            CanRename = canRename;
            ExpandSelection = expandSelection;
            UserSelection = userSelection;
            ExpandedSelection = expandedSelection;
        }
    }
}
