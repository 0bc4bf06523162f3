namespace Siemens.Welrator.PlcLanguages.XmlUtilities
{
    /// <summary>
    /// A wrapper around <see cref="System.Xml.XmlConvert"/> that fixes names which do not survive an encode/decode round trip
    /// </summary>
    public abstract class XmlConvert
    {
        /// <summary>
        /// The shared instance
        /// </summary>
        public static XmlConvert Instance { get; }

        /// <summary>
        /// Encodes name.
        /// </summary>
        public abstract string EncodeName(string valueToEncode);

        /// <summary>
        /// Decodes name.
        /// </summary>
        public abstract string DecodeName(string valueToDecode);

        static XmlConvert()
        {
            // Created once by the static constructor, so every caller shares the same stateless
            // instance.
            Instance = new XmlConvertWithFix();
        }

        private class XmlConvertWithFix : XmlConvert
        {
            public override string EncodeName(string valueToEncode)
            {
                bool dummy;
                return EncodeName(valueToEncode, out dummy);
            }

            private static string EncodeName(string valueToEncode, out bool fixApplied)
            {
                fixApplied = false;

                var encodedName = System.Xml.XmlConvert.EncodeName(valueToEncode);

                // Ordinal comparison, so the fast path is taken only when decoding gives back
                // exactly the original string.
                if (string.CompareOrdinal(valueToEncode, System.Xml.XmlConvert.DecodeName(encodedName)) == 0)
                {
                    // This is what we expect to happen in most cases 
                    return encodedName;
                }

                // The round trip failed, so encode each part between underscores
                // and escape the underscores themselves
                var words = valueToEncode.Split('_');
                // Split keeps empty parts, so "a__b" gives three words and leading, trailing or
                // doubled underscores all survive the loop.
                var len = words.Length;

                var builder = new System.Text.StringBuilder();
                // Only the private overload reports this flag; the public EncodeName discards it.
                fixApplied = true;

                for (var i = 0; i < len; i++)
                {
                    // Empty words add nothing, but the separator below is still written, so "_a"
                    // encodes to "_x005F_a".
                    if (!string.IsNullOrEmpty(words[i]))
                    {
                        builder.Append(System.Xml.XmlConvert.EncodeName(words[i]));
                    }

                    if (i + 1 < len)
                    {
                        // Written between words only, so N words give exactly N-1 escaped
                        // underscores and the underscore count of the input is kept.
                        builder.Append("_x005F_");
                    }
                }

                return builder.ToString();
            }

            public override string DecodeName(string valueToDecode)
            {
                return System.Xml.XmlConvert.DecodeName(valueToDecode);
            }
        }
    }
}
