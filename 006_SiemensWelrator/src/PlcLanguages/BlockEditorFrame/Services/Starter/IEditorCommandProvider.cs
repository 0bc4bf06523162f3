using System.ComponentModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public interface IEditorCommandProvider
    {
        /// <summary>
        /// <c>ProvideEditorCommands</c> registers a command into the given <c>Siemens.Welrator.PlcLanguages.Utilities.Toolbox.ICommandContainer</c>
        /// </summary>
        /// <param name="editor">
        /// Contribute commands for this editor
        /// </param>
        /// <param name="commandContainer">
        /// Container into which the commands are stored
        /// </param>
        void ProvideEditorCommands(IEditor editor, ICommandContainer commandContainer);
    }
}
