using System;
using System.Collections;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The font setting of one language on one device (named after the language's culture): its default
	/// font and the font families it offers.
	/// </summary>
	public interface IHmiDeviceLanguageFontSetting : IHmiObject
	{
		string DisplayName { get; }

		Font DefaultFont { get; }

		/// <summary>The families the default font may take.</summary>
		ICollection AvailableFontFamiliesForDefaultFontFamily { get; }

		/// <summary>The families that may be configured for the language.</summary>
		ICollection AvailableFontFamiliesForConfiguration { get; }
	}
}
