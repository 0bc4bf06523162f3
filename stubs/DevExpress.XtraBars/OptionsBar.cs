// Stands in for the DevExpress control library (no registry serves it): what the user may do with a bar.
namespace DevExpress.XtraBars
{
    public class OptionsBar
    {
        // Whether the user may delete the bar while customizing.
        public bool AllowDelete { get; set; } = true;
    }
}
