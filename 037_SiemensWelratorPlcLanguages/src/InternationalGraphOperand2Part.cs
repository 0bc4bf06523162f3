/*
 * Defines a fixed regular expression for operand text. It matches a word-sized address range such
 * as %IW with a byte number and an optional :P suffix, a symbol name, a C# counter reference, or
 * an S5TIME/TIME duration split into day, hour, minute, second and millisecond parts. The Regex
 * subclass fills the base fields directly (pattern, options, timeout and group name tables) and
 * gives the base a factory that creates the runner used for matching. InitializeReferences is
 * called last, once the group tables are in place.
 */
namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Collections;
    using System.Text.RegularExpressions;

    internal partial class InternationalGraphOperand2PartRunner66 : RegexRunner
    {
        /// <summary>
        /// Returning true skips any scan for a likely first character, so every start position is
        /// left to the matching step.
        /// </summary>
        protected override bool FindFirstChar()
        {
            return true;
        }

        protected override void InitTrackCount()
        {
            // Initial size of the backtracking track storage; 0x10f is 271 entries.
            this.runtrackcount = 0x10f;
        }
    }

    internal class InternationalGraphOperand2PartFactory66 : RegexRunnerFactory
    {
        /// <summary>
        /// Each call builds a new runner, so matching state held in one runner is not shared with
        /// another.
        /// </summary>
        protected override RegexRunner CreateInstance()
        {
            return new InternationalGraphOperand2PartRunner66();
        }
    }

    public class InternationalGraphOperand2Part : Regex
    {
        public InternationalGraphOperand2Part()
        {
            // Because | binds looser than the anchors, ^ ties only the first alternative and $
            // only the last. The line breaks and tabs inside the duration part are ignored under
            // IgnorePatternWhitespace. InternationalRangeWord and Byte each appear twice and share
            // one group number.
            this.pattern = "^(?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|(C\\#(\\d(_?\\d)*))$|^(?<InternationalRangeWord>%?([IQML]|PI|PQ|DB|DI)W)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)|([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|(?<S5Time>(?:S5)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS)))(?<Sign>[\\+\\-])?\r\n\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n\t\t\t\t\t\t\t\t(?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac>\\d(?:_?\\d)*))?S_?)?\r\n\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS)?$";
            this.roptions = RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace;
            // -10000 ticks is minus one millisecond, the value Regex uses for an infinite timeout,
            // so by default no timeout applies.
            this.internalMatchTimeout = TimeSpan.FromTicks(-10000L);
            this.factory = new InternationalGraphOperand2PartFactory66();
            // Maps each group name to its number: unnamed groups are 0 to 24 and named ones are 25
            // to 38, so Days is 0x1d, which is 29.
            this.capnames = new Hashtable();
            this.capnames.Add("Days", 0x1d);
            this.capnames.Add("15", 0x0f);
            this.capnames.Add("S5Time", 0x1b);
            this.capnames.Add("18", 0x12);
            this.capnames.Add("8", 8);
            this.capnames.Add("9", 9);
            this.capnames.Add("MSFrac", 0x26);
            this.capnames.Add("2", 2);
            this.capnames.Add("MFrac", 0x22);
            this.capnames.Add("0", 0);
            this.capnames.Add("1", 1);
            this.capnames.Add("6", 6);
            this.capnames.Add("7", 7);
            this.capnames.Add("4", 4);
            this.capnames.Add("5", 5);
            this.capnames.Add("Seconds", 0x23);
            this.capnames.Add("14", 14);
            this.capnames.Add("23", 0x17);
            this.capnames.Add("24", 0x18);
            this.capnames.Add("Minutes", 0x21);
            this.capnames.Add("Milleseconds", 0x25);
            this.capnames.Add("InternationalRangeWord", 0x19);
            this.capnames.Add("20", 20);
            this.capnames.Add("21", 0x15);
            this.capnames.Add("10", 10);
            this.capnames.Add("DFrac", 30);
            this.capnames.Add("Byte", 0x1a);
            this.capnames.Add("3", 3);
            this.capnames.Add("17", 0x11);
            this.capnames.Add("SFrac", 0x24);
            this.capnames.Add("11", 11);
            this.capnames.Add("Sign", 0x1c);
            this.capnames.Add("16", 0x10);
            this.capnames.Add("22", 0x16);
            this.capnames.Add("HFrac", 0x20);
            this.capnames.Add("12", 12);
            this.capnames.Add("Hours", 0x1f);
            this.capnames.Add("13", 13);
            this.capnames.Add("19", 0x13);
            // Indexed by group number, so entry 29 is Days; the order must agree with capnames.
            this.capslist = new string[] { "0", 
                "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15", 
                "16", "17", "18", "19", "20", "21", "22", "23", "24", "InternationalRangeWord", "Byte", "S5Time", "Sign", "Days", "DFrac", "Hours", 
                "HFrac", "Minutes", "MFrac", "Seconds", "SFrac", "Milleseconds", "MSFrac"
             };
            // 0x27 is 39, one more than the highest group number, 38.
            this.capsize = 0x27;
            this.InitializeReferences();
        }

        public InternationalGraphOperand2Part(TimeSpan matchTimeout) : this()
        {
            // Throws for a zero, a too large, or a negative timeout other than infinite, before it
            // replaces the default set by this().
            Regex.ValidateMatchTimeout(matchTimeout);
            this.internalMatchTimeout = matchTimeout;
        }
    }
}
