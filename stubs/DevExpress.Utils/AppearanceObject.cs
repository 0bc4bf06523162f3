// Stands in for the DevExpress control library (no registry serves it): the colours and font of a control
// or of one of its parts.
using System.Drawing;
namespace DevExpress.Utils
{
    public class AppearanceObject
    {
        private Color foreColor;
        private Color backColor;
        private Font font;

        public AppearanceOptions Options { get; } = new AppearanceOptions();

        public Color BorderColor { get; set; } = Color.Empty;

        public TextOptions TextOptions { get; } = new TextOptions();

        // Setting a value also turns on its use.
        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Options.UseForeColor = true; }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Options.UseBackColor = true; }
        }

        // The font in use: the appearance's own when set, else the default control font.
        public Font GetFont()
        {
            return Options.UseFont && font != null ? font : System.Windows.Forms.Control.DefaultFont;
        }

        public Font Font
        {
            get { return font; }
            set { font = value; Options.UseFont = value != null; }
        }
    }
}
