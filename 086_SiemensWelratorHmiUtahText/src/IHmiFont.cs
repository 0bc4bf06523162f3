using Siemens.Welrator.Hmi.Utah.Common.Base;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Represents a list of fonts for each language
	/// </summary>
	public interface IHmiFont: IHmiObject, ICachedObject
	{
		/// <summary>
		/// This is the font that is used when no language is specified.
		/// </summary>
		Font Font
		{
			get;
			set;
		}

		/// <summary>
		/// This is indexed by language name, so each language can carry its own font.
		/// </summary>
		Font this[string LanguageName]
		{
			get;
			set;
		}

		HmiObjectHandle HmiFontListObject
		{
			get;
			set;
		}

		Size MaxSize(string s, Graphics graphics);
		/// <summary>
		/// Pass true for windowsCE to measure for the Windows CE target rather than the desktop.
		/// </summary>
		Size MaxSize(string s, Graphics graphics, bool windowsCE);
	}
}
