/*
 * Implements a case-insensitive regular expression that accepts a whole time-of-day literal, such
 * as TOD#12:30:15.250, and captures the keyword, hour, minute, second and an optional millisecond
 * part. The Regex subclass sets the pattern text and the group names and numbers, and its factory
 * creates the runner that does the matching. The runner's Go walks the input once from the start:
 * each step moves a shared position forward only when its piece matches, and it records captures
 * only after the end check passes.
 */
namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Text.RegularExpressions;

    internal class Tod_Hour_Minute_Second_MillisecondRunner45 : RegexRunner
    {
        private const string DigitClass = "\0\0\u0001\t";

        protected override void Go()
        {
            var runner = this;
            var start = this.runtextpos;
            var runtextpos = start;
            runner.CheckTimeout();
            this.runtextpos = start;

            // ^
            if (runtextpos > runtextbeg) return;

            // Tod: T(OD|IME_OF_DAY)
            if (!MatchText(ref runtextpos, "t")) return;
            // A failed MatchText leaves the position where it was, so "ime_of_day" is tried at the
            // same place "od" was.
            if (!MatchText(ref runtextpos, "od") && !MatchText(ref runtextpos, "ime_of_day")) return;
            int todEnd = runtextpos;

            if (!MatchText(ref runtextpos, "#")) return;

            // Hour
            int hourStart = runtextpos;
            if (!MatchNumber(ref runtextpos)) return;
            int hourEnd = runtextpos;

            if (!MatchText(ref runtextpos, ":")) return;

            // Minute
            int minuteStart = runtextpos;
            if (!MatchNumber(ref runtextpos)) return;
            int minuteEnd = runtextpos;

            if (!MatchText(ref runtextpos, ":")) return;

            // Second
            int secondStart = runtextpos;
            if (!MatchNumber(ref runtextpos)) return;
            int secondEnd = runtextpos;

            // optional Millisecond
            int millisecondStart = -1;
            int millisecondEnd = -1;
            // A copy of the position is used so that a '.' with no digits after it is not
            // consumed; the end check then rejects the input.
            int pos = runtextpos;
            if (MatchText(ref pos, "."))
            {
                int numberStart = pos;
                if (MatchNumber(ref pos))
                {
                    millisecondStart = numberStart;
                    millisecondEnd = pos;
                    runtextpos = pos;
                }
            }

            // $
            runner.CheckTimeout();
            // This accepts either the true end or a single '\n' as the last character, as $ does
            // without Multiline.
            if (runtextpos < runtextend - 1 || (runtextpos < runtextend && runtext[runtextpos] != '\n')) return;

            // For TOD#12:30:15.250 the groups are Tod 0–3, Hour 4–6, Minute 7–9, Second 10–12 and
            // Millisecond 13–16. The '#' is not part of Tod.
            runner.Capture(1, start, todEnd);
            runner.Capture(2, hourStart, hourEnd);
            runner.Capture(3, minuteStart, minuteEnd);
            runner.Capture(4, secondStart, secondEnd);
            if (millisecondStart >= 0)
            {
                runner.Capture(5, millisecondStart, millisecondEnd);
            }
            runner.Capture(0, start, runtextpos);

            this.runtextpos = runtextpos;
        }

        /// <summary>
        /// lowerText must already be lower case, because only the input character is lowered with
        /// the invariant culture before the comparison.
        /// </summary>
        private bool MatchText(ref int pos, string lowerText)
        {
            CheckTimeout();
            if (lowerText.Length > runtextend - pos) return false;
            for (int i = 0; i < lowerText.Length; i++)
            {
                if (char.ToLower(runtext[pos + i], CultureInfo.InvariantCulture) != lowerText[i]) return false;
            }
            pos += lowerText.Length;
            return true;
        }

        private bool IsDigitAt(int pos)
        {
            return pos < runtextend && RegexRunner.CharInClass(char.ToLower(runtext[pos], CultureInfo.InvariantCulture), DigitClass);
        }

        // \d(_?\d)*
        private bool MatchNumber(ref int pos)
        {
            CheckTimeout();
            if (!IsDigitAt(pos)) return false;
            pos++;
            while (true)
            {
                if (IsDigitAt(pos))
                {
                    pos++;
                }
                else if (pos < runtextend && char.ToLower(runtext[pos], CultureInfo.InvariantCulture) == '_' && IsDigitAt(pos + 1))
                {
                    pos += 2;
                }
                else
                {
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the start position can match, so any later position moves to the end and stops the
        /// scan.
        /// </summary>
        protected override bool FindFirstChar()
        {
            if (runtextpos > runtextbeg)
            {
                runtextpos = runtextend;
                return false;
            }
            return true;
        }

        protected override void InitTrackCount()
        {
            this.runtrackcount = 30;
        }
    }

    internal class Tod_Hour_Minute_Second_MillisecondFactory45 : RegexRunnerFactory
    {
        /// <summary>
        /// Each call returns a new runner, so runners keep no matching state between matches.
        /// </summary>
        protected override RegexRunner CreateInstance()
        {
            return new Tod_Hour_Minute_Second_MillisecondRunner45();
        }
    }

    public class Tod_Hour_Minute_Second_Millisecond : Regex
    {
        // public constructor with a TimeSpan matchTimeout
        public Tod_Hour_Minute_Second_Millisecond(TimeSpan timeout) : this()
        {
            // The timeout is checked before it replaces the default set by the parameterless
            // constructor.
            ValidateMatchTimeout(timeout);
            this.internalMatchTimeout = timeout;
        }

        public Tod_Hour_Minute_Second_Millisecond()
        {
            pattern = "^(?<Tod>T(OD|IME_OF_DAY))\\#(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?$";
            roptions = RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant;
            internalMatchTimeout = TimeSpan.FromTicks(-10000);

            factory = new Tod_Hour_Minute_Second_MillisecondFactory45();
            // These numbers must agree with the group numbers the runner passes to Capture.
            // capsize counts groups 0 to 5, and the unnamed groups are left out because
            // ExplicitCapture is set.
            capnames = new Hashtable();
            capnames.Add("Millisecond", 5);
            capnames.Add("Tod", 1);
            capnames.Add("Second", 4);
            capnames.Add("Hour", 2);
            capnames.Add("Minute", 3);
            capnames.Add("0", 0);

            capslist = new String[] { "0", "Tod", "Hour", "Minute", "Second", "Millisecond" };
            capsize = 6;

            InitializeReferences();
        }
    }
}
