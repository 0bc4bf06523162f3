/*
 * Matches a '$' followed by either one character outside the hex-digit set or one to four hex
 * digits, ignoring case, and captures what follows the '$' as the Char group. The Dollar_WChar
 * constructor supplies the pattern, options, group tables and a factory that creates
 * Dollar_WCharRunner41. That runner's FindFirstChar moves to the next '$', and its Go tries the
 * pattern there. Go uses the base runner's runstack for pending group starts and runtrack for
 * codes with saved values. When a test fails, the loop after label1 pops these codes to undo
 * steps.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Each backtrack entry is pushed as its saved values followed by a code, so the switch after
    /// label1 reads the code first and then the values in reverse order.
    /// </summary>
    internal class Dollar_WCharRunner41 : RegexRunner {
        /// <summary>
        /// Tries one match at runtextpos. On success it records group 1 and group 0 and stores the
        /// end position. Any failed test jumps to label1, where popped codes undo steps until an
        /// untried choice resumes or code 0 ends the attempt.
        /// </summary>
        protected override void Go() {
            // Counts the characters read in the loops so that CheckTimeout runs there only once
            // every 2000 characters.
            int charcount = 0;
            Dollar_WCharRunner41 runner = this;
            int runtextpos;
            string runtext;
            int runtrackpos;
            int[] runtrack;
            int runstackpos;
            int[] runstack;
            int runstring_begin, runstring_end, stack_pos, track_pos, tmp;

            runstring_begin = runtextbeg; runstring_end = runtextend;
            // These are working copies of the runner fields; they are written back and reloaded
            // around EnsureStorage, which can replace the arrays.
            runtextpos = this.runtextpos; runtext = this.runtext; runtrackpos = this.runtrackpos; runtrack = this.runtrack; runstackpos = this.runstackpos; runstack = this.runstack;
            runner.CheckTimeout();
            // Code 0 with the start position sits at the bottom of runtrack; reaching it means
            // every branch has failed.
            runtrack[--runtrackpos] = runtextpos;
            runtrack[--runtrackpos] = 0;
            runner.CheckTimeout();
            // Start of group 0; code 1 lets backtracking drop it again.
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            // The literal '$', which lowercasing leaves unchanged.
            if ((runtextpos >= runstring_end) || (char.ToLower(runtext[runtextpos++], CultureInfo.InvariantCulture) != '$')) {
                goto label1;
            }
            runner.CheckTimeout();
            // Start of the Char group, just after the '$'.
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            // Code 2 saves the position after the '$' so that a failure can retry with the
            // hex-digit alternative at label3.
            runtrack[--runtrackpos] = runtextpos;
            runtrack[--runtrackpos] = 2;
            runner.CheckTimeout();
            // First alternative: one character is tested against a class, and success goes
            // straight to the captures at label2.
            if ((runtextpos >= runstring_end || !RegexRunner.CharInClass(char.ToLower(runtext[runtextpos++], CultureInfo.InvariantCulture), "\x0001\x0006\00:AGag"))) {
                goto label1;
            }
            runner.CheckTimeout();
            goto label2;
            // Second alternative: one character is required, then up to three more are taken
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
                // With stack_pos starting at 1, this loop checks only the single character just
                // stepped over.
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
            // limit is how many extra digits may be taken: the smaller of the remaining length and
            // 3. For "$00E9", 3 characters remain after the first digit, so limit is 3. For "$7"
            // at the end of the text, limit is 0.
            int limit = runstring_end - runtextpos;
            if ((runstring_end - runtextpos) >= 3) {
                limit = 3;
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
            // Un-reads the character that failed the class.
            runtextpos--;
            label4:
            if (track_pos > stack_pos) {
                runtrack[--runtrackpos] = ((track_pos - stack_pos) - 1);
                runtrack[--runtrackpos] = (runtextpos - 1);
                runtrack[--runtrackpos] = 3;
            }
            label2:
            runner.CheckTimeout();
            // Pops the Char start and records group 1 up to the current position; code 4 keeps the
            // start so the capture can be undone.
            tmp = runstack[runstackpos++];
            runner.Capture(1, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            runner.CheckTimeout();
            // Group 0 the same way, starting at the '$'.
            tmp = runstack[runstackpos++];
            runner.Capture(0, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            label5:
            runner.CheckTimeout();
            // Stores the end position; a match shows as the group 0 capture rather than as a
            // return value.
            this.runtextpos = runtextpos;
            return;
            label1:;

            // Each pass pops one code and either resumes forward matching or keeps unwinding.
            while (true) {
                // Positions go back into the fields before EnsureStorage, and the possibly
                // replaced arrays are reloaded after it.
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
                // Code 0 restores the start position and returns with no group 0 capture, so this
                // start yields no match.
                runtextpos = runtrack[runtrackpos++];
                goto label5;
                label6:
                runner.CheckTimeout();
                // Code 1 discards one pushed start position.
                runstackpos++;
                continue;
                label7:
                runner.CheckTimeout();
                // Code 2 returns to the position after the '$' and tries the hex-digit
                // alternative.
                runtextpos = runtrack[runtrackpos++];
                goto label3;
                label8:
                runner.CheckTimeout();
                // Code 3 gives back one digit. If give-backs remain, it re-pushes the entry with
                // one fewer, then retries the captures with the shorter Char.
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
                // Code 4 restores the capture's start on runstack and removes that capture.
                runstack[--runstackpos] = runtrack[runtrackpos++];
                runner.Uncapture();
            };
        }

        /// <summary>
        /// Scans from runtextpos for a '$' (char code 36) and leaves runtextpos on it. If none
        /// remains, it sets runtextpos to runtextend and returns false.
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
    /// Gives the Regex base a new Dollar_WCharRunner41 whenever it needs a runner.
    /// </summary>
    internal class Dollar_WCharFactory41 : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() {
            return new Dollar_WCharRunner41();
        }
    }

    public class Dollar_WChar : Regex {
        public Dollar_WChar() {
            // For "$g", Char is "g". For "$12345", Char is "1234", since at most four digits are
            // taken.
            this.pattern = "\\$(?<Char>([^A-Fa-f0-9]|[A-Fa-f0-9]{1,4}))";
            // ExplicitCapture leaves only group 0 and Char (1) capturing, hence capsize 2.
            this.roptions = RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant;
            // -10000 ticks is minus one millisecond, the value Regex treats as no timeout.
            this.internalMatchTimeout = TimeSpan.FromTicks(-10000);
            this.factory = new Dollar_WCharFactory41();
            // capnames and capslist map names and numbers both ways and must match the numbers
            // passed to Capture.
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
        /// The same setup with a caller-chosen timeout; ValidateMatchTimeout rejects out-of-range
        /// values first.
        /// </summary>
        public Dollar_WChar(TimeSpan matchTimeout) : this() {
            ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
