/*
 * Defines a case-insensitive regex that finds "SourceVersion:", skips any whitespace after it and
 * captures the following run of digits as the csnumber group. ChangeSet fills in the Regex base
 * fields: pattern, group tables, options and timeout. It then gives the base a ChangeSetFactory17,
 * whose CreateInstance supplies the ChangeSetRunner17 objects that do the actual matching. In each
 * runner, FindFirstChar first jumps ahead to a candidate start, and Go then matches from that
 * position. Go uses a downward-growing backtrack stack of operand/opcode records and a stack of
 * group start positions, and reports groups through Capture.
 */
using System;
using System.Text.RegularExpressions;
namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Group number 0 is the whole match and 1 is csnumber, so the digits can be read by the name
    /// or by number 1.
    /// </summary>
    public class ChangeSet : System.Text.RegularExpressions.Regex
    {
        public ChangeSet()
        {

            // capslist lists names in group-number order, capnames maps each name back to its
            // number, and capsize is the group count; all three must agree with the runner, which
            // calls Capture with groups 1 and 0.
            this.capslist = new String[] {
                                     "0",
                                     "csnumber"
                                 };
            this.capnames = new System.Collections.Hashtable();
            this.capnames.Add("0", 0);
            this.capnames.Add("csnumber", 1);
            this.capsize = 2;
            pattern = "SourceVersion:\\s*(?<csnumber>\\d+)";
            roptions = ((System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant));
            // TimeSpan(-10000) is -10000 ticks, which is -1 millisecond, the value of
            // Regex.InfiniteMatchTimeout, so matches made through this constructor never time out.
            internalMatchTimeout = ((System.TimeSpan)(new System.TimeSpan(-10000)));
            // The base Regex gets its runners from this factory, so the runner's own matching
            // code, not the pattern string, decides what matches; the two must be changed
            // together.
            factory = new ChangeSetFactory17();
            InitializeReferences();
        }
        public ChangeSet(System.TimeSpan matchTimeout) : this()
        {
            // Runs after this() has set the infinite default; an out-of-range timeout throws here,
            // so the default is replaced only by a valid value.
            System.Text.RegularExpressions.Regex.ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
    internal class ChangeSetFactory17 : RegexRunnerFactory
    {
        protected override System.Text.RegularExpressions.RegexRunner CreateInstance()
        {
            return new ChangeSetRunner17();
        }
    }
    internal class ChangeSetRunner17 : RegexRunner
    {
        /// <summary>
        /// Class strings passed to CharInClass: SpaceClass tests the characters after the colon,
        /// DigitClass the csnumber characters.
        /// </summary>
        private const string SpaceClass = "\0\0\u0001d";
        private const string DigitClass = "\0\0\u0001\t";
        /// <summary>
        /// Lowercase because every text character is lowered with the invariant culture before
        /// comparing; FindFirstChar walks it backward from the colon.
        /// </summary>
        private const string Prefix = "sourceversion";

        /// <summary>
        /// States for the loop in Go; StateBacktrack is handled by the switch's default case, which
        /// pops the backtrack stack.
        /// </summary>
        private const int StateBacktrack = 0;
        private const int StateDigits = 1;
        private const int StateCapture = 2;
        private const int StateDone = 3;

        /// <summary>
        /// Starts at base.runtextpos, where FindFirstChar left a candidate. Each runtrack record is
        /// pushed as operands, then an opcode: 0 is the bottom marker, 1 drops a group start, 2
        /// gives back one whitespace character, 3 gives back one digit, and 4 undoes a capture.
        /// </summary>
        protected override void Go()
        {
            // Shared by all character loops so that CheckTimeout runs once per 2000 characters
            // instead of on every character.
            int NumberOfExecutedIterations = 0;
            ChangeSetRunner17 local_this = this;
            int runtextpos;
            string runtext = base.runtext;
            int[] runtrack;
            int runtrackpos;
            int[] runstack;
            int runstackpos;
            int i0, i1, i3;
            int text_end;
            int state;
            text_end = runtextend;
            runtextpos = base.runtextpos;
            runtrack = base.runtrack;
            runtrackpos = base.runtrackpos;
            runstack = base.runstack;
            runstackpos = base.runstackpos;
            local_this.CheckTimeout();
            // Bottom record: the start position under opcode 0. Popping it means every option
            // failed, and Go returns without a group-0 capture.
            runtrack[--runtrackpos] = runtextpos;
            runtrack[--runtrackpos] = 0;
            local_this.CheckTimeout();
            // Group 0 start, saved on runstack; opcode 1 lets backtracking discard it.
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            local_this.CheckTimeout();
            // Fourteen characters ("sourceversion" plus the colon) must remain before any
            // indexing, so the reads never pass text_end.
            if (14 > text_end - runtextpos
                || char.ToLower(runtext[runtextpos], System.Globalization.CultureInfo.InvariantCulture) != 's'
                || char.ToLower(runtext[runtextpos + 1], System.Globalization.CultureInfo.InvariantCulture) != 'o'
                || char.ToLower(runtext[runtextpos + 2], System.Globalization.CultureInfo.InvariantCulture) != 'u'
                || char.ToLower(runtext[runtextpos + 3], System.Globalization.CultureInfo.InvariantCulture) != 'r'
                || char.ToLower(runtext[runtextpos + 4], System.Globalization.CultureInfo.InvariantCulture) != 'c'
                || char.ToLower(runtext[runtextpos + 5], System.Globalization.CultureInfo.InvariantCulture) != 'e'
                || char.ToLower(runtext[runtextpos + 6], System.Globalization.CultureInfo.InvariantCulture) != 'v'
                || char.ToLower(runtext[runtextpos + 7], System.Globalization.CultureInfo.InvariantCulture) != 'e'
                || char.ToLower(runtext[runtextpos + 8], System.Globalization.CultureInfo.InvariantCulture) != 'r'
                || char.ToLower(runtext[runtextpos + 9], System.Globalization.CultureInfo.InvariantCulture) != 's'
                || char.ToLower(runtext[runtextpos + 10], System.Globalization.CultureInfo.InvariantCulture) != 'i'
                || char.ToLower(runtext[runtextpos + 11], System.Globalization.CultureInfo.InvariantCulture) != 'o'
                || char.ToLower(runtext[runtextpos + 12], System.Globalization.CultureInfo.InvariantCulture) != 'n'
                || char.ToLower(runtext[runtextpos + 13], System.Globalization.CultureInfo.InvariantCulture) != ':')
            {
                state = StateBacktrack;
            }
            else
            {
                runtextpos += 14;
                local_this.CheckTimeout();
                // Greedy count. For example, with "  7ab" left, i0 is 5 and i1 starts at 6 and
                // falls to 3 when '7' fails, so 2 characters match and runtextpos rests on '7'. If
                // all remaining characters match, i1 reaches 0.
                i0 = i1 = text_end - runtextpos;
                i1++;
                while (--i1 > 0)
                {
                    char ch = char.ToLower(runtext[runtextpos++], System.Globalization.CultureInfo.InvariantCulture);
                    NumberOfExecutedIterations++;
                    if (NumberOfExecutedIterations % 2000 == 0)
                        local_this.CheckTimeout();
                    if (!CharInClass(ch, SpaceClass))
                    {
                        runtextpos--;
                        break;
                    }
                }
                if (i0 > i1)
                {
                    // Pushed only if at least one character was taken. The operands are how many
                    // more can still be given back (1 in the example) and the position after
                    // giving one back.
                    runtrack[--runtrackpos] = i0 - i1 - 1;
                    runtrack[--runtrackpos] = runtextpos - 1;
                    runtrack[--runtrackpos] = 2;
                }
                state = StateDigits;
            }
            while (true)
            {
                switch (state)
                {
                    case StateDigits:
                        local_this.CheckTimeout();
                        // csnumber start; it is pushed again on every entry, including after a
                        // whitespace give-back, and opcode 1 undoes it.
                        runstack[--runstackpos] = runtextpos;
                        runtrack[--runtrackpos] = 1;
                        local_this.CheckTimeout();
                        // At least one digit is required, so an empty remainder or a non-digit
                        // sends control to backtracking.
                        if (1 > text_end - runtextpos)
                        {
                            state = StateBacktrack;
                            break;
                        }
                        runtextpos += 1;
                        char first = char.ToLower(runtext[runtextpos - 1], System.Globalization.CultureInfo.InvariantCulture);
                        NumberOfExecutedIterations++;
                        if (NumberOfExecutedIterations % 2000 == 0)
                            local_this.CheckTimeout();
                        if (!CharInClass(first, DigitClass))
                        {
                            state = StateBacktrack;
                            break;
                        }
                        local_this.CheckTimeout();
                        // Same counting as the whitespace loop; opcode 3 records let the digit run
                        // shrink one character at a time but never below the first digit.
                        i0 = i1 = text_end - runtextpos;
                        i1++;
                        while (--i1 > 0)
                        {
                            char ch = char.ToLower(runtext[runtextpos++], System.Globalization.CultureInfo.InvariantCulture);
                            NumberOfExecutedIterations++;
                            if (NumberOfExecutedIterations % 2000 == 0)
                                local_this.CheckTimeout();
                            if (!CharInClass(ch, DigitClass))
                            {
                                runtextpos--;
                                break;
                            }
                        }
                        if (i0 > i1)
                        {
                            runtrack[--runtrackpos] = i0 - i1 - 1;
                            runtrack[--runtrackpos] = runtextpos - 1;
                            runtrack[--runtrackpos] = 3;
                        }
                        state = StateCapture;
                        break;
                    case StateCapture:
                        local_this.CheckTimeout();
                        // runstack is last-in first-out, so csnumber's start comes off before
                        // group 0's; both captures end at the current position.
                        i1 = runstack[runstackpos++];
                        local_this.Capture(1, i1, runtextpos);
                        // Opcode 4 keeps the start so that backtracking can push it back and
                        // Uncapture the group.
                        runtrack[--runtrackpos] = i1;
                        runtrack[--runtrackpos] = 4;
                        local_this.CheckTimeout();
                        i1 = runstack[runstackpos++];
                        local_this.Capture(0, i1, runtextpos);
                        runtrack[--runtrackpos] = i1;
                        runtrack[--runtrackpos] = 4;
                        state = StateDone;
                        break;
                    case StateDone:
                        local_this.CheckTimeout();
                        // On success only runtextpos is written back; it marks the end of the
                        // match for the base class.
                        base.runtextpos = runtextpos;
                        return;
                    default:
                        // EnsureStorage may replace runtrack and runstack with larger arrays, so
                        // the positions are stored before the call and all four locals are
                        // reloaded after it.
                        base.runtrackpos = runtrackpos;
                        base.runstackpos = runstackpos;
                        local_this.EnsureStorage();
                        runtrackpos = base.runtrackpos;
                        runstackpos = base.runstackpos;
                        runtrack = base.runtrack;
                        runstack = base.runstack;
                        // Opcodes 1 and 4 leave state at StateBacktrack, so the loop keeps
                        // unwinding until it reaches a record that resumes matching.
                        switch (runtrack[runtrackpos++])
                        {
                            case 1:
                                local_this.CheckTimeout();
                                runstackpos++;
                                break;
                            case 2:
                                local_this.CheckTimeout();
                                // Resumes one whitespace character shorter. If more can be given
                                // back, the record is pushed again with its count and position
                                // each lowered by one, and the digits are retried.
                                runtextpos = runtrack[runtrackpos++];
                                i3 = runtrack[runtrackpos++];
                                if (i3 > 0)
                                {
                                    runtrack[--runtrackpos] = i3 - 1;
                                    runtrack[--runtrackpos] = runtextpos - 1;
                                    runtrack[--runtrackpos] = 2;
                                }
                                state = StateDigits;
                                break;
                            case 3:
                                local_this.CheckTimeout();
                                runtextpos = runtrack[runtrackpos++];
                                i3 = runtrack[runtrackpos++];
                                if (i3 > 0)
                                {
                                    runtrack[--runtrackpos] = i3 - 1;
                                    runtrack[--runtrackpos] = runtextpos - 1;
                                    runtrack[--runtrackpos] = 3;
                                }
                                state = StateCapture;
                                break;
                            case 4:
                                local_this.CheckTimeout();
                                // Returns the group start to runstack for an earlier capture step
                                // that may run again, then Uncapture removes the latest capture.
                                runstack[--runstackpos] = runtrack[runtrackpos++];
                                local_this.Uncapture();
                                break;
                            default:
                                local_this.CheckTimeout();
                                // Reached only by opcode 0; it restores the start position and
                                // returns through StateDone with no capture recorded.
                                runtextpos = runtrack[runtrackpos++];
                                state = StateDone;
                                break;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Probes the spot where the colon would be if a match began at runtextpos, which is 13
        /// characters on. It skips ahead by ShiftFor until it sees a colon, then checks the prefix
        /// backward.
        /// </summary>
        protected override bool FindFirstChar()
        {
            string runtext = base.runtext;
            int text_end = runtextend;
            int runtextpos = base.runtextpos + 13;
            while (runtextpos < text_end)
            {
                char ch = char.ToLower(runtext[runtextpos], System.Globalization.CultureInfo.InvariantCulture);
                if (ch != ':')
                {
                    runtextpos += ShiftFor(ch);
                    continue;
                }
                int i0 = runtextpos;
                int k = Prefix.Length - 1;
                // Compares the 13 characters before the colon with Prefix from its last letter; on
                // a full match i0 ends 13 before the colon, which is the start Go expects.
                while (k >= 0 && char.ToLower(runtext[--i0], System.Globalization.CultureInfo.InvariantCulture) == Prefix[k])
                    k--;
                if (k < 0)
                {
                    base.runtextpos = i0;
                    return true;
                }
                // A colon with a wrong prefix moves the probe by one only, so no later start is
                // skipped.
                runtextpos += 1;
            }
            // With no candidate, the position goes to the text end and false tells the scan loop
            // to stop.
            base.runtextpos = text_end;
            return false;
        }
        /// <summary>
        /// Returns the distance from the last place ch appears in "sourceversion:" to the colon,
        /// with 14 for letters not in it. For example, 's' last appears at index 9, so 13 - 9 = 4,
        /// and 'r' at index 8 gives 5. The shift lines that letter up with the probed character.
        /// </summary>
        private static int ShiftFor(char ch)
        {
            switch (ch)
            {
                case 'n': return 1;
                case 'o': return 2;
                case 'i': return 3;
                case 's': return 4;
                case 'r': return 5;
                case 'e': return 6;
                case 'v': return 7;
                case 'c': return 9;
                case 'u': return 11;
                default: return 14;
            }
        }
        protected override void InitTrackCount()
        {
            // Sizing hint the base class reads when it allocates the tracking stacks;
            // EnsureStorage in Go grows them if they run short.
            runtrackcount = 7;
        }
    }
}
