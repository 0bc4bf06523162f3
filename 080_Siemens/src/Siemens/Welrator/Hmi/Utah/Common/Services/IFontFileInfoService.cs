using System.Collections.Generic;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Globalization.FontFileInfo;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The font files installed for a family and style.
	/// </summary>
	public interface IFontFileInfoService
	{
		bool TryGetFontInfos(string familyName, FontStyle fontStyle, out ICollection<FontFileInfo> fontInfos);
	}
}
