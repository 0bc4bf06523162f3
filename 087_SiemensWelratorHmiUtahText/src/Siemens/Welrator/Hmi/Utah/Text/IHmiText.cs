using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>A text of the project's text library (e.g. of a tag, an alarm or a screen object).</summary>
	public interface IHmiText : IBaseText
	{
		/// <summary>Whether the text is empty in the language of the given name.</summary>
		bool IsEmpty(string languageName);

		/// <summary>The texts by language as the runtime transfer takes them.</summary>
		System.Collections.IDictionary TextHashtableForES2RT { get; }

		/// <summary>The text in the project's reference language.</summary>
		string ReferenceText { get; }
	}
}
