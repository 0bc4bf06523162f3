using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser
{
	/// <summary>
	/// Provides a parser class for absolute symbol addresses, which gets input text from
	/// which it detects the identifiers, and then provides an information class instance
	/// (<see cref="SymbolicInfo" />) as return value, which
	/// indicates variables that were derived from the data in the source.
	/// </summary>
	/// <example>
	/// Examples for absolute symbolic address strings include: "MyTag", 
	/// "SomeStruct.SomeField.SomeDeeperField", "SomeArray[0]..."
	/// </example>
	internal class SymbolicParser
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolicParser" /> class.
		/// </summary>
		private SymbolicParser()
		{
		}



		/// <summary>
		/// Parses a given text input, which is supposed to be a address expression (e.g. "a.b.c"),
		/// and returns an <see cref="SymbolicInfo" /> instance.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns>An <see cref="SymbolicInfo" /> instance.</returns>
		/// <remarks>
		/// Examples:
		///   "MyName"
		///   "MyName.MySecondName"
		///   "#MyLocalName.MySecondName"
		///   "#MyLocalName.MySecondName[#MySecondLocalName]"
		///   "%MW0"
		///   "%M3.4"
		///   "%DB100.DBW4
		///   "%DB100.DBD4
		///   "%DB100.DBB4
		///   "%DB100.DBX4.0
		///   "%DB100.DBX4.7
		/// </remarks>
		public static SymbolicInfo Parse(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			// Starts valid and is only ever cleared; every part is still parsed and collected
			// after an error.
			bool isValid = true;
			List<Part> parts = new List<Part>();

			// Check quote state, dot deref state.
			//
			bool hasQuotes = false;
			int arrayAccessCounter = 0;
			int textIndex = 0;
			int partIndex = 0;

			// Check if the expression is 'local' (begins with '# character'),
			// or 'absolute' (begins with '%' character).
			//
			if (text.Length > 0)
			{
				switch (text[0])
				{
					case '#':
						// A leading '#' is skipped, so it never becomes part of the first
						// identifier and SymbolicInfo does not record it.
						partIndex = 1;
						break;

					case '%':
						// Absolute addresses are not split here; the '%' is stripped and the
						// result is marked invalid with no parts, leaving them to the absolute
						// parsers.
						return new SymbolicInfo(text.Substring(1), false, null);
				}
			}

			// Find tokens separated by dots (.)
			//
			for (textIndex = partIndex; textIndex < text.Length; textIndex++)
			{
				switch (text[textIndex])
				{
					// Switch 'need quotes' mark silently.
					//
					case '\"':
						// Quotes toggle without pairing, so an unclosed quote keeps every later
						// dot and bracket inside the quoted area.
						hasQuotes = !hasQuotes;
						break;

					// Be aware of array dimensions; be sure that this dimension
					// does not belong to a surrounded quoted block.
					//
					case '[':
						if (!hasQuotes)
						{
							arrayAccessCounter++;
						}

						break;

					case ']':
						if (!hasQuotes)
						{
							arrayAccessCounter--;
						}

						break;

					// Is this dot inside a quoted area? If not treat it as 
					// start of new input token.
					//
					case '.':
						// Dots inside quotes or brackets do not split, e.g. "a[b.c].d" gives the
						// parts "a[b.c]" and "d".
						if (!hasQuotes && arrayAccessCounter == 0)
						{
							if (!ParsePart(text.Substring(partIndex, textIndex - partIndex), parts))
							{
								isValid = false;
							}

							partIndex = textIndex + 1;
						}

						break;
				}

				// Unbalanced closing brackets (e.g. a]10[) make the
				// whole expression invalid.
				//
				if (arrayAccessCounter < 0)
				{
					// Once the counter went negative it stays invalid, even if later brackets
					// balance it again.
					isValid = false;
				}
			}
			
			//Important for last Part
			if (partIndex <= text.Length)
			{
				// textIndex equals text.Length here, so this takes everything after the last split
				// dot.
				if (!ParsePart(text.Substring(partIndex, textIndex - partIndex), parts))
				{
					isValid = false;
				}
			}
			return new SymbolicInfo(text, isValid, new PartList(parts));
		}

		/// <summary>
		/// Examines a given input token.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <param name="parts">The list.</param>
		/// <returns>An indicator whether the scan operation succeeded.</returns>
		private static bool ParsePart(string input, List<Part> parts)
		{
			string identifier = string.Empty;
			bool hasQuotes = false;
			ArrayAccess arrayAccess = null;

			// token scanners
			bool hasIdentifier = false;
			bool arrayAccessScanner = false;
			bool isRef = false;

			// parser state
			bool valid = true;
			int count = 0;
			int index = 0;

			// check for a quoted token; if a quotation mark is found,
			// store its location and skip it
			//
			if (index < input.Length && input[index] == '\"')
			{
				hasQuotes = true;
				index++;
			}

			// A Part may be separated by dots
			//
			for (count = index; count < input.Length; count++)
			{
				switch (input[count])
				{
					// quote
					case '\"':
						if (hasIdentifier)
						{
							valid = false;
						}
						else if (hasQuotes)
						{
							// The identifier excludes both quotes, e.g. "\"ab\"" gives ab.
							identifier = input.Substring(index, count - index);
							hasIdentifier = true;
						}
						else
						{
							valid = false;
						}

						break;

					// array access
					case '[':
						// Inside an open quote, such as "\"a[", the bracket is part of the name
						// and scanning goes on.
						if (hasIdentifier)
						{
							arrayAccessScanner = true;
						}
						else if (!hasQuotes)
						{
							identifier = input.Substring(index, count - index);
							hasIdentifier = true;
							arrayAccessScanner = true;
						}

						break;

					// dereference access
					case '^':
						if (isRef)
						{
							valid = false;
						}
						else if (hasIdentifier)
						{
							isRef = true;
						}
						else if (!hasQuotes)
						{
							// Text before the first '^' is the identifier; a second '^' makes the
							// part invalid.
							identifier = input.Substring(index, count - index);
							hasIdentifier = true;
							isRef = true;
						}

						break;

					default:
						if (hasIdentifier)
						{
							// Any character after the identifier is closed, other than '[' or '^',
							// makes the part invalid, e.g. "\"a\"b".
							valid = false;
						}

						break;
				}

				// shorten the loop if invalid or embedded array access
				//
				if (!valid || arrayAccessScanner)
				{
					// Stops at the first '[' so the rest, brackets included, goes to the array
					// scanner.
					break;
				}
			}

			// check if normal mode has been used
			//
			if (!hasIdentifier)
			{
				// Without a closing quote, bracket or caret the whole remainder is the identifier,
				// including an unclosed quoted name without its opening quote.
				identifier = input.Substring(index, count - index);
			}

			index = count;
			// check output scanner for array access info; get all scanned string 
			// and determine the list of operations
			//
			if (valid && arrayAccessScanner)
			{
				// Passes the text from the first '[' on, brackets included, because the scanner
				// counts them.
				string access = (index < input.Length) ? input.Substring(index, input.Length - index) : string.Empty;
				// A '^' after the brackets is not accepted here and makes the part invalid, so
				// "a[1]^" fails while "a^[1]" parses.
				valid = ScanArrayAccess(access, out arrayAccess);
			}

			// add result to the part list, as read by this method
			//
			Part part = new Part(identifier, hasQuotes, isRef, arrayAccess);
			// The part is added even when invalid so the caller still sees every segment.
			parts.Add(part);

			return valid;
		}

		/// <summary>
		/// Scans the array access.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <param name="result">The result.</param>
		/// <returns>An indicator whether the scan operation succeeded.</returns>
		private static bool ScanArrayAccess(string input, out ArrayAccess result)
		{
			List<string> elements = new List<string>(8);
			bool valid = true;
			bool quotation = false;
			int arrayIndexerCount = 0;
			int index = 0;
			int count;



			for (count = index; count < input.Length; count++)
			{
				switch (input[count])
				{
					// Quotation
					case '\"':
						quotation = !quotation;
						break;

					case '[':
						if (!quotation)
						{
							if (arrayIndexerCount == 0)
							{
								// Only the outermost '[' starts an element; nested brackets stay
								// in the text, e.g. "[a[1]]" gives one element "a[1]".
								index = count + 1;
							}

							arrayIndexerCount++;
						}

						break;

					case ']':
						if (!quotation)
						{
							arrayIndexerCount--;
							if (arrayIndexerCount == 0)
							{
								// Trimmed so spacing around indexes is dropped; an empty pair "[]"
								// adds one empty element.
								string element = input.Substring(index, count - index);
								elements.Add(element.Trim());
								index = count + 1;
							}
							else if (arrayIndexerCount < 0)
							{
								// An extra ']' sets invalid and ends the scan at once.
								valid = false;
							}
						}

						break;

					case ',':
						// Only commas in the outermost brackets separate elements, e.g.
						// "[1,b[2,3]]" gives "1" and "b[2,3]".
						if (!quotation && arrayIndexerCount == 1)
						{
							string element = input.Substring(index, count - index);
							elements.Add(element.Trim());
							index = count + 1;
						}

						break;

					default:
						if (arrayIndexerCount == 0)
						{
							// Text between or after bracket groups makes it invalid, e.g. "[1]x";
							// "[1][2]" is accepted and gives two elements.
							valid = false;
						}

						break;
				}

				if (!valid)
				{
					break;
				}
			}

			// An unclosed bracket still yields its partial element, e.g. "[1,2" gives "1" and "2",
			// and is not marked invalid.
			if (arrayIndexerCount > 0)
			{
				string element = input.Substring(index, count - index);
				elements.Add(element.Trim());
			}

			result = new ArrayAccess(elements);
			return valid;
		}
	}
}
