using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// The online tools task card's CPU panel, as the block editor registers it as a language service and points
    /// it at the block's target.
    /// </summary>
    public interface IOnlineToolsPalette
    {
        void Init(ICoreObject target);
    }
}
