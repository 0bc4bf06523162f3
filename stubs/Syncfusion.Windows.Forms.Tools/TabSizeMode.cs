// Stands in for the Syncfusion control library (no registry serves it): how tabs are sized:
// to their text (Normal), all to TabControlAdv.ItemSize (Fixed), or shrunk so that all fit in the
// tab row (ShrinkToFit).
namespace Syncfusion.Windows.Forms.Tools
{
    public enum TabSizeMode
    {
        Normal,
        Fixed,
        ShrinkToFit
    }
}
