/*
 * Checks that a whole input is an optionally signed decimal number, with single underscores
 * allowed between digits, followed by ".." and then nothing except a possible final newline. The
 * public Regex subclass sets the pattern, options and group tables, and its factory supplies the
 * runner. The runner's Go makes one forward pass with no backtracking and captures groups only
 * after every check has passed.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;

    internal class signedDec_dotdotRunner14 : RegexRunner
    {
        private const string SignClass = "\0\x0004\0+,-.";
        private const string DigitClass = "\0\0\x0001\x0009";

        /// <summary>
        /// Example "-1_23..": the sign is taken, digits start at 1, steps start at 2 and 4,
        /// beginEnd is 5 and rangeEnd is 7. Group 2 gets "_2" then "3", group 1 gets "1_23", group
        /// 3 gets "-1_23" and group 0 gets the whole text.
        /// </summary>
        protected override void Go()
        {
            int textStart = runtextpos;
            CheckTimeout();
            // The pattern is anchored with ^, so an attempt that starts after runtextbeg fails
            // without capturing anything.
            if (textStart > runtextbeg)
                return;

            List<int> beginSteps = new List<int>();
            int beginDigits;
            int beginEnd = MatchSignedDec(textStart, beginSteps, out beginDigits);
            if (beginEnd < 0 || !IsRangeOperator(beginEnd))
                return;

            int rangeEnd = beginEnd + 2;
            if (!IsAtEnd(rangeEnd))
                return;

            CheckTimeout();
            for (int index = 0; index < beginSteps.Count; index++)
            {
                // Each step ends where the next one starts, and the last step ends at beginEnd, so
                // group 2 captures are added in text order.
                int stepEnd = index + 1 < beginSteps.Count ? beginSteps[index + 1] : beginEnd;
                Capture(2, beginSteps[index], stepEnd);
            }
            Capture(1, beginDigits, beginEnd);
            Capture(3, textStart, beginEnd);
            Capture(0, textStart, rangeEnd);
            runtextpos = rangeEnd;
        }

        /// <summary>
        /// Returns the position just after the last digit, or -1 when no digit follows the optional
        /// sign. MatchSignedDec also adds the start of each underscore-digit step to steps.
        /// </summary>
        private int MatchSignedDec(int position, List<int> steps, out int digitsStart)
        {
            // Characters are lowered with the invariant culture to match the IgnoreCase and
            // CultureInvariant options.
            if (position < runtextend && CharInClass(char.ToLower(runtext[position], CultureInfo.InvariantCulture), SignClass))
                position++;
            digitsStart = position;
            if (!IsDigitAt(position))
                return -1;
            position++;
            while (true)
            {
                CheckTimeout();
                int stepStart = position;
                // An underscore is kept only when a digit follows it. Otherwise the position
                // before it is returned, so "1_.." fails the range check.
                if (position < runtextend && char.ToLower(runtext[position], CultureInfo.InvariantCulture) == '_')
                    position++;
                if (!IsDigitAt(position))
                    return stepStart;
                position++;
                steps.Add(stepStart);
            }
        }

        private bool IsDigitAt(int position)
        {
            return position < runtextend
                && CharInClass(char.ToLower(runtext[position], CultureInfo.InvariantCulture), DigitClass);
        }

        private bool IsRangeOperator(int position)
        {
            return runtextend - position >= 2
                && char.ToLower(runtext[position], CultureInfo.InvariantCulture) == '.'
                && char.ToLower(runtext[position + 1], CultureInfo.InvariantCulture) == '.';
        }

        private bool IsAtEnd(int position)
        {
            // True at runtextend, or one position before it when the last character is '\n', as $
            // behaves without Multiline.
            return !(position < runtextend - 1 || position < runtextend && runtext[position] != '\n');
        }

        protected override bool FindFirstChar()
        {
            // Because of ^, no start after runtextbeg can match, so the scan is moved to the end
            // and reported as finished.
            if (runtextpos > runtextbeg)
                {
                    runtextpos = runtextend;
                    return false;
                }
            return true;
        }
        protected override void InitTrackCount()
        {
            runtrackcount = 13;
        }
        }

    internal class signedDec_dotdotFactory14 : RegexRunnerFactory
    {
        protected override RegexRunner CreateInstance()
        {
            return new signedDec_dotdotRunner14();
        }
    }

    /// <summary>
    /// Provides the regular expressions for different Syntax fields in PLC languages.
    /// A regular expression matches the whole string and has named capture groups.
    /// </summary>
    public class signedDec_dotdot : System.Text.RegularExpressions.Regex
    {
        /// <summary>
        /// Construct the regular expression instance.
        /// </summary>
        public signedDec_dotdot()
        {
            this.pattern = "^(?<BeginSignedDec>[+-]?(\\d(_?\\d)*))\\.\\.$";
            this.roptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
            // -10000 ticks equals Regex.InfiniteMatchTimeout, so there is no time limit unless the
            // other constructor sets one.
            this.internalMatchTimeout = global::System.TimeSpan.FromTicks((Int64) (-10000));
            this.factory = new signedDec_dotdotFactory14();
            this.capnames = new System.Collections.Hashtable();
            this.capnames.Add("2", 2);
            this.capnames.Add("1", 1);
            this.capnames.Add("0", 0);
            // These numbers must agree with those Go passes to Capture: 1 for the digits, 2 for
            // each step and 3 for BeginSignedDec.
            this.capnames.Add("BeginSignedDec", 3);
            this.capslist = new System.String[4];
            this.capslist[0] = "0";
            this.capslist[1] = "1";
            this.capslist[2] = "2";
            this.capslist[3] = "BeginSignedDec";
            this.capsize = 4;
            InitializeReferences();
        }

        /// <summary>
        /// Construct the regular expression with a time-out.
        /// </summary>
        /// <param name="TimeSpan">The time-out after which the regex is terminated.</param>
        public signedDec_dotdot(global::System.TimeSpan TimeSpan) : this()
        {
            System.Text.RegularExpressions.Regex.ValidateMatchTimeout(TimeSpan);
            this.internalMatchTimeout = TimeSpan;
        }
    }
}
#pragma warning restore 1591
