using System;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// The view frames of a code block's editor, opened in the editor's frame group with the editor's payload: the editor
    /// view of the block's language as the main frame, then the block's interface view (the argument dispatcher hands
    /// interface arguments to the second frame, printing takes the page's last view as the interface). The tree names the
    /// views of the BRIVOBEX editor alone (its editor view and its textual interface view); the views of the other
    /// language editors and the interface editor's grid view are not in it, and a block that needs one is refused.
    /// </summary>
    internal sealed class CodeBlockEditorViewFrameFactory : IEditorViewFrameFactory
    {
        private const string c_BrivobexEditorViewId = "Siemens.Welrator.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView";
        private const string c_TextualInterfaceViewId = "Siemens.Welrator.PlcLanguages.BRIVOBEXEditor.TextualInterfaceView";

        EditorViewFrameCollection IEditorViewFrameFactory.CreateEditorViewFrames(IEditorPayload editorPayload, EditorMode editorMode, IEditorFrameGroup editorFrameGroup)
        {
            var source = (IGeneralBlockSourceData)editorPayload.CoreObject.GetAttributeSet(typeof(IGeneralBlockSourceData));
            ProgrammingLanguage language = source.BlockLanguage.ToBlockHandlingLanguage();
            if (language != ProgrammingLanguage.BRIVOBEX)
            {
                throw new NotSupportedException("the editor view of the language " + language + " is not in the tree");
            }
            if (!editorPayload.CoreObject.IsTextualView())
            {
                throw new NotSupportedException("the interface editor's grid view is not in the tree");
            }

            var editorViewFrame = (IViewFrame)editorFrameGroup.Show(c_BrivobexEditorViewId, editorPayload, editorPayload.WorkingContext);
            var interfaceViewFrame = (IViewFrame)editorFrameGroup.Show(c_TextualInterfaceViewId, editorPayload, editorPayload.WorkingContext);
            return new EditorViewFrameCollection(editorViewFrame, interfaceViewFrame);
        }
    }
}
