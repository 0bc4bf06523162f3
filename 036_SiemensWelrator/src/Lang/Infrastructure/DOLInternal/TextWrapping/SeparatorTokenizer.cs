using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.TextWrapping
{
    /// <summary>
    /// A tokenizer that splits a text containing special separators.
    /// </summary>
    public class SeparatorTokenizer : ITokenizer
    {
        /// <summary>
        /// Both arrays are kept sorted because IsPreSeparator and IsPostSeparator use
        /// Array.BinarySearch, which needs sorted input.
        /// </summary>
        private readonly char[] m_PreSeparatorsSorted;
        private readonly char[] m_PostSeparatorsSorted;

        /// <summary>
        /// Creates a tokenizer that splits text before specific separators and after other.
        /// </summary>
        /// <param name="preSeparators">Tokens that would be tokenized before that separator.</param>
        /// <param name="postSeparators">Tokens that would be tokenized after that separator.</param>
        public SeparatorTokenizer(IEnumerable<char> preSeparators, IEnumerable<char> postSeparators)
        {
            m_PreSeparatorsSorted = GetSortedChars(preSeparators);
            m_PostSeparatorsSorted = GetSortedChars(postSeparators);
        }

        /// <summary>
        /// Tokenizes a given text into as many tokens as needed.
        /// </summary>
        /// <param name="text">Text to to tokenize.</param>
        /// <returns>List of tokens.</returns>
        public IReadOnlyList<string> Tokenize(string text)
        {
            // Null and empty text give an empty list, not a list holding one empty token.
            if (string.IsNullOrEmpty(text))
            {
                return new string[0];
            }

            IEnumerable<int> splitIndices = GetSplitIndices(text);
            List<string> tokens = new List<string>();
            int iStart = 0;

            // Split indices arrive in strictly ascending order starting at 1, so each Substring
            // length is positive. Text of length n with k splits gives k+1 tokens.
            foreach (int i in splitIndices)
            {
                string token = text.Substring(iStart, i - iStart);
                tokens.Add(token);
                iStart = i;
            }

            // The remainder after the last split is always added. Text with no split points comes
            // back as one token.
            tokens.Add(text.Substring(iStart));

            return tokens;
        }

        /// <summary>
        /// Check whether the character preceding the given position has a post separator
        /// or whether the character at the given position has a pre separator.
        /// A derived class could change that behaviour by overriding this method.
        /// </summary>
        /// <param name="i">The index to test.</param>
        /// <param name="text">The text to test.</param>
        /// <returns>True if the given string should be splitted before position i.</returns>
        protected virtual bool IsIndexToSplitBefore(int i, string text)
        {
            // Out-of-range indices return false so that overrides can call the base first without
            // their own bounds check.
            if (i < 1 || i >= text.Length)
            {
                return false;
            }
            char c0 = text[i - 1];
            char c1 = text[i];
            // A post separator stays at the end of the token before the split, and a pre separator
            // starts the next token.
            return IsPostSeparator(c0) || IsPreSeparator(c1);
        }

        private IEnumerable<int> GetSplitIndices(string text)
        {
            for (int i = 1; i < text.Length; i++)
            {
                if (IsIndexToSplitBefore(i, text))
                {
                    yield return i;
                }
            }
        }

        private static char[] GetSortedChars(IEnumerable<char> chars)
        {
            if (chars == null)
            {
                // A null separator list is treated as empty, so the tokenizer splits on no
                // separator.
                return new char[0];
            }

            char[] charsArray = chars.ToArray();
            Array.Sort(charsArray);
            return charsArray;
        }

        private bool IsPreSeparator(char c)
        {
            return Array.BinarySearch(m_PreSeparatorsSorted, c) >= 0;
        }

        private bool IsPostSeparator(char c)
        {
            return Array.BinarySearch(m_PostSeparatorsSorted, c) >= 0;
        }
    }
}
