using System;
using System.Linq;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A colour that is either one colour or a gradient.
	/// </summary>
	[Serializable]
	public partial class ComplexColor : ICloneable
	{
		public ComplexColor(SimpleColor simpleColor)
		{
			this.SimpleColor = simpleColor;
		}

		public ComplexColor(GradientColor gradientColor)
		{
			this.GradientColor = gradientColor;
		}

		public SimpleColor SimpleColor { get; }

		public GradientColor GradientColor { get; }

		public bool IsSimpleColor { get { return this.GradientColor == null; } }

		/// <summary>The theme colours among its colours; false where it has none.</summary>
		public bool TryGetThemeColors(out SimpleColor[] themeColors)
		{
			SimpleColor[] all = this.IsSimpleColor ? new[] { this.SimpleColor } : this.GradientColor.SimpleColors;
			themeColors = all.Where(c => c != null && c.IsThemeColor).ToArray();
			return themeColors.Length > 0;
		}

		public object Clone()
		{
			return this.IsSimpleColor ? new ComplexColor((SimpleColor)this.SimpleColor?.Clone()) : new ComplexColor((GradientColor)this.GradientColor.Clone());
		}
	}
}
