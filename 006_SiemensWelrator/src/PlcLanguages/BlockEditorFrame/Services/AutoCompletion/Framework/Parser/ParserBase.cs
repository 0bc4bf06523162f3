using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser
{
	/// <summary>
	/// Provides a base class for all 'absolute address' parser classes.
	/// </summary>
	internal abstract class ParserBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ParserBase"/> class.
		/// </summary>
		protected ParserBase()
		{
			// EMPTY
		}

		/// <summary>
		/// Implements the contract of the super-ordinate parser classes. A
		/// character reader object can be used to read the input char by char
		/// in order to make a better assessment in the next step.
		/// </summary>
		[DebuggerDisplay("Input = { m_Input }, Index = { m_Index }, IsEOL = { IsEOL }")]
		protected class CharReader
		{
			/// <summary>
			/// Holds the text as given; callers in this folder lower-case it first, so every
			/// pattern passed to the reader is written in lower case.
			/// </summary>
			private readonly string m_Input;
			/// <summary>
			/// Position of the next unread character; it only grows, so the reader never backtracks
			/// and a failed match leaves it unchanged.
			/// </summary>
			private int m_Index;

			/// <summary>
			/// Initializes a new instance of the <see cref="CharReader"/> class.
			/// </summary>
			/// <param name="input">The input.</param>
			public CharReader(string input)
			{
                                if (input == null)
				{
					throw new ArgumentNullException("input");
				}

				m_Input = input;
				m_Index = 0;
			}

			/// <summary>
			/// Returns a value indicating whether the character reader has reached
			/// its end.
			/// </summary>
			/// <value>
			/// <code>true</code> if the reader is at the end of the input; otherwise,
			/// <code>false</code>.
			/// </value>
			public bool IsEOL
			{
				get
				{
					if (m_Index >= m_Input.Length)
					{
						return true;
					}

					return false;
				}
			}

			/// <summary>
			/// Moves the reader forward by next input char.
			/// </summary>
			/// <param name="pattern">One of the chars to check for.</param>
			/// <returns>Indicator whether the current char (do not move the reader forward) matches the given pattern.</returns>
			public bool ReadChar(string pattern)
			{
				string value;
				// The matched character is discarded; only whether the reader advanced matters to
				// the caller.
				return ReadChar(pattern, out value);
			}

			/// <summary>
			/// Moves the reader forward by next input char, returning the character
			/// in the output argument.
			/// </summary>
			/// <param name="pattern">One of the chars to check for.</param>
			/// <param name="value">The current character (string).</param>
			/// <returns>Indicator whether the current char (do not move the reader forward) matches the given pattern.</returns>
			public bool ReadChar(string pattern, out string value)
			{
				value = string.Empty;

				// At the end nothing can match, so every read returns false and the callers turn
				// that into a partial result.
				if (IsEOL)
				{
					return false;
				}

				// Note that string.Contains(char) is not implemented.
				//
				if (string.IsNullOrEmpty(pattern) || pattern.Contains(m_Input[m_Index].ToString(CultureInfo.InvariantCulture)))
				{
					// Copy the current character into the output argument, and
					// move to the next character.
					//
					value = m_Input[m_Index].ToString(CultureInfo.InvariantCulture);
					m_Index++;

					return true;
				}

				return false;
			}

			/// <summary>
			/// Moves the reader forward by consuming the current char, as well as
			/// chars from its input while pattern matches, returning the matching
			/// chars in the output argument.
			/// </summary>
			/// <param name="pattern">All possible chars to check for.</param>
			/// <param name="value">The current character (string).</param>
			/// <returns>Indicator whether the pattern matched.</returns>
			public bool ReadString(string pattern, out string value)
			{
				StringBuilder temp = new StringBuilder();

				// Do the scanning task while being inside the input
				// and while current character matches the pattern.
				//
				while (m_Index < m_Input.Length)
				{
					// Note that string.Contains(char) is not implemented.
					//
					char currentChar = m_Input[m_Index];
					// With a null or empty pattern the check is skipped and the rest of the input
					// is consumed in one call.
					if (!string.IsNullOrEmpty(pattern) && !pattern.Contains(currentChar.ToString(CultureInfo.InvariantCulture)))
					{
						break;
					}

					// Attach the matching character to the temporary storage
					// and move forward.
					//
					temp.Append(currentChar);
					m_Index++;
				}

				// Return what has been found by dispatching the storage
				// to the output argument.
				//
				value = temp.ToString();
				// Returns false when nothing matched, e.g. "x1" with the digit pattern yields an
				// empty value and the reader stays on "x".
				return (value.Length > 0);
			}
		}
	}
}
