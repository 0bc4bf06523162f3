// Stands in for the DevExpress control library (no registry serves it): its extension methods on
// sizes.
using System.Drawing;

namespace DevExpress.Utils.Extensions
{
    public static class SizeExtensions
    {
        // The rectangle of the size at the origin.
        public static Rectangle CreateRect(this Size size)
        {
            return new Rectangle(Point.Empty, size);
        }
    }
}
