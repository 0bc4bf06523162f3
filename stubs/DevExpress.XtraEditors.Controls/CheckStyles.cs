// Stands in for the DevExpress control library (no registry serves it): how a check editor draws its box.
namespace DevExpress.XtraEditors.Controls
{
    public enum CheckStyles
    {
        Standard,
        Radio,
        UserDefined
    }
}
