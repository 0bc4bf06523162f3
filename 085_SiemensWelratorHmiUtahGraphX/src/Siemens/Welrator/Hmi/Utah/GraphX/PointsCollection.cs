using System;
using System.Collections.Generic;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>
	/// The vertices of a polyline or polygon screen item, in screen coordinates. Beside them it keeps the
	/// reference array: each vertex as a fraction of the item's bounds, from which the vertices follow
	/// when the item is resized; RebuildRefArray takes it anew after the vertices were edited.
	/// </summary>
	[Serializable]
	public class PointsCollection : ICloneable
	{
		private readonly List<Point> points = new List<Point>();
		private List<PointF> referenceArray = new List<PointF>();

		public int Count
		{
			get { return this.points.Count; }
		}

		public Point this[int index]
		{
			get { return this.points[index]; }
			set { this.points[index] = value; }
		}

		/// <summary>The smallest rectangle that holds all vertices; empty without vertices.</summary>
		public Rectangle Bounds
		{
			get
			{
				if (this.points.Count == 0)
				{
					return Rectangle.Empty;
				}
				int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
				foreach (Point point in this.points)
				{
					left = Math.Min(left, point.X);
					top = Math.Min(top, point.Y);
					right = Math.Max(right, point.X);
					bottom = Math.Max(bottom, point.Y);
				}
				return Rectangle.FromLTRB(left, top, right, bottom);
			}
		}

		public void Add(Point point)
		{
			this.points.Add(point);
		}

		public void InsertAt(int index, Point point)
		{
			this.points.Insert(index, point);
		}

		public void RemoveAt(int index)
		{
			this.points.RemoveAt(index);
		}

		/// <summary>Takes each vertex as a fraction of the bounds (0 on an edge of no extent).</summary>
		public void RebuildRefArray(Rectangle bounds)
		{
			List<PointF> rebuilt = new List<PointF>(this.points.Count);
			foreach (Point point in this.points)
			{
				rebuilt.Add(new PointF(
					bounds.Width == 0 ? 0f : (float)(point.X - bounds.X) / bounds.Width,
					bounds.Height == 0 ? 0f : (float)(point.Y - bounds.Y) / bounds.Height));
			}
			this.referenceArray = rebuilt;
		}

		public object Clone()
		{
			PointsCollection clone = new PointsCollection();
			clone.points.AddRange(this.points);
			clone.referenceArray = new List<PointF>(this.referenceArray);
			return clone;
		}
	}
}
