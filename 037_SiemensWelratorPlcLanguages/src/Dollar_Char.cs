/*
 * Matches a '$' followed by either one character outside the hex-digit set or one to two hex
 * digits, ignoring case, and captures the text after the '$' as the Char group. The Dollar_Char
 * constructor fills in the pattern, options, group tables and a factory that creates
 * Dollar_CharRunner40. That runner's FindFirstChar moves to the next '$', and its Go tries the
 * pattern there. Go works on two arrays of the base runner: runstack holds pending group start
 * positions, and runtrack holds codes with saved values. When a test fails, the loop after label1
 * pops these codes to undo steps.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Each backtrack entry is pushed as its saved values first and its code last, so the switch
    /// after label1 reads the code first and then the values in reverse order.
    /// </summary>
    internal class Dollar_CharRunner40 : RegexRunner {
        /// <summary>
        /// Tries one match at runtextpos. On success it records group 1 and group 0 and stores the
        /// end position. Any failed test jumps to label1, where popped codes undo steps until an
        /// untried branch resumes or code 0 ends the attempt.
        /// </summary>
        protected override void Go() {
            // Counts the characters read in the loops so that CheckTimeout runs there only once
            // every 2000 characters.
            int charcount = 0;
            Dollar_CharRunner40 runner = this;
            int runtextpos;
            string runtext;
            int runtrackpos;
            int[] runtrack;
            int runstackpos;
            int[] runstack;
            int runstring_begin, runstring_end, stack_pos, track_pos, tmp;

            runstring_begin = runtextbeg; runstring_end = runtextend;
            // The locals are working copies; they must be written back before EnsureStorage and
            // reloaded after it, because that call can replace the arrays.
            runtextpos = this.runtextpos; runtext = this.runtext; runtrackpos = this.runtrackpos; runtrack = this.runtrack; runstackpos = this.runstackpos; runstack = this.runstack;
            runner.CheckTimeout();
            // Code 0 with the start position sits at the bottom of runtrack; reaching it means
            // every branch has failed.
            runtrack[--runtrackpos] = runtextpos;
            runtrack[--runtrackpos] = 0;
            runner.CheckTimeout();
            // Start of group 0; code 1 lets backtracking drop this runstack entry again.
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            // The literal '$': lowercasing leaves it unchanged, so only an exact '$' passes.
            if ((runtextpos >= runstring_end) || (char.ToLower(runtext[runtextpos++], CultureInfo.InvariantCulture) != '$')) {
                goto label1;
            }
            runner.CheckTimeout();
            // Start of the Char group, right after the '$'.
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            // Code 2 saves the position after the '$' so that a failure can retry with the
            // hex-digit alternative at label3.
            runtrack[--runtrackpos] = runtextpos;
            runtrack[--runtrackpos] = 2;
            runner.CheckTimeout();
            // First alternative: exactly one character is tested against a class, and success goes
            // straight to the captures at label2.
            if ((runtextpos >= runstring_end || !RegexRunner.CharInClass(char.ToLower(runtext[runtextpos++], CultureInfo.InvariantCulture), "\x0001\x0006\00:AGag"))) {
                goto label1;
            }
            runner.CheckTimeout();
            goto label2;
            // Second alternative: one character is required, then at most one more is taken
            // greedily.
            label3:
            runner.CheckTimeout();
            // At least one character must remain, or this alternative fails too.
            if (1 > runstring_end - runtextpos) {
                goto label1;
            }
            runtextpos++;
            stack_pos = 1;
            while (true) {
                // Reads the character just stepped over; because stack_pos starts at 1, the loop
                // checks exactly one character.
                char ch = char.ToLower(runtext[runtextpos - stack_pos--], CultureInfo.InvariantCulture);
                charcount++;
                if (charcount % 2000 == 0) {
                    runner.CheckTimeout();
                }
                if (!RegexRunner.CharInClass(ch, "\0\x0006\00:AGag")) {
                    goto label1;
                }
                if (stack_pos <= 0) {
                    break;
                }
            }
            runner.CheckTimeout();
            // limit is the number of extra digits that may be taken: the smaller of the remaining
            // length and 1. For "$4" at the end of the text, limit is 0 and the loop below stops
            // at once.
            int limit = runstring_end - runtextpos;
            if ((runstring_end - runtextpos) >= 1) {
                limit = 1;
            }
            track_pos = limit;
            // stack_pos counts down from limit + 1, so after the loop track_pos - stack_pos is the
            // number of extra digits taken.
            stack_pos = limit + 1;
            char next;
            while (true) {
                if (--stack_pos <= 0) {
                    goto label4;
                }
                next = char.ToLower(runtext[runtextpos++], CultureInfo.InvariantCulture);
                charcount++;
                if (charcount % 2000 == 0) {
                    runner.CheckTimeout();
                }
                if (!RegexRunner.CharInClass(next, "\0\x0006\00:AGag")) {
                    break;
                }
            }
            // Steps back over the character that failed the class, so that it is not consumed.
            runtextpos--;
            label4:
            if (track_pos > stack_pos) {
                runtrack[--runtrackpos] = ((track_pos - stack_pos) - 1);
                runtrack[--runtrackpos] = (runtextpos - 1);
                runtrack[--runtrackpos] = 3;
            }
            label2:
            runner.CheckTimeout();
            // Pops the Char start and records group 1 up to the current position; code 4 with that
            // start lets backtracking undo the capture.
            tmp = runstack[runstackpos++];
            runner.Capture(1, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            runner.CheckTimeout();
            // The same for group 0, whose start is the position of the '$'.
            tmp = runstack[runstackpos++];
            runner.Capture(0, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            label5:
            runner.CheckTimeout();
            // Stores the end position in the runner field; a match shows as the group 0 capture,
            // since Go returns nothing.
            this.runtextpos = runtextpos;
            return;
            label1:;

            // Each pass pops one code and dispatches on it; a case either resumes forward matching
            // or continues popping.
            while (true) {
                // Writes the positions back and reloads the arrays around EnsureStorage, which may
                // grow runtrack and runstack.
                this.runtrackpos = runtrackpos; this.runstackpos = runstackpos;
                runner.EnsureStorage();
                runtrackpos = this.runtrackpos; runstackpos = this.runstackpos; runtrack = this.runtrack; runstack = this.runstack;
                switch (runtrack[runtrackpos++])
                {
                    case 0:
                    {
                        break;
                    }
                    case 1:
                    {
                        goto label6;
                    }
                    case 2:
                    {
                        goto label7;
                    }
                    case 3:
                    {
                        goto label8;
                    }
                    case 4:
                    {
                        goto label9;
                    }
                }
                runner.CheckTimeout();
                // Code 0 restores the start position and returns with no group 0 capture, so there
                // is no match at this start.
                runtextpos = runtrack[runtrackpos++];
                goto label5;
                label6:
                runner.CheckTimeout();
                // Code 1 discards one pushed start position.
                runstackpos++;
                continue;
                label7:
                runner.CheckTimeout();
                // Code 2 returns to the position after the '$' to try the hex-digit alternative.
                runtextpos = runtrack[runtrackpos++];
                goto label3;
                label8:
                runner.CheckTimeout();
                // Code 3 gives back one digit by moving to the saved position. If more give-backs
                // remain, it pushes the entry again with one fewer, then retries the captures.
                runtextpos = runtrack[runtrackpos++];
                stack_pos = runtrack[runtrackpos++];
                if (stack_pos > 0) {
                    runtrack[--runtrackpos] = (stack_pos - 1);
                    runtrack[--runtrackpos] = (runtextpos - 1);
                    runtrack[--runtrackpos] = 3;
                }
                goto label2;
                label9:
                runner.CheckTimeout();
                // Code 4 puts the capture's start back on runstack and removes the capture made on
                // the forward path.
                runstack[--runstackpos] = runtrack[runtrackpos++];
                runner.Uncapture();
            };
        }

        /// <summary>
        /// Scans forward from runtextpos for a '$' (char code 36) and leaves runtextpos on it. When
        /// no '$' is left, it sets runtextpos to runtextend and returns false, so no attempt is
        /// made.
        /// </summary>
        protected override bool FindFirstChar() {
            int start = this.runtextpos;
            string str = this.runtext;
            int end = this.runtextend;
            for (int i = start + 0; i < end; i += 1 + 0) {
                char ch = char.ToLower(str[i], CultureInfo.InvariantCulture);
                switch (ch - 36)
                {
                    case 0:
                    {
                        this.runtextpos = i;
                        return true;
                    }
                }
            }
            this.runtextpos = this.runtextend;
            return false;
        }

        protected override void InitTrackCount() {
            // Sets the base runner's runtrackcount, from which it sizes the backtrack arrays.
            this.runtrackcount = 8;
        }
    }
    /// <summary>
    /// Gives the Regex base a new Dollar_CharRunner40 whenever it needs a runner.
    /// </summary>
    internal class Dollar_CharFactory40 : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() {
            return new Dollar_CharRunner40();
        }
    }

    public class Dollar_Char : Regex {
        public Dollar_Char() {
            // For "$N", Char is "N". For "$41", the one-character branch fails on '4', so Char is
            // "41". For "$4Z", Char is "4".
            this.pattern = "\\$(?<Char>([^A-Fa-f0-9]|[A-Fa-f0-9]{1,2}))";
            // ExplicitCapture keeps the unnamed groups from capturing, so only group 0 and Char
            // (1) exist, which matches capsize 2.
            this.roptions = RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant;
            // -10000 ticks is minus one millisecond, the value Regex treats as no timeout.
            this.internalMatchTimeout = TimeSpan.FromTicks(-10000);
            this.factory = new Dollar_CharFactory40();
            // capnames maps group names to numbers and capslist maps numbers back to names; both
            // must agree with the numbers passed to Capture.
            this.capnames = new Hashtable();
            this.capnames.Add("Char", 1);
            this.capnames.Add("0", 0);
            this.capslist = new string[] {
                                         "0",
                                         "Char"};
            this.capsize = 2;
            InitializeReferences();
        }

        /// <summary>
        /// The same setup with a timeout chosen by the caller; ValidateMatchTimeout rejects
        /// out-of-range values before the default is replaced.
        /// </summary>
        public Dollar_Char(TimeSpan matchTimeout) : this() {
            ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
