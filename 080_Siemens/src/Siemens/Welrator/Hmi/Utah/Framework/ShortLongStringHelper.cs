namespace Siemens.Welrator.Hmi.Utah.Framework
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel.Design;

	/// <summary>
	/// Helper classes to support string shortening
	/// </summary>
	public static class ShortLongStringHelper
	{
		private const int DEF_OFFSET = 4;


		/// <summary>
		/// Sets the short text with the check
		/// </summary>
		/// <param name="textLong">the text which has to be shortened</param>
		/// <param name="maxWidth">column width in pixels given</param>
		/// <param name="font">given font</param>
		/// <param name="g">given graphics</param>
		/// <param name="rightWidth">right width</param>
		/// <param name="rightCount">right count</param>
		/// <returns>the new short string</returns>
		public static string SetShortName(string textLong, int maxWidth, Font font, Graphics g, int rightWidth, int rightCount)
		{
			string res;

			// There's too much info right there that we want
			if (TextWidth(textLong, font, g) + 8 + 5 > maxWidth)
			{
				// The left part is fitted into the width that remains after the space reserved for
				// the right part.
				string tmp1 = Title3dotString(
					g,
					maxWidth - rightWidth,
					textLong,
					font);

				// The last rightCount characters are kept, so rightCount must not exceed the
				// length of textLong. Example: rightCount 3 on "Station_12A" keeps "12A".
				string tmp2 = textLong.Substring(
					textLong.Length - rightCount,
					rightCount);

				res = tmp1 + tmp2;
			}
			else
			{
				res = textLong;
			}

			return res;
		}

		/// <summary>
		/// Calculate the text width in pixels for text with specific font
		/// </summary>
		/// <param name="strName">tne string</param>
		/// <param name="fontText">given font</param>
		/// <param name="g">given graphics</param>
		/// <returns>the calculated width in pixels</returns>
		public static int TextWidth(string strName, Font fontText, Graphics g)
		{
			// The measured float width is rounded to whole pixels.
			return (int)Math.Round(g.MeasureString(strName, fontText).Width);
		}

		/// <summary>
		/// Creates text with appendix of 3 dots
		/// </summary>
		/// <param name="g">given graphics</param>
		/// <param name="colWidth">given column width</param>
		/// <param name="strItem">a text</param>
		/// <param name="font">given font</param>
		/// <returns>appendix of 3 dots</returns>
		private static string Title3dotString(Graphics g, int colWidth, string strItem, Font font)
		{
			string title = strItem + " ...";

			SizeF size1 = g.MeasureString(strItem, font);
			SizeF size2 = g.MeasureString(title, font);
			if (size1.Width > colWidth)
			{
				// Each step removes the character just before " ...", so the dots stay at the end
				// while the text shrinks.
				while (size2.Width > colWidth)
				{
					// Example with DEF_OFFSET 4: "Motor ..." has 9 characters and loses index 5,
					// the character before " ...", giving "Motor...". When fewer than 4 characters
					// remain, only "..." is returned.
					if (title.Length >= DEF_OFFSET)
					{
						title = title.Remove(title.Length - DEF_OFFSET, 1);
					}
					else
					{
						// it should never reach here, but just a protection.
						return "...";
					}

					size2 = g.MeasureString(title, font);
				}

				return title;
			}
			else
			{
				return strItem;
			}
		}
	}
}
