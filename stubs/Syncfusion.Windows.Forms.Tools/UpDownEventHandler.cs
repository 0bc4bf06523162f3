// Stands in for the Syncfusion control library (no registry serves it): handles
// ScrollButtons.UpDown.
namespace Syncfusion.Windows.Forms.Tools
{
    public delegate void UpDownEventHandler(object source, UpDownEventArgs e);
}
