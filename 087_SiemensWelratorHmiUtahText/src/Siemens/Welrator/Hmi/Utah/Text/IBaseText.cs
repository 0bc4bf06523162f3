using System;
using System.Collections;
using System.Drawing;
using System.Xml;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A text of an HMI project in all its languages: plain or formatted, with its kind, limits, the
	/// object it belongs to and the fingerprint by which identical texts are found.
	/// </summary>
	public interface IBaseText : IHmiObject
	{
		/// <summary>The text in the editing language.</summary>
		string Text { get; set; }

		/// <summary>The text in the language of the given name.</summary>
		string this[string languageName] { get; set; }

		/// <summary>The text in the language of the given name as it is stored (formatted texts with their fields).</summary>
		string GetContent(string languageName);

		/// <summary>The texts by language name.</summary>
		IDictionary TextTable { get; }

		bool IsFormattedText { get; }

		bool IsMultiline { get; set; }

		int MaxLength { get; set; }

		string TextType { get; }

		/// <summary>The name of the object the text belongs to.</summary>
		string ReferenceHost { get; }

		Icon ReferenceHostIcon { get; }

		IDactylogram Dactylogram { get; }

		/// <summary>Takes over the texts of another text, in the languages the project has.</summary>
		void CopyTextTable(IBaseText sourceText);

		/// <summary>Computes the fingerprint anew from the texts in the given order of languages.</summary>
		void CheckUpdateHashcode(IList arrangedLanguagesNames);

		void ProvidePrintingXmlData(XmlTextWriter xmlTextWriter, string referenceLanguageName, ICollection languageNames);
	}
}
