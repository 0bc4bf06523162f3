using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This manages fonts for HMI objects; each overload below returns a new Font rather than
	/// changing the one passed in.
	/// </summary>
	public interface IFontManager: Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjects
	{
		/// <summary>
		/// This overload reads the font from a property table instead of an arbitrary object, then
		/// applies the given style.
		/// </summary>
		System.Drawing.Font ModifyFontStyle(Siemens.Welrator.Hmi.Utah.Common.Base.IPropertyTable pt, FontStyle fontstyle);

		/// <summary>
		/// Modify the fontstyle of given font and retrieves the new font
		/// </summary>
		/// <param name="MyObject">object</param>
		/// <param name="MyNewFontStyle">fontstyle</param>
        /// <returns>the new font</returns>
		Font ModifyFontStyle(object MyObject, FontStyle MyNewFontStyle);

		/// <summary>
		/// Retrieves the font of object
		/// </summary>
		/// <param name="MyObject"></param>
		/// <returns>the font</returns>
		Font GetFontProperty(object MyObject);

		/// <summary>
		/// sets the font of object
		/// </summary>
		/// <param name="MyObject"></param>
		/// <param name="MyNewFont">new font</param>
		/// <returns>true if succeded</returns>
		bool SetFontProperty(object MyObject, Font MyNewFont);

		/// <summary>
		/// Creates a font.
		/// </summary>
		/// <param name="Familyname">Family Name</param>
		/// <param name="size">Size</param>
		/// <param name="style">Style</param>
		/// <param name="getcloseststyle">Should the style be retrived with point size?</param>
		/// <returns>the new font</returns>
		Font CreateFont(string Familyname, float size, FontStyle style,bool getcloseststyle);

		/// <summary>
		/// Creates a font.
		/// </summary>
		/// <param name="Familyname">Family Name</param>
		/// <param name="size">Size</param>
		/// <param name="style">Style</param>
		/// <returns>the new font</returns>
		Font CreateFont(string Familyname, float size, FontStyle style);

		/// <summary>
		/// Creates a font with given gdicharset.
		/// </summary>
		/// <param name="Familyname">Family Name</param>
		/// <param name="size">Size</param>
		/// <param name="style">Style</param>
		/// <param name="getcloseststyle">Should the style be retrived with point size?</param>
		/// <param name="gdiCharset">The gdiCharset</param>
		/// <returns>the new font</returns>
		Font CreateFont(string Familyname, float size, FontStyle style, bool getcloseststyle, byte gdiCharset);
	}
}
