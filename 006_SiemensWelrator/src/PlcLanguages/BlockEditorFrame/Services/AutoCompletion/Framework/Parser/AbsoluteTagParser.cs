using System;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser
{
	/// <summary>
	/// Provides a parser class for absolute tag addresses, which gets input text from
	/// which it detects the address, and then provides an information class instance
	/// (<see cref="AbsoluteTagInfo" />) as return value, which
	/// indicates variables that were derived from the data in the source.
	/// </summary>
	/// <example>
	/// Examples for absolute tag strings include: "E3.2", "IB4", "AW10", "MD12", "Q",
	/// "T", "Z", "Q2.1", "E99.5".
	/// </example>
	internal class AbsoluteTagParser : ParserBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AbsoluteTagParser"/> class.
		/// </summary>
		private AbsoluteTagParser()
		{
			// EMPTY
		}

		/// <summary>
		/// Parses a given text input, which is supposed to be an absolute tag (e.g. "I0.1",
		/// "QW2"), and returns an <see cref="AbsoluteTagInfo" /> instance.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns>An <see cref="AbsoluteTagInfo" /> instance.</returns>
		public static AbsoluteTagInfo Parse(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			AddressSection section;
			DataWidth width;
			string byteAddress;
			bool isBitAccess;
			string bitAddress;
			// Lower-casing lets the inner parser accept both notations in any case, e.g. "E3.2"
			// and "i3.2" both map to Input.
			ParserResult result = Parse(text.ToLowerInvariant(), out section, out width, out byteAddress, out isBitAccess, out bitAddress);

			return new AbsoluteTagInfo(result, section, width, byteAddress, isBitAccess, bitAddress);
		}

		/// <summary>
		/// Parses a give text input, assigning the results of the parse operation to
		/// the output arguments (section, width, byte address index, isBitAccess, bit index).
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="section">The section.</param>
		/// <param name="width">The width.</param>
		/// <param name="byteAddress">The byte address.</param>
		/// <param name="isBitAccess">The isBitAccess boolean.</param>
		/// <param name="bitAddress">The bit index.</param>
		/// <returns>The overall parser result, which might indicate a broken parse operation.</returns>
		private static ParserResult Parse(string text, out AddressSection section, out DataWidth width, out string byteAddress, out bool isBitAccess, out string bitAddress)
		{
			CharReader reader = new CharReader(text);
			section = AddressSection.None;
			width = DataWidth.None;
			byteAddress = string.Empty;
			isBitAccess = false;
			bitAddress = string.Empty;

			if (reader.IsEOL)
			{
				// Empty input is a fragment so completion can still be offered.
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
			// following: 'I', 'Q', 'M', 'T', 'C'. If the section cannot be
			// scanned properly, exit the procedure and return a fragment
			// information. Store the section in an internal member.
			//
			if (reader.ReadChar("ei"))
			{
				section = AddressSection.Input;
			}
			else if (reader.ReadChar("aq"))
			{
				section = AddressSection.Output;
			}
			else if (reader.ReadChar("m"))
			{
				section = AddressSection.Memory;
			}
			else if (reader.ReadChar("t"))
			{
				section = AddressSection.Timer;
			}
			else if (reader.ReadChar("zc"))
			{
				section = AddressSection.Counter;
			}
			else
			{
				// Unlike the block parser, an unknown first letter is rejected at once.
				return ParserResult.Invalid;
			}

			// Do not proceed if at the end.
			//
			if (reader.IsEOL)
			{
				return ParserResult.Partial;
			}

			// Check if the user wants to address input, output or memory addresses, and if so check
			// if it is possible to scan the subsequent characters, which are supposed to be one of
			// the following: 'B', 'W', 'D' (data width). If these characters can be scanned, then
			// set the data width accordingly. If not, then proceed in any case, as 'I', 'Q', 'M' may be
			// used without data width, which is referred to as accessing single bits, as data width is
			// implicitly set to BYTE in this case.
			//
			if (IsInputOutputMemorySection(section))
			{
				if (reader.ReadChar("b"))
				{
					width = DataWidth.Byte;
				}
				else if (reader.ReadChar("w"))
				{
					width = DataWidth.Word;
				}
				else if (reader.ReadChar("d"))
				{
					width = DataWidth.DoubleWord;
				}

				// Do not proceed if at the end.
				//
				if (reader.IsEOL)
				{
					// A section with a width but no number yet, e.g. "mw", is still a fragment.
					return ParserResult.Partial;
				}
			}

			// Try to scan more characters out of the input as being part of the 'byte address'
			// part of the whole address, which is supposed to be an unsigned integer.
			//
			if (!reader.ReadString("0123456789", out byteAddress))
			{
				return ParserResult.Invalid;
			}
			else
			{
				// If there is nothing to read anymore, return to caller, which is
				// only valid if the input section does not refer to input/output/memory
				// addresses, because bit information as well as data width
				// is required in this case.
				//
				if (reader.IsEOL)
				{
					// Input, output or memory with neither width nor bit index, e.g. "i3", is
					// partial because a ".bit" still has to follow.
					if (width == DataWidth.None && IsInputOutputMemorySection(section))
					{
						return ParserResult.Partial;
					}

					return ParserResult.Valid;
				}

				// Check for bit access mode only if the programmer did not
				// specify data width, which implicitly controls bit access
				// (automatically refers to Byte in such a case).
				//
				if (width == DataWidth.None && IsInputOutputMemorySection(section) && reader.ReadChar("."))
				{
					isBitAccess = true;
					// isBitAccess is already true when a bare "i3." returns partial, so the info
					// reports bit access with an empty bit.
					if (reader.IsEOL)
					{
						return ParserResult.Partial;
					}

					// Exactly one digit 0 to 7 is read; "i3.8" is invalid and "i3.12" fails on the
					// trailing "2".
					if (!reader.ReadChar("01234567", out bitAddress))
					{
						return ParserResult.Invalid;
					}
					else
					{
						if (reader.IsEOL)
						{
							return ParserResult.Valid;
						}
					}
				}
			}

			// If the reader is not at its end, but already has processed more
			// character data, the input must be seen as being invalid.
			//
			return ParserResult.Invalid;
		}

		/// <summary>
		/// Returns an indicator whether the given argument refers to input, output or memory. Because
		/// many methods in the parser depend on this information, it is fully used in a convenient scope.
		/// </summary>
		/// <param name="section">The section.</param>
		/// <returns>Returns <code>true</code> if the section refers to input, output or memory addresses; otherwise <code>false</code>.</returns>
		private static bool IsInputOutputMemorySection(AddressSection section)
		{
			if (section == AddressSection.Input || section == AddressSection.Output || section == AddressSection.Memory)
			{
				return true;
			}

			return false;
		}
	}
}
