using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>A text that may hold fields (tags, text lists ...) besides plain text.</summary>
	public interface IFormattedBaseText : IBaseText
	{
		/// <summary>The parts of the text in the given language: plain pieces and fields.</summary>
		IList GetTextFragments(string languageName);

		/// <summary>The parts of the text in the language it is edited in.</summary>
		IList TextFragments { get; }

		/// <summary>The objects the text's fields refer to.</summary>
		IList ReferencedHmiObjects { get; }

		/// <summary>Turns the text into a formatted (true) or a plain (false) text.</summary>
		void ConvertText(bool formattedText);

		/// <summary>Points the fields that refer to the old objects at the new ones (same order).</summary>
		void FixReferences(IList oldHandles, IList newHandles);
	}
}
