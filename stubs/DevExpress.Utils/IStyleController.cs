// Stands in for the DevExpress control library (no registry serves it): what gives editors a common look (a
// layout control or a style controller), so that they need not set their own.
namespace DevExpress.Utils
{
    public interface IStyleController
    {
        AppearanceObject Appearance { get; }
    }
}
