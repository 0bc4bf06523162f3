// Stands in for the DevExpress control library (no registry serves it): the size limits of a skin element.
using System.Drawing;
namespace DevExpress.Skins
{
    public class SkinSize
    {
        public Size MinSize { get; set; }
    }
}
