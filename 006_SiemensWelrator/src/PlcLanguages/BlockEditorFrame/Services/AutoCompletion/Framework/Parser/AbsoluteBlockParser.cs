using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser
{
	/// <summary>
	/// Provides a parser class for absolute block addresses, which gets input text from
	/// which it detects the block type / block number, and then provides an information
	/// class instance (<see cref="AbsoluteBlockInfo"/>) as return value, which
	/// indicates variables that were derived from the data in the source.
	/// </summary>
	/// <example>
	/// Examples for absolute block strings include: "DB", "DB0", "%DB", "%DB53", "FB", "FB200",
	/// "%OB1".
	/// </example>
	internal class AbsoluteBlockParser : ParserBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AbsoluteBlockParser"/> class.
		/// </summary>
		private AbsoluteBlockParser()
		{
			// EMPTY
		}

		/// <summary>
		/// Parses a given text input, which is supposed to be an absolute block (e.g.
		/// "FB", "FB3", "%DB", "%DB100", "%OB1", etc.)
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns>An <see cref="AbsoluteBlockInfo"/> instance.</returns>
		public static AbsoluteBlockInfo Parse(string text)
		{
                        if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			BlockSection section;
			BlockClass type;
			string number;

			// Lower-casing here is what lets the inner parser use lower-case patterns only, so
			// "Db5" and "DB5" parse alike.
			ParserResult result = Parse(text.ToLowerInvariant(), out section, out type, out number);
			return new AbsoluteBlockInfo(result, section, type, number);
		}

		/// <summary>
		/// Parses a give text input, assigning the results of the parse operation to
		/// the output arguments (section, type, number).
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="section">The section.</param>
		/// <param name="type">The type.</param>
		/// <param name="number">The number.</param>
		/// <returns>The overall parser result, which might indicate a broken parse operation.</returns>
		private static ParserResult Parse(string text, out BlockSection section, out BlockClass type, out string number)
		{
			CharReader reader = new CharReader(text);
			section = BlockSection.None;
			type = BlockClass.None;
			number = string.Empty;

			if (reader.IsEOL)
			{
				// Empty input counts as the start of an address, not as an error, so completion
				// can still be offered.
				return ParserResult.Partial;
			}

			// Scan an initial '%' character, which is optional, but if specified
			// then it must not be the very last input char. If it does, it remains
			// a fragment, in the sense that the user hasn't provided a complete
			// information yet.
			//
			if (reader.ReadChar("%"))
			{  
				if (reader.IsEOL)
				{
					return ParserResult.Partial;
				}
			}

			// Check if it is possible to scan the section, which is one of the
			// following: 'DB', 'FB', 'FC', 'OB', 'CB'. If the section cannot
			// be scanned properly, exit the procedure and return a fragment
			// information. Store the section in an internal member.
			//
			if (reader.ReadChar("d"))
			{
				section = BlockSection.Data;
				// A single letter without its second letter leaves type at None; that is still
				// reported as partial at the end of input, e.g. "d" or "%f".
				if (reader.ReadChar("b"))
				{
					type = BlockClass.DB;
				}
			}
			else if (reader.ReadChar("f"))
			{
				section = BlockSection.Function;
				if (reader.ReadChar("b"))
				{
					type = BlockClass.FB;
				}
				else if (reader.ReadChar("c"))
				{
					type = BlockClass.FC;
				}
			}
			else if (reader.ReadChar("o"))
			{
				section = BlockSection.Organization;
				if (reader.ReadChar("b"))
				{
					type = BlockClass.OB;
				}
			}
			else if (reader.ReadChar("c"))
			{
				section = BlockSection.Class;
				if (reader.ReadChar("b"))
				{
					type = BlockClass.CLASS;
				}
			}

			// Do not proceed if at the end.
			//
			if (reader.IsEOL)
			{
				return ParserResult.Partial;
			}

			// Try to scan more characters out of the input as being part of the block
			// number, which is supposed to be an unsigned integer. 
			//
			if (!reader.ReadString("0123456789", out number) || type == BlockClass.None)
			{
				return ParserResult.Invalid;
			}
			else
			{
				if (reader.IsEOL)
				{
					// Leading zeros and any length are accepted, e.g. "db0007" is valid with
					// number "0007"; the number is kept as text and never range-checked.
					return ParserResult.Valid;
				}
			}

			// If the reader is not at its end, but already has processed more
			// character data, the input must be seen as invalid.
			//
			return ParserResult.Invalid;
		}
	}
}
