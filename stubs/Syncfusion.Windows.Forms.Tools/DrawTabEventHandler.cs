// Stands in for the Syncfusion control library (no registry serves it): handles
// TabControlAdv.DrawItem.
namespace Syncfusion.Windows.Forms.Tools
{
    public delegate void DrawTabEventHandler(object sender, DrawTabEventArgs e);
}
