using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// Summary description for TypeControlHelper.
	/// </summary>
	internal class TypeControlHelper
	{
		/// <summary>
		/// Private constructor: the class holds only static members and is never instantiated.
		/// </summary>
		private TypeControlHelper()
		{
		}

		/// <summary>
		/// Converts the multi text string to a string value.
		/// When the property is a string property, filtering with line breaks is incorrect,
		/// thus the line breaks has to be replaced by spaces.
		/// </summary>
		/// <param name="originalText">the text to convert</param>
		/// <returns>the text without line breaks, or null for a null or empty text</returns>
		internal static string ReplaceNewlineBySpace(string originalText)
		{
			string resultText = null;
			// Null and empty input both yield null, never an empty string.
			if(null != originalText && String.Empty != originalText)
			{
				// The "\r\n" pair and a lone '\n' or '\r' are each replaced by one space. Example:
				// "a\r\nb" becomes "a b".
				resultText = originalText.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
			}
			return resultText;
		}

		/// <summary>
		/// Checks whether the string has more than one line.
		/// </summary>
		/// <param name="textToAnalyze">the text to check</param>
		/// <returns>true if the text contains a line break</returns>
		internal static bool IsMultilineText(string textToAnalyze)
		{
			bool isMultilineText = false;
			if(null != textToAnalyze && String.Empty != textToAnalyze)
			{
				// A lone '\n' counts too, so "a\nb" is multiline.
				isMultilineText = 0 <= textToAnalyze.IndexOf('\n');
			}
			return isMultilineText;
		}

		/// <summary>
		/// Checks whether there is something in the clipboard which is treatable as string value.
		/// </summary>
		internal static bool ClipboardTextDataFormatPresent
		{
			get
			{
				// Returns false when the clipboard holds no data object at all.
				IDataObject iData = Clipboard.GetDataObject();
				return null != iData && (iData.GetDataPresent(DataFormats.UnicodeText) ||
					iData.GetDataPresent(DataFormats.Text));
			}
		}

		/// <summary>
		/// Returns a single text line string from the clipboard.
		/// </summary>
		internal static string SingleLineTextFromClipboardData
		{
			get
			{
				string clipBoardString = null;
				IDataObject iData = Clipboard.GetDataObject();
				if (null != iData)
				{
					// Unicode text is preferred; ANSI text is read only when no Unicode format is
					// offered.
					if (iData.GetDataPresent(DataFormats.UnicodeText))
					{
						clipBoardString = iData.GetData(DataFormats.UnicodeText) as string;
					}
					else if(iData.GetDataPresent(DataFormats.Text))
					{
						clipBoardString = iData.GetData(DataFormats.Text) as string;
					}
					if(null != clipBoardString)
					{
						// Line breaks are turned into spaces so the value fits a single-line
						// string property.
						clipBoardString = TypeControlHelper.ReplaceNewlineBySpace(clipBoardString);
					}
				}
				return clipBoardString;
			}
		}
	}
}
