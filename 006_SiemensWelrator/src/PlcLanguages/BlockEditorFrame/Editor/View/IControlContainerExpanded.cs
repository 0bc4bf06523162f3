/*
 * Combines the vertical container, scrollable control and scroll navigation contracts, and adds a
 * settable DuringFoldAllNetworks flag.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{ 
    public interface IControlContainerExpanded : IControlContainerVertical, IUIScrollableControl, IScrollNavigation
    {
        bool DuringFoldAllNetworks { get; set; }
    }
}
