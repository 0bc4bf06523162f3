using System;
using System.Drawing;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// One colour: a fixed value, or a colour of the device's theme named by its identifier,
	/// whose value is taken from the current theme.
	/// </summary>
	[Serializable]
	public class SimpleColor : ICloneable
	{
		public SimpleColor(Color color)
		{
			this.ColorValue = color;
		}

		/// <summary>A theme colour, by its identifier.</summary>
		public SimpleColor(string themeColor)
		{
			this.ThemeColor = themeColor;
		}

		public Color ColorValue { get; set; }

		/// <summary>The theme colour's identifier; empty for a fixed colour.</summary>
		public string ThemeColor { get; set; } = string.Empty;

		public bool IsThemeColor { get { return !string.IsNullOrEmpty(this.ThemeColor); } }

		public bool IsSolidColor { get { return this.ColorValue.A == 255; } }

		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
