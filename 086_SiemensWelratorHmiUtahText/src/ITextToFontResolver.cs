/*
 * Resolves the font for drawing a text, identified by its handle, in a named language.
 */
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Description of ITextToFontResolver.
	/// </summary>
	public interface ITextToFontResolver
	{
		Font GetFontForText(string languageName, HmiObjectHandle textHandle);
	}
}
