// Stands in for the Syncfusion control library (no registry serves it): font helpers.
using System.Drawing;

namespace Syncfusion.Drawing
{
    public static class FontUtil
    {
        /// <summary>A regular font of the family in points; GDI+ substitutes its default family for an unknown name.</summary>
        public static Font CreateFont(string familyName, float emSize)
        {
            return new Font(familyName, emSize, FontStyle.Regular, GraphicsUnit.Point);
        }
    }
}
