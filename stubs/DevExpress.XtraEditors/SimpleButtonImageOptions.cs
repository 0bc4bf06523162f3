// Stands in for the DevExpress control library (no registry serves it): the image of a button and where it
// stands.
using System.Drawing;
using DevExpress.Utils;
namespace DevExpress.XtraEditors
{
    public class SimpleButtonImageOptions
    {
        public Image Image { get; set; }

        public DefaultBoolean AllowGlyphSkinning { get; set; } = DefaultBoolean.Default;

        public ImageLocation Location { get; set; }
    }
}
