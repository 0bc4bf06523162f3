/*
 * Treats Point and PointF as 2D vectors, offering squared length, length, component-wise add and
 * subtract, scaling by a float and normalizing to unit length. Length of an integer Point comes
 * back as double; any result mixing in a float is a PointF.
 */
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
	public static class PointMathExtensions
	{
		public static double LengthSquared(this Point p)
		{
			// Math.Pow works in double, so squaring large int coordinates does not overflow int.
			return System.Math.Pow(p.X, 2) + System.Math.Pow(p.Y, 2);
		}

		public static float LengthSquared(this PointF p)
		{
			return (float)(System.Math.Pow(p.X, 2) + System.Math.Pow(p.Y, 2));
		}

		public static float Length(this PointF p)
		{
			return (float)System.Math.Sqrt(LengthSquared(p));
		}

		public static double Length(this Point p)
		{
			return System.Math.Sqrt(LengthSquared(p));
		}

		public static Point SubTo(this Point p, Point q)
		{
			return new Point(p.X - q.X, p.Y - q.Y);
		}

		public static Point AddTo(this Point p, Point q)
		{
			return new Point(p.X + q.X, p.Y + q.Y);
		}

		public static PointF AddTo(this PointF p, Point q)
		{
			return new PointF(p.X + q.X, p.Y + q.Y);
		}

		public static PointF AddTo(this Point p, PointF q)
		{
			return new PointF(p.X + q.X, p.Y + q.Y);
		}

		public static PointF AddTo(this PointF p, PointF q)
		{
			return new PointF(p.X + q.X, p.Y + q.Y);
		}

		public static PointF Mul(this Point p, float f)
		{
			return new PointF(p.X * f, p.Y * f);
		}

		public static PointF Mul(this PointF p, float f)
		{
			return new PointF(p.X * f, p.Y * f);
		}

		/// <summary>
		/// Example: (3,4) has length 5 and normalizes to (0.6,0.8); a zero vector gives 0/0, which
		/// is NaN in each component.
		/// </summary>
		public static PointF Normalized(this Point p)
		{
			var length = p.Length();
			return new PointF(p.X / (float) length, p.Y / (float) length);
		}

		public static PointF Normalized(this PointF p)
		{
			var length = p.Length();
			return new PointF(p.X / length, p.Y / length);
		}
	}
}
