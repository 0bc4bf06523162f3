/*
 * Pairs a rectangle with a brush and a type; the parameterless form gives an empty rectangle, a
 * null brush and type None.
 */
namespace DevExpress.XtraBars.ViewInfo {
	using System.Drawing;
	using DevExpress.Utils.Drawing;

	public class RectInfo {
		public Rectangle Rect;
		public Brush Brush;
		public RectInfoType Type;
		public RectInfo(Brush brush, Rectangle rect, RectInfoType type) {
			Brush = brush;
			Rect = rect;
			Type = type;
		}
		public RectInfo() : this(null, Rectangle.Empty, RectInfoType.None) { }
	}
}
