// Stands in for the DevExpress control library (no registry serves it): the application-wide settings of
// the editors: default font and date culture.
using System.Drawing;
namespace DevExpress.XtraEditors
{
    public static class WindowsFormsSettings
    {
        public static Font DefaultFont { get; set; } = SystemFonts.DefaultFont;

        public static DateTimeCulture PreferredDateTimeCulture { get; set; }
    }
}
