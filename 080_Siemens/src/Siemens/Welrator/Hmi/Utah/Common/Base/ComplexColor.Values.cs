using System;
using System.Drawing;
using System.Linq;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The colour value of a complex colour, whether it names theme colours, and the comparison of two.</summary>
	public partial class ComplexColor
	{
		/// <summary>The colour: the simple colour's, or the first colour of the gradient.</summary>
		public Color ConvertToColor()
		{
			SimpleColor simpleColor = this.IsSimpleColor ? this.SimpleColor : this.GradientColor.SimpleColors?.FirstOrDefault();
			return simpleColor == null ? Color.Empty : simpleColor.ColorValue;
		}

		public bool ContainThemeColors()
		{
			return this.TryGetThemeColors(out SimpleColor[] _);
		}

		/// <summary>Whether the two are the same colour (value and theme colour), or the same gradient.</summary>
		public static bool IsTwoComplexColorsEqual(ComplexColor first, ComplexColor second)
		{
			if (first == null || second == null)
			{
				return first == second;
			}
			if (first.IsSimpleColor != second.IsSimpleColor)
			{
				return false;
			}
			if (first.IsSimpleColor)
			{
				return AreEqual(first.SimpleColor, second.SimpleColor);
			}
			GradientColor a = first.GradientColor;
			GradientColor b = second.GradientColor;
			return a.GradientOrientation == b.GradientOrientation
				&& (a.Positions ?? new float[0]).SequenceEqual(b.Positions ?? new float[0])
				&& (a.SimpleColors ?? new SimpleColor[0]).Length == (b.SimpleColors ?? new SimpleColor[0]).Length
				&& (a.SimpleColors ?? new SimpleColor[0]).Zip(b.SimpleColors ?? new SimpleColor[0], AreEqual).All(equal => equal);
		}

		private static bool AreEqual(SimpleColor first, SimpleColor second)
		{
			if (first == null || second == null)
			{
				return first == second;
			}
			return first.ColorValue.ToArgb() == second.ColorValue.ToArgb() && first.ThemeColor == second.ThemeColor;
		}
	}
}
