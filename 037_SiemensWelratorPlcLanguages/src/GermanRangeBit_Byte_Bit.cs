/*
 * Defines a case-insensitive regular expression that accepts exactly one whole bit address: an
 * optional percent sign, an area of E, A, M, L, DIX or DBX, a byte number, a dot, and a bit number
 * with an optional :P suffix. The constructor fills in the pattern, options and group tables. The
 * factory gives the matching engine a runner that tries a match only from the start of the text.
 */
namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Text.RegularExpressions;

    internal partial class GermanRangeBit_Byte_BitRunner25 : RegexRunner
    {
        /// <summary>
        /// The pattern is anchored with ^ and Multiline is not set, so only the start position can
        /// match; any later start moves to the end and reports no candidate, which ends the scan.
        /// </summary>
        protected override bool FindFirstChar()
        {
            if (runtextpos > runtextbeg) {
                runtextpos = runtextend;
                return false;
            }

            return true;
        }

        protected override void InitTrackCount()
        {
            runtrackcount = 36;
        }
    }

    internal class GermanRangeBit_Byte_BitFactory25 : RegexRunnerFactory
    {
        protected override RegexRunner CreateInstance() => new GermanRangeBit_Byte_BitRunner25();
    }

    public class GermanRangeBit_Byte_Bit : Regex
    {
        public GermanRangeBit_Byte_Bit()
        {
            // Digits may be split by single underscores, and the Bit group includes the :P suffix:
            // "e1_0.7:p" gives GermanRangeBit "e", Byte "1_0" and Bit "7:p", while "M1__0.7" fails
            // on the doubled underscore.
            pattern = "^(?<GermanRangeBit>%?([EAML]|DIX|DBX))\\s*(?<Byte>(\\d(_?\\d)*))\\.(?<Bit>(\\d(_?\\d)*)(:P)?)$";
            roptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
            internalMatchTimeout = TimeSpan.FromTicks(-10000L);
            factory = new GermanRangeBit_Byte_BitFactory25();
            capnames = new Hashtable();
            // The unnamed groups take numbers 1 to 6 in pattern order, so the named groups follow
            // as 7, 8 and 9, which capslist and capsize must agree with.
            capnames.Add("1", 1);
            capnames.Add("6", 6);
            capnames.Add("Bit", 9);
            capnames.Add("4", 4);
            capnames.Add("5", 5);
            capnames.Add("GermanRangeBit", 7);
            capnames.Add("Byte", 8);
            capnames.Add("2", 2);
            capnames.Add("3", 3);
            capnames.Add("0", 0);
            capslist = new string[] {
                "0",
                "1",
                "2",
                "3",
                "4",
                "5",
                "6",
                "GermanRangeBit",
                "Byte",
                "Bit"
            };
            capsize = 10;
            InitializeReferences();
        }
        /// <summary>
        /// Runs the parameterless constructor first, then replaces its infinite timeout with the
        /// validated value.
        /// </summary>
        public GermanRangeBit_Byte_Bit(TimeSpan matchTimeout) : this()
        {
            ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
