using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>The fonts of a font list (or setting) by language, for one device.</summary>
	public interface IFontResource
	{
		/// <summary>The font of the language of the given name (null removes it).</summary>
		Font this[string languageName] { get; set; }

		IContext Context { get; }

		int DeviceNumber { get; }

		string ReferenceLanguageName { get; }

		/// <summary>Number of languages with a font.</summary>
		int Count { get; }

		/// <summary>A copy of the fonts by language name.</summary>
		Hashtable InternalFontTable { get; }

		ICollection<string> GetLanguages();

		bool ContainsLanguage(string languageName);

		/// <summary>The font of the language, or of the reference language where it has none.</summary>
		Font GetFontWithFallback(string languageName);

		void RemoveFont(string languageName);
	}
}
