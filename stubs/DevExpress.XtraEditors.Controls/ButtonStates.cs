// Stands in for the DevExpress control library (no registry serves it): the state in which a button is
// drawn.
namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonStates
    {
        None,
        Hottrack,
        Push,
        DeepPush,
        Disabled
    }
}
