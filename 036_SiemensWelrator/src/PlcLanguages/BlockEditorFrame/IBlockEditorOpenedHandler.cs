using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// This interface should be implemented by languages/layers that want to be informed or perform
    /// actions any time a block editor has been opened.
    /// </summary>
    public interface IBlockEditorOpenedHandler
    {
        /// <summary>
        /// An implemention of this interface is registered in a language/layer as handler callback
        /// for all BlockEditorOpenedHandlers. This will be called '<br>
        /// 1. for blocks opened by double clicking onto the block and<br>
        /// 2. for blocks opened after call of the command "open block"<br>
        /// </summary>
        /// <param name="editorFrameGroup">the EditorFrameGroup where the block above is open</param>
        /// <param name="coreObject">the opened block</param>
        void Execute(IEditorFrameGroup editorFrameGroup, ICoreObject coreObject);
    }
}
