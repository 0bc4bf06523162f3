/*
 * Subclasses Regex with a fixed, element-matching pattern, its options and its group table set in
 * the constructor, while a RegexRunnerFactory supplies the XmlRunner60 instances that perform the
 * matching. The timeout constructor first runs the default one, then replaces only the timeout.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Class for RegularExpression.
    /// </summary>
    internal class XmlFactory60 : RegexRunnerFactory
    {
        /// <summary>
        /// Abstract method.  Returns a RegexRunner object that implements the regular expression.
        /// </summary>
        protected override RegexRunner CreateInstance()
        {
            // A new runner is returned on each call, so a runner is never shared between matches.
            return new XmlRunner60();
        }
    }

    /// <summary>
    /// class for regular expression parsing.
    /// </summary>
    public class Xml : System.Text.RegularExpressions.Regex
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public Xml()
        {
            // DEPTH works as a balancing counter: each '<' not followed by '/' pushes a DEPTH
            // capture, and each closing or self-closing tag pops one. (?(DEPTH)(?!)) then fails
            // the match while any push is left unpopped, so the final closing tag only matches
            // once nesting is balanced.
            this.pattern = "<(?<NodeName>\\w+)\r\n                                   (\\s+?(?<AttribKey>\\w+)\\s*\\=\\s*\\\"(?<AttribValue>[^\\\"]*)\\\")*>\r\n                                   (?>\r\n                                    ((</(?<EndNodeName>\\w+))|(?<EndNodeName>/))> (?<-DEPTH>)\r\n                                    |\r\n                                    (?<NodeName>(?<=\\<\\s*)\\w+)\\s*\r\n                                    ((?<AttribKey>\\w+)\\s*\\=\\s*\\\"(?<AttribValue>[^\\\"]*)\\\"\\s*)*>?\r\n                                    |\r\n                                    (?<=\\>)(?<Content>[^\\>\\<\\/]+)(?=\\<)\r\n                                    |\r\n                                    (?<Dependent><) (?!/)(?<DEPTH>)\r\n                                   )*\r\n                                   (?(DEPTH)(?!))\r\n                                  </(?<EndNodeName>\\w+)>";
            // IgnorePatternWhitespace makes the line breaks and indentation inside the pattern
            // insignificant, and ExplicitCapture leaves unnamed parentheses uncaptured, so only
            // group 0 and the seven named groups exist.
            this.roptions = System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace | System.Text.RegularExpressions.RegexOptions.CultureInvariant;
            // -10000 ticks is -1 millisecond, which Regex treats as no timeout.
            this.internalMatchTimeout = System.TimeSpan.FromTicks(-10000L);
            this.factory = new XmlFactory60();
            this.capnames = new Hashtable();

            // Each number must equal that name's index in capslist, e.g. Dependent is 6 and
            // capslist[6].
            this.capnames.Add("Dependent", 6);
            this.capnames.Add("AttribValue", 3);
            this.capnames.Add("0", 0);
            this.capnames.Add("DEPTH", 7);
            this.capnames.Add("NodeName", 1);
            this.capnames.Add("Content", 5);
            this.capnames.Add("EndNodeName", 4);
            this.capnames.Add("AttribKey", 2);
            this.capslist = new String[]{
                                            "0",
                                            "NodeName",
                                            "AttribKey",
                                            "AttribValue",
                                            "EndNodeName",
                                            "Content",
                                            "Dependent",
                                            "DEPTH"
                                        }
                            ;
            // Group 0 plus the seven named groups.
            this.capsize = 8;
            InitializeReferences();
        }
        /// <summary>
        /// The constructor to specify a timeout interval for the regular expression engine.
        /// </summary>
        public Xml(TimeSpan matchTimeout)
            : this()
        {
            // Out-of-range values throw here, before the default timeout set by this() is
            // overwritten.
            System.Text.RegularExpressions.Regex.ValidateMatchTimeout(matchTimeout);
            this.internalMatchTimeout = (matchTimeout);
        }
    }
}
