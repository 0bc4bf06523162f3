// Stands in for the Syncfusion control library (no registry serves it): what caused a selection
// change in a TreeViewAdv.
namespace Syncfusion.Windows.Forms.Tools
{
    public enum TreeViewAdvAction
    {
        Unknown,
        ByMouse,
        ByKeyboard
    }
}
