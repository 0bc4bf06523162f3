/*
 * Registers two library version commands, release and discard, in a command container for an
 * editor, and builds each command from the editor's core object and working context. Both
 * arguments are checked for null before anything is added. The method is virtual, so subclasses
 * can add commands or replace these two.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public class EditorCommandProvider : IEditorCommandProvider
    {
        #region IEditorCommandProvider Members

        public virtual void ProvideEditorCommands(IEditor editor, ICommandContainer commandContainer)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            if (commandContainer == null)
                throw new ArgumentNullException("commandContainer");

            commandContainer.Add("Application.Library.Global.ReleaseVersion", new ReleaseVersion(editor.CoreObject, editor.WorkingContext));
            commandContainer.Add("Application.Library.Global.DiscardVersion", new DiscardVersion(editor.CoreObject, editor.WorkingContext));
        }

        #endregion
    }
}
