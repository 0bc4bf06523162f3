// Stands in for the DevExpress control library (no registry serves it): which settings of an appearance
// are used.
namespace DevExpress.Utils
{
    public class AppearanceOptions
    {
        public bool UseForeColor { get; set; }

        public bool UseBackColor { get; set; }

        public bool UseBorderColor { get; set; }

        public bool UseFont { get; set; }

        public bool UseTextOptions { get; set; }
    }
}
