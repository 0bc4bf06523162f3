/*
 * Extends IUIControl and IActiveUIControlContainer with a page scroll request that takes a
 * ScrollType and a resize request without parameters.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    public interface IControlContainerVertical : IUIControl, IActiveUIControlContainer
    {
        void RequestPageScroll(ScrollType direction);
        void OnRequestResize();
    }
}
