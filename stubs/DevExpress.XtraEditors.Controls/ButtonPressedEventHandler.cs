// Stands in for the DevExpress control library (no registry serves it): the handler of an editor button
// being pressed.
namespace DevExpress.XtraEditors.Controls
{
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
}
