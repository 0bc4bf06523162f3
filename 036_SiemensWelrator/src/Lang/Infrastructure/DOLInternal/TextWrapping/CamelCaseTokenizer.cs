using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.TextWrapping
{
    /// <summary>
    /// A tokenizer to tokenize by uppercase letters and separators.
    /// </summary>
    public class CamelCaseTokenizer : SeparatorTokenizer
    {
        /// <summary>
        /// Creates a camel case tokenizer without any separator.
        /// </summary>
        /// <returns>A tokenizer to tokenize at uppercase letters.</returns>
        /// <remarks>We use it for type names.</remarks>
        public static ITokenizer CreateWithoutSeparators()
        {
            // Both separator lists are null, so the base tokenizer never splits and only the
            // uppercase rules below apply.
            return new CamelCaseTokenizer(null, null);
        }

        /// <summary>
        /// Creates a camelcase tokenizer using given separators.
        /// </summary>
        /// <param name="preSeparators">Tokens to tokenize before that separator.</param>
        /// <param name="postSeparators">Tokens to tokenize after that separator.</param>
        /// <returns>A tokenizer to tokenize at uppercase letters and certain other separators.</returns>
        public static ITokenizer CreateWithSeparators(IEnumerable<char> preSeparators, IEnumerable<char> postSeparators)
        {
            return new CamelCaseTokenizer(preSeparators, postSeparators);
        }

        /// <summary>
        /// Creates a camelcase tokenizer using some default text separators.
        /// </summary>
        /// <returns>A tokenizer to tokenize at uppercase letters and certain other commonly used separators.</returns>
        public static ITokenizer CreateWithDefaultSeparators()
        {
            // The empty pre list means no split before any character. Each listed character ends a
            // token, so "A.b" gives "A." and "b".
            return new CamelCaseTokenizer("", "(){}|=\\/+-_. ");
        }

        /// <summary>
        /// Don't use this constructor. Use the Create method instead.
        /// This constructor is only defined for getting a more meaningful name in case of exceptions
        /// which appear as a natural language text in UI.
        /// </summary>
        /// <param name="preSeparators"></param>
        /// <param name="postSeparators"></param>
        protected CamelCaseTokenizer(IEnumerable<char> preSeparators, IEnumerable<char> postSeparators)
            : base(preSeparators, postSeparators)
        {
        }

        /// <summary>
        /// Check whether the given string can or should be splitted before the character at position i.
        /// </summary>
        /// <param name="text">Text for testing.</param>
        /// <param name="i">Index to test.</param>
        /// <returns>True if the the characters before and at position i are a place to split in that text string.</returns>
        protected override bool IsIndexToSplitBefore(int i, string text)
        {
            // Separator splits take priority. The camel-case rules only add further split points
            // and never remove one.
            if (base.IsIndexToSplitBefore(i, text))
            {
                return true;
            }
            // Index 0 and the end of the text are never split points, so an empty leading or
            // trailing token cannot be produced.
            if (i < 1 || i >= text.Length)
            {
                return false;
            }
            char c0 = text[i - 1];
            if (!IsUpper(text[i]))
            {
                // only split on upper characters
                return false;
            }
            // A lower-to-upper change starts a new word: "fooBar" splits into "foo" and "Bar".
            if (IsLower(c0))
            {
                // abcD|e
                return true;
            }
            // Inside a run of capitals, split before the last capital when a lowercase letter
            // follows, so an acronym stays whole: "ABCDef" gives "ABC" and "Def". A final capital
            // ("ABC") is never split off.
            if (i < text.Length - 1 && IsLower(text[i + 1]))
            {
                // ABc|De
                return true;
            }
            return false;
        }

        private static bool IsUpper(char c)
        {
            return char.IsUpper(c);
        }

        private static bool IsLower(char c)
        {
            return char.IsLower(c);
        }
    }
}
