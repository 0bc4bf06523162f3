using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.TextWrapping
{
    /// <summary>
    /// Provides a basic text wrapping functionality using the provided <see cref="ITextMeasurer"/>, <see cref="ITokenizer" /> and a configurable
    /// <see cref="ILineBreaker" />.
    /// </summary>
    public class BasicTextWrapper : ITextWrapper
    {
        #region Properties

        private ITextMeasurer TextMeasurer { get; }

        private ITokenizer Tokenizer { get; }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicTextWrapper"/> class.
        /// </summary>
        /// <param name="textMeasurer">The text measurer.</param>
        /// <param name="tokenizer">The tokenizer.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="textMeasurer"/> or <paramref name="tokenizer"/> are <c>null</c>.
        /// </exception>
        public BasicTextWrapper(ITextMeasurer textMeasurer, ITokenizer tokenizer)
        {
            TextMeasurer = textMeasurer ?? throw new ArgumentNullException(nameof(textMeasurer));
            Tokenizer = tokenizer ?? throw new ArgumentNullException(nameof(tokenizer));
        }

        #endregion

        #region Public interface

        /// <inheritdoc/>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="font"/> or <paramref name="stringFormat"/> are <c>null</c>.
        /// </exception>
        public WrappedText Wrap(string text, Font font, float maximumWidth, StringFormat stringFormat, out SizeF wrappedSize)
        {
            // Null font and null format throw even when the text is empty.
            if (font == null)
            {
                throw new ArgumentNullException(nameof(font));
            }

            if (stringFormat == null)
            {
                throw new ArgumentNullException(nameof(stringFormat));
            }

            // Local -----------------------------------
            SizeF Measure(string txt)
            {
                SizeF result = TextMeasurer.Measure(txt, font, stringFormat);

                return result;
            }

            bool FitsInLine(string txt)
            {
                bool result = Measure(txt).Width <= maximumWidth;

                return result;
            }
            // -----------------------------------------

            if (string.IsNullOrEmpty(text))
            {
                var emptySize = Measure(string.Empty);
                wrappedSize = new SizeF(0, emptySize.Height);
                
                return new WrappedText(string.Empty, false, 1);
            }

            // Internal cleanup is not our business.
            text = text.Replace(Environment.NewLine, string.Empty);

            wrappedSize = Measure(text);
            if (wrappedSize.Width <= maximumWidth)
            {
                return new WrappedText(text, false, 1);
            }

            (string wrappedText, var lineCount) = WrapText(text, Tokenizer, FitsInLine);
            // The size is measured again on the wrapped text, so the height covers all lines.
            wrappedSize = Measure(wrappedText);

            return new WrappedText(wrappedText, true, lineCount);
        }

        #endregion

        #region Private helper methods

        /// <summary>
        /// Wraps the text using the given tokenizer and function for the <c>fit-into-line</c> check.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="tokenizer">The tokenizer.</param>
        /// <param name="fitsInLineFunc">The <c>fit-into-line</c> function.</param>
        /// <returns>
        /// The wrapped text and the number of lines used to wrap it.
        /// </returns>
        /// <remarks>
        /// <list>
        /// <item>
        /// If a token does not fit in a line, the end of the line will be 'consumed' and the rest of the token
        /// will be appended to the text wrapped as much as possible within the line.
        /// </item>
        /// <item>
        /// If a line cannot hold <b>any</b> part of a token, it is 'wasted'. This prevents the endless loop.
        /// </item>
        /// </list>
        /// </remarks>
        private static (string wrappedText, int lineCount) WrapText(string text, ITokenizer tokenizer, Func<string, bool> fitsInLineFunc)
        {
            // Lines are materialised once so the join and the count use the same sequence.
            IReadOnlyList<string> lines = FormLines(tokenizer.Tokenize(text), fitsInLineFunc).ToArray();
            string wrappedText = string.Join(Environment.NewLine, lines);

            return (wrappedText, lines.Count);
        }

        /// <summary>
        /// Forms the lines.
        /// </summary>
        /// <param name="tokens">The tokens.</param>
        /// <param name="fitsInLineFunc">The <c>fit-into-line</c> function.</param>
        /// <returns>Lines formed from the tokens.</returns>
        private static IEnumerable<string> FormLines(IEnumerable<string> tokens, Func<string, bool> fitsInLineFunc)
        {
            string line = string.Empty;
            foreach (string token in tokens)
            {
                string tokenLeftOver = token;
                while (!string.IsNullOrEmpty(tokenLeftOver))
                {
                    string linePlusToken = line + tokenLeftOver;
                    if (fitsInLineFunc(linePlusToken))
                    {
                        line = linePlusToken;
                        tokenLeftOver = null;
                    }
                    else if (line.Length <= 1)
                    {
                        // The token is huge and the limit is too small to fit anything in.
                        // So we 'consume' the end of the current line (which has 0 or 1 characters) and...
                        // try to get as many characters from the head of the token as fit
                        // into the line and return them, leaving the rest of the token
                        // as tokenLeftOver to be tried for next line(s).
                        string head = GetPartThatFitsInLine(linePlusToken, fitsInLineFunc);
                        yield return head;
                        // The rest of the token is retried on the next lines until nothing is
                        // left.
                        tokenLeftOver = linePlusToken.Substring(head.Length);
                        line = string.Empty;
                    }
                    else
                    {
                        // The current line is flushed and the same leftover is tried again on an
                        // empty line.
                        yield return line;
                        line = string.Empty;
                    }
                }
            }

            if (line.Length > 0)
            {
                yield return line;
            }
        }

        /// <summary>
        /// Gets the part that fits in line.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="fitsInLineFunc">The <c>fit-into-line</c> function.</param>
        /// <returns>The part of the token that fits in the line.</returns>
        private static string GetPartThatFitsInLine(string token, Func<string, bool> fitsInLineFunc)
        {
            // The first character is always returned even if it alone is too wide, so each split
            // moves forward. Example: with "abcdef" where only "abc" fits, the result is "abc".
            string result = token.Substring(0, 1);

            for (int i = 2; i <= token.Length; i++)
            {
                string currPart = token.Substring(0, i);
                if (!fitsInLineFunc(currPart))
                {
                    return result;
                }

                result = currPart;
            }

            return token;
        }

        #endregion
    }
}
