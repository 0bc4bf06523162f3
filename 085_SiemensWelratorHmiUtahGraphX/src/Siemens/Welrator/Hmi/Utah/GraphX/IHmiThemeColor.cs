using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>A colour of the themes: its name, and its value in each theme.</summary>
	public interface IHmiThemeColor
	{
		string ColorName { get; }

		/// <summary>The value of the colour in the theme.</summary>
		Color this[HmiObjectHandle theme] { get; }
	}
}
