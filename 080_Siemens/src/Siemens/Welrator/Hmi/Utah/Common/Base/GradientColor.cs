using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A colour gradient: colours at positions from 0 to 1, running horizontally or vertically.
	/// </summary>
	[Serializable]
	public class GradientColor : ICloneable
	{
		public GradientColor(GradientOrientation orientation, float[] positions, SimpleColor[] simpleColors)
		{
			this.GradientOrientation = orientation;
			this.Positions = positions;
			this.SimpleColors = simpleColors;
		}

		public GradientOrientation GradientOrientation { get; set; }

		public float[] Positions { get; set; }

		public SimpleColor[] SimpleColors { get; set; }

		/// <summary>The colours and positions as a blend for a linear gradient brush.</summary>
		public ColorBlend ToColorBlend()
		{
			return new ColorBlend(this.Positions.Length)
			{
				Colors = this.SimpleColors.Select(c => c.ColorValue).ToArray(),
				Positions = (float[])this.Positions.Clone()
			};
		}

		public object Clone()
		{
			return new GradientColor(this.GradientOrientation, (float[])this.Positions.Clone(), this.SimpleColors.Select(c => (SimpleColor)c.Clone()).ToArray());
		}
	}
}
