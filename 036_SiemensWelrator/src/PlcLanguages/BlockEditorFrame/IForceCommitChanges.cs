using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Commits deferred editor changes without closing the editor.
    /// </summary>
    public interface IForceCommitChanges
    {
        /// <summary>
        /// Commit all potential changes. Editor is able to defer any changes. 
        /// By closing a block editor all changes are committed, by calling this function on can force to commit changes.
        /// </summary>
        /// <param name="rootCommand"></param>
        void CommitChanges(ICommand rootCommand);
    }
}
