using System;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages.XmlUtilities
{
    /// <summary>
    /// Utilities to handle the XML valid characters according to the version of the XML format being used
    /// </summary>
    public abstract class XmlCharacters
    {
        /// <summary>
        /// Each instance is created on first use through Utilities.LazyValue and then reused for
        /// every later call.
        /// </summary>
        private static XmlCharacters s_InstanceV1_0;
        private static XmlCharacters s_InstanceV1_1;

        /// <summary>
        /// Gets an instance with the support for XML 1.0
        /// </summary>
        public static XmlCharacters V1_0
        {
            get
            {
                return Utilities.LazyValue.Get(ref s_InstanceV1_0, () => new XmlCharactersV1_0());
            }
        }

        /// <summary>
        /// Gets an instance with the support for XML 1.1
        /// </summary>
        public static XmlCharacters V1_1
        {
            get
            {
                return Utilities.LazyValue.Get(ref s_InstanceV1_1, () => new XmlCharactersV1_1());
            }
        }

        /// <summary>
        /// Matches one invalid UTF-16 code unit per hit; EncodeInvalid relies on each match being
        /// exactly one char long.
        /// </summary>
        protected abstract Regex InvalidCharacters { get; }

        /// <summary>
        /// Removes the invalid characters.
        /// </summary>
        /// <param name="text">The text being processed</param>
        /// <returns>The input text without any invalid character</returns>
        public string RemoveInvalid(string text)
        {
            // Invalid characters are dropped with no marker, so the result can be shorter than the
            // input and the change cannot be undone.
            return InvalidCharacters.Replace(text, string.Empty);
        }

        /// <summary>
        /// Encodes a string to remove any character that's invalid according to the XML version used by this <see cref="XmlCharacters"/> and replaces it with its hexadecimal code.
        /// </summary>
        /// <param name="input">The text being processed</param>
        /// <returns>The input text with all the invalid characters replaced with its hex representation</returns>
        public string EncodeInvalid(string input)
        {
            // Only the first char of each match is encoded, which is enough because every
            // alternative in the pattern matches a single code unit.
            return InvalidCharacters.Replace(input, match => EncodeChar(match.Value[0]));
        }

        /// <summary>
        /// Code units above 255 get four hex digits and the rest two, so 0x1 becomes "&amp;#x01;"
        /// and an unpaired 0xD800 becomes "&amp;#xD800;".
        /// </summary>
        private static string EncodeChar(char c)
        {
            if (c > 255)
            {
                return string.Format("&#x{0:X4};", (int)c);
            }
            return string.Format("&#x{0:X2};", (int)c);
        }

        /// <summary>
        /// The negated class allows the whole range from 0x20 to 0xFFFD, surrogates included, and
        /// the two lookaround branches then reject any surrogate that is not part of a pair.
        /// </summary>
        private class XmlCharactersV1_0 : XmlCharacters
        {
            //  Based on https://www.w3.org/TR/xml/#charsets table
            //
            //      Char         ::=      #x9 | #xA | #xD | [#x20-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF]
            //
            //  Surrogates are only valid when they form a complete pair.
            private const string c_InvalidCharacters = @"[^\u0009\u000a\u000d\u0020-\ufffd]|([\ud800-\udbff](?![\udc00-\udfff]))|((?<![\ud800-\udbff])[\udc00-\udfff])";
            /// <summary>
            /// Each instance compiles its own regex on first use.
            /// </summary>
            private Regex m_StripInvalidRegex;

            protected override Regex InvalidCharacters
            {
                get
                {
                    return Utilities.LazyValue.Get(ref m_StripInvalidRegex, () => new Regex(c_InvalidCharacters));
                }
            }
        }

        /// <summary>
        /// Same layout as the 1.0 class; only the first alternative changes so that control
        /// characters from 0x1 upward are allowed, while 0x0 is still invalid.
        /// </summary>
        private class XmlCharactersV1_1 : XmlCharacters
        {
            // XML 1.1 supports more codepoints, including
            //
            //  #x1 through #x1F
            //  #x85
            //  #x2028
            //
            // Based on https://www.w3.org/TR/xml11/#charsets
            // Char ::= [#x1-#xD7FF] | [#xE000-#xFFFD] | [#x10000-#x10FFFF]
            //
            // Surrogates are only valid when they form a complete pair.
            private const string c_InvalidCharacters = @"[^\u0001-\ufffd]|([\ud800-\udbff](?![\udc00-\udfff]))|((?<![\ud800-\udbff])[\udc00-\udfff])";
            private Regex m_StripInvalidRegex;

            protected override Regex InvalidCharacters
            {
                get
                {
                    return Utilities.LazyValue.Get(ref m_StripInvalidRegex, () => new Regex(c_InvalidCharacters));
                }
            }
        }
    }
}
