/*
 * Matches, only at the start of the input and ignoring case, an optional type word B, BYTE, W,
 * WORD, DW or DWORD followed by '#', and then the literal "16#". The HexType_SixteenHash
 * constructor sets the pattern and group tables, and its factory supplies a
 * HexType_SixteenHashRunner38. That runner's FindFirstChar allows a single attempt at runtextbeg,
 * and its Go walks the pattern with goto labels. Each optional part is a loop limited to one pass,
 * tracked as a count and start position on runstack. Every step pushes a code onto runtrack that
 * the switch after label3 uses to undo it, and the branches are tried as B, then W, then DW.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages
{
    internal class HexType_SixteenHashRunner38 : RegexRunner {
        /// <summary>
        /// Tries one anchored match, running forward through the alternatives and optional loops.
        /// Any failed test jumps to label3, whose switch pops runtrack codes until an untried
        /// choice resumes or code 0 ends the attempt with no group 0 capture.
        /// </summary>
        protected override void Go() {
            HexType_SixteenHashRunner38 runner = this;
            int runtextpos;
            string runtext;
            int runtrackpos;
            int[] runtrack;
            int runstackpos;
            int[] runstack;
            int runstring_begin, runstring_end, stack_pos, tmp;

            runstring_begin = runtextbeg; runstring_end = runtextend;
            runtextpos = this.runtextpos; runtext = this.runtext; runtrackpos = this.runtrackpos; runtrack = this.runtrack; runstackpos = this.runstackpos; runstack = this.runstack;
            runner.CheckTimeout();
            runtrack[--runtrackpos] = runtextpos;
            runtrack[--runtrackpos] = 0;
            runner.CheckTimeout();
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            // The ^ anchor: any start other than runtextbeg fails at once.
            if (runtextpos > runstring_begin) {
                goto label3;
            }
            runner.CheckTimeout();
            // Count 0 and start -1 open the outer optional loop; because -1 never equals a text
            // position, the first pass is entered. Code 2 drops both entries on backtracking.
            runstack[--runstackpos] = -1;
            runstack[--runstackpos] = 0;
            runtrack[--runtrackpos] = 2;
            runner.CheckTimeout();
            goto label4;
            label5:
            runner.CheckTimeout();
            // Body of the outer optional part: pushes the starts of group 1, HexType (9) and the
            // alternation group 2.
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            // Code 3 saves the position so that a failed B branch can retry with W at label10.
            runtrack[--runtrackpos] = runtextpos;
            runtrack[--runtrackpos] = 3;
            runner.CheckTimeout();
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            // B branch: a 'b' followed by an optional YTE loop, opened with count 0 and start -1.
            if ((runtextpos >= runstring_end) || (char.ToLower(runtext[runtextpos++], CultureInfo.InvariantCulture) != 'b')) {
                goto label3;
            }
            runner.CheckTimeout();
            runstack[--runstackpos] = -1;
            runstack[--runstackpos] = 0;
            runtrack[--runtrackpos] = 2;
            runner.CheckTimeout();
            goto label6;
            label7:
            runner.CheckTimeout();
            // Body of the YTE loop: the start of group 4, then the three letters.
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            if (3 > runstring_end - runtextpos || char.ToLower(runtext[runtextpos], CultureInfo.InvariantCulture) != 'y' || char.ToLower(runtext[runtextpos + 1], CultureInfo.InvariantCulture) != 't' || char.ToLower(runtext[runtextpos + 2], CultureInfo.InvariantCulture) != 'e') {
                goto label3;
            }
            runtextpos += 3;
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            runner.Capture(4, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            label6:
            runner.CheckTimeout();
            // Loop check shared by each optional part: stack_pos is the pass count and tmp the
            // start of the last pass. A new pass is taken only while the count is below 1 and the
            // last pass did not end where it started, so each part runs at most once.
            stack_pos = runstack[runstackpos++]; tmp = runstack[runstackpos++];
            runtrack[--runtrackpos] = tmp;
            if ((tmp != runtextpos || stack_pos < 0)) {
                if ((stack_pos < 1)) {
                    runstack[--runstackpos] = runtextpos;
                    runstack[--runstackpos] = (stack_pos + 1);
                    runtrack[--runtrackpos] = 5;
                    // Enters the body directly only when both positions exceed these thresholds.
                    // Otherwise it pushes code 6 and goes through the backtrack loop, whose
                    // EnsureStorage call may grow the arrays before case 6 jumps into the body.
                    if ((runtrackpos > 156 && runstackpos > 117)) {
                        goto label7;
                    }
                    runtrack[--runtrackpos] = 6;
                    goto label3;
                }
            }
            // On leaving the loop, code 7 with the count lets backtracking restore the loop state.
            runtrack[--runtrackpos] = stack_pos;
            runtrack[--runtrackpos] = 7;
            label8:
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            // Group 3 covers B or BYTE; the jump to label14 then skips the W and DW branches.
            runner.Capture(3, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            runner.CheckTimeout();
            goto label14;
            label10:
            runner.CheckTimeout();
            // W branch, reached through code 3; code 8 saves the position for the DW branch at
            // label15.
            runtrack[--runtrackpos] = runtextpos;
            runtrack[--runtrackpos] = 8;
            runner.CheckTimeout();
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            if ((runtextpos >= runstring_end) || (char.ToLower(runtext[runtextpos++], CultureInfo.InvariantCulture) != 'w')) {
                goto label3;
            }
            runner.CheckTimeout();
            runstack[--runstackpos] = -1;
            runstack[--runstackpos] = 0;
            runtrack[--runtrackpos] = 2;
            runner.CheckTimeout();
            goto label11;
            label12:
            runner.CheckTimeout();
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            if (3 > runstring_end - runtextpos || char.ToLower(runtext[runtextpos], CultureInfo.InvariantCulture) != 'o' || char.ToLower(runtext[runtextpos + 1], CultureInfo.InvariantCulture) != 'r' || char.ToLower(runtext[runtextpos + 2], CultureInfo.InvariantCulture) != 'd') {
                goto label3;
            }
            runtextpos += 3;
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            // Group 6 is the ORD after W; group 5 at label13 covers W or WORD.
            runner.Capture(6, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            label11:
            runner.CheckTimeout();
            stack_pos = runstack[runstackpos++]; tmp = runstack[runstackpos++];
            runtrack[--runtrackpos] = tmp;
            if ((tmp != runtextpos || stack_pos < 0)) {
                if ((stack_pos < 1)) {
                    runstack[--runstackpos] = runtextpos;
                    runstack[--runstackpos] = (stack_pos + 1);
                    runtrack[--runtrackpos] = 9;
                    if ((runtrackpos > 156 && runstackpos > 117)) {
                        goto label12;
                    }
                    runtrack[--runtrackpos] = 10;
                    goto label3;
                }
            }
            runtrack[--runtrackpos] = stack_pos;
            runtrack[--runtrackpos] = 7;
            label13:
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            runner.Capture(5, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            runner.CheckTimeout();
            goto label14;
            label15:
            runner.CheckTimeout();
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            // DW is the last alternative, so it pushes no retry code; both letters must be
            // present.
            if (2 > runstring_end - runtextpos || char.ToLower(runtext[runtextpos], CultureInfo.InvariantCulture) != 'd' || char.ToLower(runtext[runtextpos + 1], CultureInfo.InvariantCulture) != 'w') {
                goto label3;
            }
            runtextpos += 2;
            runner.CheckTimeout();
            runstack[--runstackpos] = -1;
            runstack[--runstackpos] = 0;
            runtrack[--runtrackpos] = 2;
            runner.CheckTimeout();
            goto label16;
            label17:
            runner.CheckTimeout();
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            if (3 > runstring_end - runtextpos || char.ToLower(runtext[runtextpos], CultureInfo.InvariantCulture) != 'o' || char.ToLower(runtext[runtextpos + 1], CultureInfo.InvariantCulture) != 'r' || char.ToLower(runtext[runtextpos + 2], CultureInfo.InvariantCulture) != 'd') {
                goto label3;
            }
            runtextpos += 3;
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            // Group 8 is the ORD after DW, and group 7 covers DW or DWORD.
            runner.Capture(8, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            label16:
            runner.CheckTimeout();
            stack_pos = runstack[runstackpos++]; tmp = runstack[runstackpos++];
            runtrack[--runtrackpos] = tmp;
            if ((tmp != runtextpos || stack_pos < 0)) {
                if ((stack_pos < 1)) {
                    runstack[--runstackpos] = runtextpos;
                    runstack[--runstackpos] = (stack_pos + 1);
                    runtrack[--runtrackpos] = 11;
                    if ((runtrackpos > 156 && runstackpos > 117)) {
                        goto label17;
                    }
                    runtrack[--runtrackpos] = 12;
                    goto label3;
                }
            }
            runtrack[--runtrackpos] = stack_pos;
            runtrack[--runtrackpos] = 7;
            label18:
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            runner.Capture(7, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            label14:
            runner.CheckTimeout();
            // Closes the alternation group 2 and then HexType (9); both started at the same
            // position, so they hold the same text.
            tmp = runstack[runstackpos++];
            runner.Capture(2, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            runner.Capture(9, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            runner.CheckTimeout();
            // The '#' after the type word; group 1 then spans the type word and this '#'.
            if ((runtextpos >= runstring_end) || (char.ToLower(runtext[runtextpos++], CultureInfo.InvariantCulture) != '#')) {
                goto label3;
            }
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            runner.Capture(1, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            label4:
            runner.CheckTimeout();
            // Loop check for the outer optional part. After one pass the count is 1, so the loop
            // exits.
            stack_pos = runstack[runstackpos++]; tmp = runstack[runstackpos++];
            runtrack[--runtrackpos] = tmp;
            if ((tmp != runtextpos || stack_pos < 0)) {
                if ((stack_pos < 1)) {
                    runstack[--runstackpos] = runtextpos;
                    runstack[--runstackpos] = (stack_pos + 1);
                    runtrack[--runtrackpos] = 13;
                    if ((runtrackpos > 156 && runstackpos > 117)) {
                        goto label5;
                    }
                    runtrack[--runtrackpos] = 14;
                    goto label3;
                }
            }
            runtrack[--runtrackpos] = stack_pos;
            runtrack[--runtrackpos] = 7;
            label19:
            runner.CheckTimeout();
            // SixteenHash: the literal "16#" is required whether or not a type word came first.
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            if (3 > runstring_end - runtextpos || char.ToLower(runtext[runtextpos], CultureInfo.InvariantCulture) != '1' || char.ToLower(runtext[runtextpos + 1], CultureInfo.InvariantCulture) != '6' || char.ToLower(runtext[runtextpos + 2], CultureInfo.InvariantCulture) != '#') {
                goto label3;
            }
            runtextpos += 3;
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            runner.Capture(10, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            // Group 0 runs from the input start through "16#". For "BYTE#16#FF" it is "BYTE#16#",
            // with HexType "BYTE" and SixteenHash "16#".
            runner.Capture(0, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 4;
            label20:
            runner.CheckTimeout();
            // Stores the end position; success shows as the group 0 capture.
            this.runtextpos = runtextpos;
            return;
            label3:;

            while (true) {
                // Positions go back to the fields before EnsureStorage, and the possibly replaced
                // arrays are reloaded after it.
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
                        goto label21;
                    }
                    case 2:
                    {
                        goto label22;
                    }
                    case 3:
                    {
                        goto label23;
                    }
                    case 4:
                    {
                        goto label24;
                    }
                    case 5:
                    {
                        goto label25;
                    }
                    // Codes 6, 10, 12 and 14 enter a loop body once EnsureStorage has run.
                    case 6:
                    {
                        goto label7;
                    }
                    case 7:
                    {
                        goto label26;
                    }
                    case 8:
                    {
                        goto label27;
                    }
                    case 9:
                    {
                        goto label28;
                    }
                    case 10:
                    {
                        goto label12;
                    }
                    case 11:
                    {
                        goto label29;
                    }
                    case 12:
                    {
                        goto label17;
                    }
                    case 13:
                    {
                        goto label30;
                    }
                    case 14:
                    {
                        goto label5;
                    }
                }
                runner.CheckTimeout();
                // Code 0: every choice is used up, so it returns from the start position with no
                // group 0 capture.
                runtextpos = runtrack[runtrackpos++];
                goto label20;
                label21:
                runner.CheckTimeout();
                // Code 1 drops one pushed group start.
                runstackpos++;
                continue;
                label22:
                runner.CheckTimeout();
                // Code 2 drops the count and start pair that opened a loop.
                runstackpos += 2;
                continue;
                label23:
                runner.CheckTimeout();
                // Code 3: B failed, so it retries from the saved position with W.
                runtextpos = runtrack[runtrackpos++];
                goto label10;
                label24:
                runner.CheckTimeout();
                // Code 4 returns the capture's start to runstack and undoes that capture.
                runstack[--runstackpos] = runtrack[runtrackpos++];
                runner.Uncapture();
                continue;
                label25:
                runner.CheckTimeout();
                // Code 5: the YTE pass failed. If the count allows, it falls back to zero passes
                // at the saved position and continues after the loop; otherwise it puts the loop
                // state back and keeps popping.
                if ((tmp = runstack[runstackpos++] - 1) >= 0) {
                    runtextpos = runstack[runstackpos++];
                    runtrack[--runtrackpos] = tmp;
                    runtrack[--runtrackpos] = 7;
                    goto label8;
                }
                runstack[runstackpos] = runtrack[runtrackpos++]; runstack[--runstackpos] = tmp;
                continue;
                label26:
                runner.CheckTimeout();
                // Code 7 restores the count and start pair of a finished loop so that an earlier
                // step can reconsider it.
                tmp = runtrack[runtrackpos++];
                runstack[--runstackpos] = runtrack[runtrackpos++];
                runstack[--runstackpos] = tmp;
                continue;
                label27:
                runner.CheckTimeout();
                // Code 8: W failed, so it retries from the saved position with DW.
                runtextpos = runtrack[runtrackpos++];
                goto label15;
                label28:
                runner.CheckTimeout();
                // Code 9 acts like code 5 for the ORD loop after W.
                if ((tmp = runstack[runstackpos++] - 1) >= 0) {
                    runtextpos = runstack[runstackpos++];
                    runtrack[--runtrackpos] = tmp;
                    runtrack[--runtrackpos] = 7;
                    goto label13;
                }
                runstack[runstackpos] = runtrack[runtrackpos++]; runstack[--runstackpos] = tmp;
                continue;
                label29:
                runner.CheckTimeout();
                // Code 11 acts like code 5 for the ORD loop after DW.
                if ((tmp = runstack[runstackpos++] - 1) >= 0) {
                    runtextpos = runstack[runstackpos++];
                    runtrack[--runtrackpos] = tmp;
                    runtrack[--runtrackpos] = 7;
                    goto label18;
                }
                runstack[runstackpos] = runtrack[runtrackpos++]; runstack[--runstackpos] = tmp;
                continue;
                label30:
                runner.CheckTimeout();
                // Code 13: the outer optional part failed, so it matches "16#" with no type word.
                // For "16#7", group 1 and HexType stay unset and group 0 is "16#". For "B#7",
                // "16#" then fails as well and there is no match.
                if ((tmp = runstack[runstackpos++] - 1) >= 0) {
                    runtextpos = runstack[runstackpos++];
                    runtrack[--runtrackpos] = tmp;
                    runtrack[--runtrackpos] = 7;
                    goto label19;
                }
                runstack[runstackpos] = runtrack[runtrackpos++]; runstack[--runstackpos] = tmp;
            };
        }

        /// <summary>
        /// Allows one attempt only, at runtextbeg. Any later start sets runtextpos to runtextend
        /// and returns false, so the anchored pattern is never tried further in.
        /// </summary>
        protected override bool FindFirstChar() {
            if (this.runtextpos > this.runtextbeg) {
                this.runtextpos = this.runtextend;
                return false;
            }
            return true;
        }

        protected override void InitTrackCount() {
            // Sets the base runner's runtrackcount, from which it sizes the backtrack arrays.
            this.runtrackcount = 39;
        }
    }
    internal class HexType_SixteenHashFactory38 : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() {
            return new HexType_SixteenHashRunner38();
        }
    }

    public class HexType_SixteenHash : Regex {
        public HexType_SixteenHash() {
            // For "W#16#", B fails and W matches but ORD does not. Groups 5, 2 and HexType are
            // "W", group 1 is "W#", and SixteenHash is "16#".
            this.pattern = "^((?<HexType>((B(YTE)?)|(W(ORD)?)|(DW(ORD)?)))\\#)?(?<SixteenHash>16\\#)";
            this.roptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
            // -10000 ticks is minus one millisecond, the value Regex treats as no timeout.
            this.internalMatchTimeout = TimeSpan.FromTicks(-10000);
            this.factory = new HexType_SixteenHashFactory38();
            this.capnames = new Hashtable();
            // Unnamed groups are numbered first (1 to 8) and the named ones follow, so HexType is
            // 9 and SixteenHash is 10; capsize 11 counts group 0 too.
            this.capnames.Add("1", 1);
            this.capnames.Add("6", 6);
            this.capnames.Add("SixteenHash", 10);
            this.capnames.Add("4", 4);
            this.capnames.Add("5", 5);
            this.capnames.Add("HexType", 9);
            this.capnames.Add("8", 8);
            this.capnames.Add("7", 7);
            this.capnames.Add("2", 2);
            this.capnames.Add("3", 3);
            this.capnames.Add("0", 0);
            this.capslist = new string[] {
                                         "0",
                                         "1",
                                         "2",
                                         "3",
                                         "4",
                                         "5",
                                         "6",
                                         "7",
                                         "8",
                                         "HexType",
                                         "SixteenHash"};
            this.capsize = 11;
            InitializeReferences();
        }

        /// <summary>
        /// The same setup with a caller-chosen timeout; ValidateMatchTimeout rejects out-of-range
        /// values before the default is replaced.
        /// </summary>
        public HexType_SixteenHash(TimeSpan matchTimeout) : this() {
            ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
