/*
 * Creates the collection of view frames for a new editor from its payload, the editor mode, and
 * the frame group the frames are placed in.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public interface IEditorViewFrameFactory
    {
        EditorViewFrameCollection CreateEditorViewFrames(IEditorPayload editorPayload, EditorMode editorMode, IEditorFrameGroup editorFrameGroup);
    }
}
