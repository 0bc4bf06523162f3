/*
 * Matches the literal "8#" at the very start of the input and captures it as the OctalHash group.
 * The OctalHash constructor sets the pattern and group tables, and its factory supplies an
 * OctalHashRunner39. That runner's FindFirstChar permits one attempt, at runtextbeg, and its Go
 * checks the two characters and records groups 1 and 0. If a check fails, Go instead unwinds
 * runtrack codes until code 0 ends the attempt.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages
{
    internal class OctalHashRunner39 : RegexRunner {
        /// <summary>
        /// Tries the anchored match. On success both captures span the same two characters: for
        /// "8#17", group 0 and OctalHash are both "8#". Any failed test jumps to label1.
        /// </summary>
        protected override void Go() {
            OctalHashRunner39 runner = this;
            int runtextpos;
            string runtext;
            int runtrackpos;
            int[] runtrack;
            int runstackpos;
            int[] runstack;
            int runstring_begin, runstring_end, tmp;

            runstring_begin = runtextbeg; runstring_end = runtextend;
            // Working copies of the runner fields; they are written back and reloaded around
            // EnsureStorage.
            runtextpos = this.runtextpos; runtext = this.runtext; runtrackpos = this.runtrackpos; runtrack = this.runtrack; runstackpos = this.runstackpos; runstack = this.runstack;
            runner.CheckTimeout();
            runtrack[--runtrackpos] = runtextpos;
            runtrack[--runtrackpos] = 0;
            runner.CheckTimeout();
            // Start of group 0; code 1 lets backtracking drop it.
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            // The ^ anchor: a start after runtextbeg fails.
            if (runtextpos > runstring_begin) {
                goto label1;
            }
            runner.CheckTimeout();
            runstack[--runstackpos] = runtextpos;
            runtrack[--runtrackpos] = 1;
            runner.CheckTimeout();
            // Needs two characters left. Lowercasing does not change '8' or '#', so only those
            // exact characters pass.
            if ((2 > runstring_end - runtextpos || char.ToLower(runtext[runtextpos], CultureInfo.InvariantCulture) != '8' || char.ToLower(runtext[runtextpos + 1], CultureInfo.InvariantCulture) != '#')) {
                goto label1;
            }
            runtextpos += 2;
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            // Group 1 starts where group 0 does, so both end after "8#"; code 2 keeps each start
            // so the capture can be undone.
            runner.Capture(1, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 2;
            runner.CheckTimeout();
            tmp = runstack[runstackpos++];
            runner.Capture(0, tmp, runtextpos);
            runtrack[--runtrackpos] = tmp;
            runtrack[--runtrackpos] = 2;
            label2:
            runner.CheckTimeout();
            // Stores the end position; success shows as the group 0 capture.
            this.runtextpos = runtextpos;
            return;
            label1:;

            while (true) {
                // Positions are written back and arrays reloaded around EnsureStorage, which may
                // replace them.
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
                        goto label3;
                    }
                    case 2:
                    {
                        goto label4;
                    }
                }
                runner.CheckTimeout();
                // Code 0 restores the start position and returns with no group 0 capture.
                runtextpos = runtrack[runtrackpos++];
                goto label2;
                label3:
                runner.CheckTimeout();
                // Code 1 drops a pushed group start.
                runstackpos++;
                continue;
                label4:
                runner.CheckTimeout();
                // Code 2 returns a start to runstack and undoes its capture.
                runstack[--runstackpos] = runtrack[runtrackpos++];
                runner.Uncapture();
            };
        }

        protected override bool FindFirstChar() {
            // One attempt only, at runtextbeg; a later start sets runtextpos to runtextend and
            // returns false.
            if (this.runtextpos > this.runtextbeg) {
                this.runtextpos = this.runtextend;
                return false;
            }
            return true;
        }

        protected override void InitTrackCount() {
            // Sets the base runner's runtrackcount, from which it sizes the backtrack arrays.
            this.runtrackcount = 5;
        }
    }
    internal class OctalHashFactory39 : RegexRunnerFactory {
        protected override RegexRunner CreateInstance() {
            return new OctalHashRunner39();
        }
    }

    public class OctalHash : Regex {
        public OctalHash() {
            // An input such as "18#" fails, because the match must begin at the first character.
            this.pattern = "^(?<OctalHash>8\\#)";
            this.roptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
            // -10000 ticks is minus one millisecond, the value Regex treats as no timeout.
            this.internalMatchTimeout = TimeSpan.FromTicks(-10000);
            this.factory = new OctalHashFactory39();
            // capnames and capslist map the names "0" and "OctalHash" to groups 0 and 1 and back,
            // matching capsize 2.
            this.capnames = new Hashtable();
            this.capnames.Add("OctalHash", 1);
            this.capnames.Add("0", 0);
            this.capslist = new string[] {
                                         "0",
                                         "OctalHash"};
            this.capsize = 2;
            InitializeReferences();
        }

        /// <summary>
        /// The same setup with a caller-chosen timeout; ValidateMatchTimeout rejects out-of-range
        /// values first.
        /// </summary>
        public OctalHash(TimeSpan matchTimeout) : this() {
            ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
    }
}
