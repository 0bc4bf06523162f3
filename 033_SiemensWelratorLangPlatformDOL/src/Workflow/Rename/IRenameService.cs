using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;

namespace Siemens.Welrator.Lang.Platform.DOL.Workflow.Rename
{
    /// <summary>
    /// Renames what a rename scope names (the token and its new name) and tells how it ended.
    /// </summary>
    public interface IRenameService
    {
        RenameResult PerformRename(RenameScope renameScope);
    }
}
