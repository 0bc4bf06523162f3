// Stands in for the DevExpress control library (no registry serves it): a three-state option: true, false,
// or the default of the control.
namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }
}
