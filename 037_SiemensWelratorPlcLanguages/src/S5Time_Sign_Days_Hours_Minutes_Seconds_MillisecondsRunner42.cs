/*
 * Matches, anchored at the start and at the end, a time literal: an optional "s5", a required "t",
 * an optional "ime" and a '#', then an optional sign and optional day, hour, minute, second and
 * millisecond parts, each an integer with an optional fraction and a unit. Characters are
 * lowercased before every literal comparison, so "S5T" and "s5t" behave alike. After the '#', a
 * look-ahead pass checks that a number with a unit follows, records what it found in groups 1 to
 * 7, and rewinds before the real parts are matched. Go runs the match as a numbered state machine:
 * forward states consume text and log undo codes on runtrack, while runstack holds capture starts,
 * loop counters and saved positions. The Backtrack state pops those codes, undoes their effect and
 * uses ResumeState to choose the next state; the static helpers hold the optional-underscore and
 * loop-head steps that many states share.
 */
namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Text.RegularExpressions;
    using System.Globalization;

    /// <summary>
    /// Extends RegexRunner, whose runtrack array is a backtracking log and whose runstack array
    /// holds values pending for the forward states. Both fill from the high end down, so a push is
    /// array[--pos] = value and a pop is array[pos++]. Each group of values pushed on runtrack is
    /// topped by a code number, and Backtrack reads that code first to know how many operands lie
    /// beneath it.
    /// </summary>
    internal class S5Time_Sign_Days_Hours_Minutes_Seconds_MillisecondsRunner42 : RegexRunner
    {
        /// <summary>
        /// Number of the backtracking state. At 124 it sits just above the highest forward state,
        /// 123, so it cannot collide with one. A failing state sets it and breaks out of the
        /// switch, and the loop-head helpers also return it when storage must grow before a loop
        /// body runs.
        /// </summary>
        private const int Backtrack = 124;
        /// <summary>
        /// Character-class string passed to RegexRunner.CharInClass for the one-character sign,
        /// both inside the look-ahead and in group 9.
        /// </summary>
        private const string SignClass = "\0\u0004\0+,-.";
        /// <summary>
        /// Character-class string passed to CharInClass for every digit position of each integer
        /// and fraction part.
        /// </summary>
        private const string DigitClass = "\0\0\u0001\t";

        /// <summary>
        /// Runs one match attempt from runtextpos. A forward state either advances and names its
        /// successor or sets Backtrack, which unwinds runtrack until some code names a state that
        /// can try another path. Success ends in state 123 after capture 0 is recorded in state
        /// 122. Exhausting the log reaches the code 0 sentinel, which also lands in state 123, but
        /// with capture 0 not recorded.
        /// </summary>
        protected override void Go()
        {
            // Position and arrays are copied into locals for the loop. The Backtrack state is the
            // only place they are written back and reloaded around EnsureStorage, so any new use
            // of the base-class storage helpers needs the same bracketing.
            S5Time_Sign_Days_Hours_Minutes_Seconds_MillisecondsRunner42 runner = this;
            string runtext_local = runtext;
            int runtextpos_local = runtextpos;
            int[] runtrack_local = runtrack;
            int runtrackpos_local = runtrackpos;
            int[] runstack_local = runstack;
            int runstackpos_local = runstackpos;
            int temp_int;
            int remaining;
            int code;
            // Counts characters read by the sign loop, so that loop calls CheckTimeout only every
            // 2000 iterations; it is never reset within an attempt.
            int loopCount = 0;
            int state;

            // CheckTimeout runs before nearly every step and throws the regex match-timeout
            // exception once the runner's limit is exceeded, so an attempt can stop in any state.
            runner.CheckTimeout();
            // Bottom sentinel: code 0 over the starting position. It is the last entry Backtrack
            // can pop; the switch's default branch restores this position and ResumeState maps
            // code 0 to state 123, which ends the attempt without a match.
            runtrack_local[--runtrackpos_local] = runtextpos_local;
            runtrack_local[--runtrackpos_local] = 0;
            runner.CheckTimeout();
            // Start of the whole match, popped by state 122 for capture 0; its code 1 discards it
            // if unwinding goes past this point.
            runstack_local[--runstackpos_local] = runtextpos_local;
            runtrack_local[--runtrackpos_local] = 1;
            runner.CheckTimeout();
            // The match is anchored at runtextbeg. From any later position the attempt goes
            // straight to Backtrack, reaches the sentinel and fails at once.
            if (runtextpos_local > runtextbeg)
            {
                state = Backtrack;
            }
            else
            {
                runner.CheckTimeout();
                // Start of group 8, which state 5 closes once the prefix is done.
                runstack_local[--runstackpos_local] = runtextpos_local;
                runtrack_local[--runtrackpos_local] = 1;
                runner.CheckTimeout();
                // Frame for the optional "s5" loop: count 0 on top, start -1 beneath. A start of
                // -1 never equals a text position, so EnterOptionalLoop always tries the body on
                // its first visit; code 2 drops both slots when unwinding.
                runstack_local[--runstackpos_local] = -1;
                runstack_local[--runstackpos_local] = 0;
                runtrack_local[--runtrackpos_local] = 2;
                runner.CheckTimeout();
                state = 1;
            }

            while (true)
            {
                switch (state)
                {
                    // Body of the "s5" loop. The length test comes first so that with a single
                    // character left nothing past runtextend is read. On success control returns
                    // to the head in state 1, which now sees count 1 and exits to state 2.
                    case 0:
                        runner.CheckTimeout();
                        if (2 > runtextend - runtextpos_local || char.ToLower(runtext_local[runtextpos_local], CultureInfo.InvariantCulture) != 's' || char.ToLower(runtext_local[runtextpos_local + 1], CultureInfo.InvariantCulture) != '5')
                        {
                            state = Backtrack;
                            break;
                        }
                        runtextpos_local += 2;
                        state = 1;
                        break;

                    case 1:
                        runner.CheckTimeout();
                        // Head of the "s5" loop. If anything later fails, repeat code 3 gives the
                        // prefix back and resumes at state 2 from the position before it, which is
                        // also the route taken for text that starts directly with "t".
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 3, 0, 2);
                        break;

                    case 2:
                        runner.CheckTimeout();
                        // The single required 't'; when it is missing, the attempt unwinds into
                        // the "s5" loop or fails.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != 't')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        // Frame for the optional "ime" loop, headed by state 4.
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 4;
                        break;

                    case 3:
                        runner.CheckTimeout();
                        // Body of the "ime" loop: three characters, each lowercased and compared,
                        // then back to the head in state 4.
                        if (3 > runtextend - runtextpos_local || char.ToLower(runtext_local[runtextpos_local], CultureInfo.InvariantCulture) != 'i' || char.ToLower(runtext_local[runtextpos_local + 1], CultureInfo.InvariantCulture) != 'm' || char.ToLower(runtext_local[runtextpos_local + 2], CultureInfo.InvariantCulture) != 'e')
                        {
                            state = Backtrack;
                            break;
                        }
                        runtextpos_local += 3;
                        state = 4;
                        break;

                    case 4:
                        runner.CheckTimeout();
                        // Head of the "ime" loop; repeat code 6 gives "ime" back and resumes at
                        // state 5.
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 6, 3, 5);
                        break;

                    case 5:
                        runner.CheckTimeout();
                        // Closes group 8 over the prefix. For text starting "S5T#", the popped
                        // start is 0 and the current position is 3, so group 8 is "S5T". The
                        // logged code 8 later pushes the start back and removes this capture.
                        temp_int = runstack_local[runstackpos_local++];
                        runner.Capture(8, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        runner.CheckTimeout();
                        // The '#' separator. In the example above it is at index 3, so everything
                        // after this point starts at index 4.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != '#')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        // Opens the look-ahead frame: the runtrack depth, measured as a distance
                        // from the array's end, and the current capture count. State 34 pops both,
                        // cuts runtrack back to that depth and logs the count, so the frame's
                        // captures survive but its inner choices are not retried.
                        runstack_local[--runstackpos_local] = runtrack.Length - runtrackpos_local;
                        runstack_local[--runstackpos_local] = runner.Crawlpos();
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        // Position just after '#'. State 34 pops it to rewind the text once the
                        // look-ahead has matched.
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        // Greedy sign step. temp_int is the number of characters that may be
                        // tried, capped at one by the remaining text, and remaining counts down to
                        // zero when each tried character is in SignClass.
                        temp_int = runtextend - runtextpos_local >= 1 ? 1 : runtextend - runtextpos_local;
                        remaining = temp_int + 1;
                        while (--remaining > 0)
                        {
                            char ch = char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture);
                            loopCount++;
                            if (loopCount % 2000 == 0)
                            {
                                runner.CheckTimeout();
                            }
                            if (!RegexRunner.CharInClass(ch, SignClass))
                            {
                                // A rejected character is put back, so the position stays on it.
                                runtextpos_local--;
                                break;
                            }
                        }
                        // A give-back entry is logged only when a sign was taken: count temp_int -
                        // remaining - 1 = 1 - 0 - 1 = 0, the position before the sign, and code 9.
                        // Backtracking to code 9 returns to that position and resumes at state 7,
                        // so the digits are retried with the sign left unconsumed.
                        if (temp_int > remaining)
                        {
                            runtrack_local[--runtrackpos_local] = temp_int - remaining - 1;
                            runtrack_local[--runtrackpos_local] = runtextpos_local - 1;
                            runtrack_local[--runtrackpos_local] = 9;
                        }
                        state = 7;
                        break;

                    case 7:
                        runner.CheckTimeout();
                        // First character of the look-ahead's integer part; at least one character
                        // from DigitClass is required.
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        // Start of -1 for the repeat loop at state 11, so its first check always
                        // enters the body.
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 11;
                        break;

                    // Repeat body: an optional underscore, whose give-back code 10 resumes at
                    // state 10, then a required DigitClass character. Single underscores may
                    // therefore separate digits, but each must be followed by one.
                    case 8:
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 10);
                        state = 10;
                        break;

                    case 10:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 11;
                        break;

                    case 11:
                        runner.CheckTimeout();
                        // Repeats the underscore-and-digit body while each pass advances. When a
                        // later step fails, code 11 restores the position from before the last
                        // pass and resumes at state 12.
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 11, 8, 12);
                        break;

                    case 12:
                        runner.CheckTimeout();
                        // Frame for the optional fraction loop, headed by state 19.
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 19;
                        break;

                    case 13:
                        runner.CheckTimeout();
                        // Group 1 starts before the '.', so it covers the dot as well as the
                        // digits after it.
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        // The fraction needs a '.' and at least one DigitClass character
                        // immediately after it.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != '.')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 17;
                        break;

                    case 14:
                        runner.CheckTimeout();
                        // Optional underscore between fraction digits; code 14 maps to state 16,
                        // the digit that must follow.
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 14);
                        state = 16;
                        break;

                    case 16:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 17;
                        break;

                    case 17:
                        runner.CheckTimeout();
                        // Repeat head for the fraction digits; code 15 stops repeating and resumes
                        // at state 18.
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 15, 14, 18);
                        break;

                    case 18:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Closes group 1 over the dot and its digits.
                        runner.Capture(1, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        state = 19;
                        break;

                    case 19:
                        runner.CheckTimeout();
                        // Head of the fraction loop; code 17 gives the fraction up and resumes at
                        // state 20, the unit choice.
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 17, 13, 20);
                        break;

                    case 20:
                        runner.CheckTimeout();
                        // Start of group 2, which spans whichever unit branch matches below.
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        // Branch marker: code 19 holds this position, and on failure Backtrack
                        // restores it while ResumeState sends control to state 23, the 'h' branch.
                        // Each branch except the last logs such a marker, giving the order d, h,
                        // m, s, "ms".
                        runtrack_local[--runtrackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 19;
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        // Day branch: 'd' plus an optional '_' whose give-back code 20 resumes at
                        // state 22.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != 'd')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 20);
                        state = 22;
                        break;

                    case 22:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 3 holds the day unit text as matched, "d" or "d_" in either case.
                        runner.Capture(3, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        runner.CheckTimeout();
                        state = 34;
                        break;

                    case 23:
                        runner.CheckTimeout();
                        // Marker for the next branch: code 21 resumes at state 26.
                        runtrack_local[--runtrackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 21;
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        // Hour branch: 'h' plus an optional underscore with give-back code 22.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != 'h')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 22);
                        state = 25;
                        break;

                    case 25:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 4 holds the hour unit text.
                        runner.Capture(4, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        runner.CheckTimeout();
                        state = 34;
                        break;

                    case 26:
                        runner.CheckTimeout();
                        runtrack_local[--runtrackpos_local] = runtextpos_local;
                        // Marker for the next branch: code 23 resumes at state 30, the seconds
                        // branch.
                        runtrack_local[--runtrackpos_local] = 23;
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        // Minute branch: an 'm' that must not be followed by 's', so "ms" is left
                        // for the last branch.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != 'm')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        // Opens a negative-check frame, with the runtrack depth from the end and
                        // the capture count, so that a matching 's' can be undone completely.
                        runstack_local[--runstackpos_local] = runtrack.Length - runtrackpos_local;
                        runstack_local[--runstackpos_local] = runner.Crawlpos();
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        // Code 24 holds the position after 'm'. If the 's' test fails, Backtrack
                        // restores it and ResumeState sends control to state 27, the accepting
                        // path.
                        runtrack_local[--runtrackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 24;
                        runner.CheckTimeout();
                        // Finding 's' means the text reads "ms". The frame is popped, runtrack is
                        // cut back to the saved depth, which drops code 2 and code 24, captures
                        // are rolled back, and Backtrack rejects this branch.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != 's')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        runtrackpos_local = runtrack.Length - runstack_local[runstackpos_local++];
                        while (temp_int != runner.Crawlpos())
                        {
                            runner.Uncapture();
                        }
                        state = Backtrack;
                        break;

                    case 27:
                        runner.CheckTimeout();
                        // Reached only when no 's' followed the 'm'. The check frame is popped,
                        // runtrack is cut back to its saved depth, and code 25 is logged with the
                        // capture count, so backtracking past here rolls captures back to that
                        // count.
                        temp_int = runstack_local[runstackpos_local++];
                        runtrackpos_local = runtrack.Length - runstack_local[runstackpos_local++];
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 25;
                        runner.CheckTimeout();
                        // Optional underscore after the minute unit; code 26 resumes at state 29.
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 26);
                        state = 29;
                        break;

                    case 29:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 5 holds the minute unit text.
                        runner.Capture(5, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        runner.CheckTimeout();
                        state = 34;
                        break;

                    case 30:
                        runner.CheckTimeout();
                        runtrack_local[--runtrackpos_local] = runtextpos_local;
                        // Marker for the last branch: code 27 resumes at state 33.
                        runtrack_local[--runtrackpos_local] = 27;
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        // Seconds branch: 's' plus an optional underscore with give-back code 28.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != 's')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 28);
                        state = 32;
                        break;

                    case 32:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 6 holds the seconds unit text.
                        runner.Capture(6, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        runner.CheckTimeout();
                        state = 34;
                        break;

                    case 33:
                        runner.CheckTimeout();
                        // Millisecond branch, tried last and with no marker, so its failure
                        // unwinds past the whole unit choice. It takes exactly two characters and,
                        // unlike the other branches, no underscore.
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        if (2 > runtextend - runtextpos_local || char.ToLower(runtext_local[runtextpos_local], CultureInfo.InvariantCulture) != 'm' || char.ToLower(runtext_local[runtextpos_local + 1], CultureInfo.InvariantCulture) != 's')
                        {
                            state = Backtrack;
                            break;
                        }
                        runtextpos_local += 2;
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 7 holds the two matched characters in their original case.
                        runner.Capture(7, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        state = 34;
                        break;

                    case 34:
                        runner.CheckTimeout();
                        // Every branch ends here. Group 2 closes over the chosen unit text, using
                        // the start pushed in state 20; each branch popped its own start first, so
                        // this pop reaches the right slot.
                        temp_int = runstack_local[runstackpos_local++];
                        runner.Capture(2, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        runner.CheckTimeout();
                        // Rewinds to the position saved just after '#'. In the "S5T#" example that
                        // is index 4 again, whatever the look-ahead consumed.
                        runtextpos_local = runstack_local[runstackpos_local++];
                        runtrack_local[--runtrackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 29;
                        runner.CheckTimeout();
                        // Closes the look-ahead frame: runtrack is cut back to the depth saved in
                        // state 5, so none of the alternatives inside the look-ahead are retried.
                        // Code 25 keeps the capture count, so backtracking past here still removes
                        // groups 1 to 7 made inside.
                        temp_int = runstack_local[runstackpos_local++];
                        runtrackpos_local = runtrack.Length - runstack_local[runstackpos_local++];
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 25;
                        runner.CheckTimeout();
                        // Frame for the optional sign loop, headed by state 36.
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 36;
                        break;

                    case 35:
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        // Optional sign of the value itself: exactly one SignClass character,
                        // captured as group 9.
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), SignClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        runner.Capture(9, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        state = 36;
                        break;

                    case 36:
                        runner.CheckTimeout();
                        // Head of the sign loop; code 30 gives the sign up and resumes at state
                        // 37.
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 30, 35, 37);
                        break;

                    case 37:
                        runner.CheckTimeout();
                        // Frame for the optional day part, headed by state 53. Days, hours,
                        // minutes, seconds and milliseconds all share this shape: an integer
                        // group, an optional fraction group, the unit, then an optional underscore
                        // that is absent after "ms".
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 53;
                        break;

                    case 38:
                        runner.CheckTimeout();
                        // Group 10 starts at the first integer character of the days value.
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        // Start of -1 for the digit repeat loop at state 42, which forces its
                        // first pass.
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 42;
                        break;

                    case 39:
                        runner.CheckTimeout();
                        // Optional underscore between day digits; code 32 resumes at state 41.
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 32);
                        state = 41;
                        break;

                    case 41:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 42;
                        break;

                    case 42:
                        runner.CheckTimeout();
                        // Day integer repeat head; code 33 stops repeating and resumes at state
                        // 43.
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 33, 39, 43);
                        break;

                    case 43:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 10 holds the integer part, including any underscores.
                        runner.Capture(10, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        runner.CheckTimeout();
                        // Frame for the optional day fraction, headed by state 50.
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 50;
                        break;

                    case 44:
                        runner.CheckTimeout();
                        // The day fraction needs a '.'. Unlike group 1, group 11 starts after the
                        // dot, so it holds only the fraction digits.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != '.')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 48;
                        break;

                    case 45:
                        runner.CheckTimeout();
                        // Optional underscore in the day fraction; code 35 resumes at state 47.
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 35);
                        state = 47;
                        break;

                    case 47:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 48;
                        break;

                    case 48:
                        runner.CheckTimeout();
                        // Day fraction repeat head; code 36 resumes at state 49.
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 36, 45, 49);
                        break;

                    case 49:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 11 holds the day fraction digits.
                        runner.Capture(11, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        state = 50;
                        break;

                    case 50:
                        runner.CheckTimeout();
                        // Head of the day fraction; code 38 gives it up and resumes at state 51.
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 38, 44, 51);
                        break;

                    case 51:
                        runner.CheckTimeout();
                        // Day unit 'd', then an optional underscore whose code 40 resumes at state
                        // 53, the day loop head.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != 'd')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 40);
                        state = 53;
                        break;

                    case 53:
                        runner.CheckTimeout();
                        // Head of the day part; after one pass it exits to state 54. If a later
                        // step fails, code 41 abandons the day part and resumes at 54 from the
                        // position before it, so a number without a 'd' unit is retried as hours.
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 41, 38, 54);
                        break;

                    case 54:
                        runner.CheckTimeout();
                        // Frame for the optional hour part, same shape as the day part.
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 70;
                        break;

                    case 55:
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 59;
                        break;

                    case 56:
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 43);
                        state = 58;
                        break;

                    case 58:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 59;
                        break;

                    case 59:
                        runner.CheckTimeout();
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 44, 56, 60);
                        break;

                    case 60:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 12 holds the hour integer part.
                        runner.Capture(12, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 67;
                        break;

                    case 61:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != '.')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 65;
                        break;

                    case 62:
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 46);
                        state = 64;
                        break;

                    case 64:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 65;
                        break;

                    case 65:
                        runner.CheckTimeout();
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 47, 62, 66);
                        break;

                    case 66:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 13 holds the hour fraction digits.
                        runner.Capture(13, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        state = 67;
                        break;

                    case 67:
                        runner.CheckTimeout();
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 49, 61, 68);
                        break;

                    case 68:
                        runner.CheckTimeout();
                        // Hour unit 'h', then an optional underscore whose code 51 returns to head
                        // 70.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != 'h')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 51);
                        state = 70;
                        break;

                    case 70:
                        runner.CheckTimeout();
                        // Head of the hour part; code 52 gives the hours up and resumes at state
                        // 71.
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 52, 55, 71);
                        break;

                    case 71:
                        runner.CheckTimeout();
                        // Frame for the optional minute part.
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 88;
                        break;

                    case 72:
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 76;
                        break;

                    case 73:
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 54);
                        state = 75;
                        break;

                    case 75:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 76;
                        break;

                    case 76:
                        runner.CheckTimeout();
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 55, 73, 77);
                        break;

                    case 77:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 14 holds the minute integer part.
                        runner.Capture(14, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 84;
                        break;

                    case 78:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != '.')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 82;
                        break;

                    case 79:
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 57);
                        state = 81;
                        break;

                    case 81:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 82;
                        break;

                    case 82:
                        runner.CheckTimeout();
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 58, 79, 83);
                        break;

                    case 83:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 15 holds the minute fraction digits.
                        runner.Capture(15, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        state = 84;
                        break;

                    case 84:
                        runner.CheckTimeout();
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 60, 78, 85);
                        break;

                    case 85:
                        runner.CheckTimeout();
                        // Minute unit 'm' with the same not-followed-by-'s' check as state 26. A
                        // following 's' cuts runtrack back, rolls captures back and fails, leaving
                        // "ms" for the millisecond part; code 62 leads to state 86 when no 's'
                        // follows.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != 'm')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtrack.Length - runtrackpos_local;
                        runstack_local[--runstackpos_local] = runner.Crawlpos();
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        runtrack_local[--runtrackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 62;
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != 's')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        runtrackpos_local = runtrack.Length - runstack_local[runstackpos_local++];
                        while (temp_int != runner.Crawlpos())
                        {
                            runner.Uncapture();
                        }
                        state = Backtrack;
                        break;

                    case 86:
                        runner.CheckTimeout();
                        // No 's' after 'm': the check frame is discarded and code 25 logged, then
                        // an optional underscore whose code 63 returns to head 88.
                        temp_int = runstack_local[runstackpos_local++];
                        runtrackpos_local = runtrack.Length - runstack_local[runstackpos_local++];
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 25;
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 63);
                        state = 88;
                        break;

                    case 88:
                        runner.CheckTimeout();
                        // Head of the minute part; code 64 resumes at state 89.
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 64, 72, 89);
                        break;

                    case 89:
                        runner.CheckTimeout();
                        // Frame for the optional seconds part.
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 105;
                        break;

                    case 90:
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 94;
                        break;

                    case 91:
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 66);
                        state = 93;
                        break;

                    case 93:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 94;
                        break;

                    case 94:
                        runner.CheckTimeout();
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 67, 91, 95);
                        break;

                    case 95:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 16 holds the seconds integer part.
                        runner.Capture(16, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 102;
                        break;

                    case 96:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != '.')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 100;
                        break;

                    case 97:
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 69);
                        state = 99;
                        break;

                    case 99:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 100;
                        break;

                    case 100:
                        runner.CheckTimeout();
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 70, 97, 101);
                        break;

                    case 101:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 17 holds the seconds fraction digits.
                        runner.Capture(17, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        state = 102;
                        break;

                    case 102:
                        runner.CheckTimeout();
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 72, 96, 103);
                        break;

                    case 103:
                        runner.CheckTimeout();
                        // Seconds unit 's', then an optional underscore whose code 74 returns to
                        // head 105.
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != 's')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 74);
                        state = 105;
                        break;

                    case 105:
                        runner.CheckTimeout();
                        // Head of the seconds part; code 75 resumes at state 106.
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 75, 90, 106);
                        break;

                    case 106:
                        runner.CheckTimeout();
                        // Frame for the optional millisecond part.
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 121;
                        break;

                    case 107:
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 111;
                        break;

                    case 108:
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 77);
                        state = 110;
                        break;

                    case 110:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 111;
                        break;

                    case 111:
                        runner.CheckTimeout();
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 78, 108, 112);
                        break;

                    case 112:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 18 holds the millisecond integer part.
                        runner.Capture(18, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runstack_local[--runstackpos_local] = 0;
                        runtrack_local[--runtrackpos_local] = 2;
                        runner.CheckTimeout();
                        state = 119;
                        break;

                    case 113:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture) != '.')
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = runtextpos_local;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        runstack_local[--runstackpos_local] = -1;
                        runtrack_local[--runtrackpos_local] = 1;
                        runner.CheckTimeout();
                        state = 117;
                        break;

                    case 114:
                        runner.CheckTimeout();
                        TakeOptionalUnderscore(runtext_local, runtextend, ref runtextpos_local, runtrack_local, ref runtrackpos_local, 80);
                        state = 116;
                        break;

                    case 116:
                        runner.CheckTimeout();
                        if (runtextpos_local >= runtextend || !RegexRunner.CharInClass(char.ToLower(runtext_local[runtextpos_local++], CultureInfo.InvariantCulture), DigitClass))
                        {
                            state = Backtrack;
                            break;
                        }
                        state = 117;
                        break;

                    case 117:
                        runner.CheckTimeout();
                        state = RepeatWhileProgressing(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 81, 114, 118);
                        break;

                    case 118:
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Group 19 holds the millisecond fraction digits.
                        runner.Capture(19, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        state = 119;
                        break;

                    case 119:
                        runner.CheckTimeout();
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 83, 113, 120);
                        break;

                    case 120:
                        runner.CheckTimeout();
                        // Millisecond unit: two characters, with no trailing underscore allowed.
                        if (2 > runtextend - runtextpos_local || char.ToLower(runtext_local[runtextpos_local], CultureInfo.InvariantCulture) != 'm' || char.ToLower(runtext_local[runtextpos_local + 1], CultureInfo.InvariantCulture) != 's')
                        {
                            state = Backtrack;
                            break;
                        }
                        runtextpos_local += 2;
                        state = 121;
                        break;

                    case 121:
                        runner.CheckTimeout();
                        // Head of the millisecond part; code 85 resumes at state 122.
                        state = EnterOptionalLoop(runstack_local, ref runstackpos_local, runtrack_local, ref runtrackpos_local, runtextpos_local, 85, 107, 122);
                        break;

                    case 122:
                        runner.CheckTimeout();
                        // End check: it passes only at runtextend, or one before it when that
                        // character is '\n'. For a 10-character text, position 10 passes, position
                        // 9 passes only if index 9 is '\n', and position 8 fails. Because all five
                        // parts are optional, this check is what forces them to cover the rest of
                        // the text.
                        if (runtextpos_local < runtextend - 1 || (runtextpos_local < runtextend && runtext_local[runtextpos_local] != '\n'))
                        {
                            state = Backtrack;
                            break;
                        }
                        runner.CheckTimeout();
                        temp_int = runstack_local[runstackpos_local++];
                        // Capture 0 uses the start pushed before anything else; this is the only
                        // place capture 0 is recorded.
                        runner.Capture(0, temp_int, runtextpos_local);
                        runtrack_local[--runtrackpos_local] = temp_int;
                        runtrack_local[--runtrackpos_local] = 8;
                        state = 123;
                        break;

                    case 123:
                        runner.CheckTimeout();
                        // Publishes the final position to the runner and ends the attempt.
                        runtextpos = runtextpos_local;
                        return;

                    case Backtrack:
                        // Save state local variables to instance variables
                        runtrackpos = runtrackpos_local;
                        runstackpos = runstackpos_local;
                        // Ensure there's enough room on the backtracking stacks for another state save
                        runner.EnsureStorage();
                        // Reload local variables from instance variables (which may have changed)
                        runtrackpos_local = runtrackpos;
                        runstackpos_local = runstackpos;
                        runtrack_local = runtrack;
                        runstack_local = runstack;
                        // Restore the state pushed onto the backtracking stack
                        code = runtrack_local[runtrackpos_local++];
                        // The next state is chosen before the undo step runs; the optional-loop
                        // case below may still override it with Backtrack. Codes that pop runstack
                        // rely on it holding exactly what the forward path left there.
                        state = ResumeState(code);
                        switch (code)
                        {
                            // Code 1 discards one runstack slot, such as a capture start whose
                            // capture was never made.
                            case 1:
                                runner.CheckTimeout();
                                runstackpos_local++;
                                break;

                            // Code 2 discards a two-slot frame: a loop count with its start, or a
                            // depth with a capture count.
                            case 2:
                                runner.CheckTimeout();
                                runstackpos_local += 2;
                                break;

                            // Repeat codes of the optional loops undo one pass. The count on
                            // runstack is decremented: with count 1 this gives 0, the position
                            // goes back to the start saved for the pass, code 5 is logged over the
                            // new count, and ResumeState has already chosen the loop's exit state.
                            case 3:
                            case 6:
                            case 17:
                            case 30:
                            case 38:
                            case 41:
                            case 49:
                            case 52:
                            case 60:
                            case 64:
                            case 72:
                            case 75:
                            case 83:
                            case 85:
                                runner.CheckTimeout();
                                temp_int = runstack_local[runstackpos_local++] - 1;
                                if (temp_int >= 0)
                                {
                                    runtextpos_local = runstack_local[runstackpos_local++];
                                    runtrack_local[--runtrackpos_local] = temp_int;
                                    runtrack_local[--runtrackpos_local] = 5;
                                }
                                else
                                {
                                    // A negative count means there is no pass to undo. The start
                                    // kept on runtrack is written back under the count and
                                    // unwinding continues.
                                    runstack_local[runstackpos_local] = runtrack_local[runtrackpos_local++];
                                    runstack_local[--runstackpos_local] = temp_int;
                                    state = Backtrack;
                                }
                                break;

                            // Code 5 rebuilds the loop frame on runstack from runtrack, with the
                            // start beneath and the count on top, so unwinding can reach the
                            // body's own entries.
                            case 5:
                                runner.CheckTimeout();
                                temp_int = runtrack_local[runtrackpos_local++];
                                runstack_local[--runstackpos_local] = runtrack_local[runtrackpos_local++];
                                runstack_local[--runstackpos_local] = temp_int;
                                break;

                            // Code 8 puts the capture start back on runstack for the state that
                            // popped it and removes the capture that state made.
                            case 8:
                                runner.CheckTimeout();
                                runstack_local[--runstackpos_local] = runtrack_local[runtrackpos_local++];
                                runner.Uncapture();
                                break;

                            // Give-back codes of the greedy one-character steps for the sign and
                            // the underscores. They move back to the logged position before the
                            // character and log another give-back while the count is positive.
                            // Since at most one character is ever taken, the logged count is
                            // always 0, so each step gives back once.
                            case 9:
                            case 10:
                            case 14:
                            case 20:
                            case 22:
                            case 26:
                            case 28:
                            case 32:
                            case 35:
                            case 40:
                            case 43:
                            case 46:
                            case 51:
                            case 54:
                            case 57:
                            case 63:
                            case 66:
                            case 69:
                            case 74:
                            case 77:
                            case 80:
                                runner.CheckTimeout();
                                runtextpos_local = runtrack_local[runtrackpos_local++];
                                temp_int = runtrack_local[runtrackpos_local++];
                                if (temp_int > 0)
                                {
                                    runtrack_local[--runtrackpos_local] = temp_int - 1;
                                    runtrack_local[--runtrackpos_local] = runtextpos_local - 1;
                                    runtrack_local[--runtrackpos_local] = code;
                                }
                                break;

                            // Repeat codes of the while-progressing loops: restore the position
                            // from before the last pass, drop the position that pass pushed on
                            // runstack, and log code 13 so the saved start returns to runstack
                            // later; ResumeState continues at the loop's exit.
                            case 11:
                            case 15:
                            case 33:
                            case 36:
                            case 44:
                            case 47:
                            case 55:
                            case 58:
                            case 67:
                            case 70:
                            case 78:
                            case 81:
                                runner.CheckTimeout();
                                runtextpos_local = runtrack_local[runtrackpos_local++];
                                runstackpos_local++;
                                runtrack_local[--runtrackpos_local] = 13;
                                break;

                            // Codes 13 and 29 push the logged value back on runstack, reversing a
                            // pop made by the forward path.
                            case 13:
                            case 29:
                                runner.CheckTimeout();
                                runstack_local[--runstackpos_local] = runtrack_local[runtrackpos_local++];
                                break;

                            // Branch and check markers only restore the logged position;
                            // ResumeState then picks the next branch or the accepting path after a
                            // failed 's' test.
                            case 19:
                            case 21:
                            case 23:
                            case 24:
                            case 27:
                            case 62:
                                runner.CheckTimeout();
                                runtextpos_local = runtrack_local[runtrackpos_local++];
                                break;

                            // Code 25 removes captures until their count matches the one logged
                            // when a check frame was closed.
                            case 25:
                                runner.CheckTimeout();
                                temp_int = runtrack_local[runtrackpos_local++];
                                while (temp_int != runner.Crawlpos())
                                {
                                    runner.Uncapture();
                                }
                                break;

                            // Codes one above a repeat code are logged when runtrack or runstack
                            // is too full to enter a loop body. They have nothing to undo: passing
                            // through here has already run EnsureStorage, and ResumeState sends
                            // control into the body.
                            case 4:
                            case 7:
                            case 12:
                            case 16:
                            case 18:
                            case 31:
                            case 34:
                            case 37:
                            case 39:
                            case 42:
                            case 45:
                            case 48:
                            case 50:
                            case 53:
                            case 56:
                            case 59:
                            case 61:
                            case 65:
                            case 68:
                            case 71:
                            case 73:
                            case 76:
                            case 79:
                            case 82:
                            case 84:
                            case 86:
                                break;

                            // Only code 0, the sentinel, lands here. It restores the start
                            // position, and ResumeState's default sends control to state 123.
                            default:
                                runner.CheckTimeout();
                                runtextpos_local = runtrack_local[runtrackpos_local++];
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// An attempt is allowed only at runtextbeg. From any later start this moves runtextpos to
        /// the end and reports no candidate, in line with the anchor check at the top of Go.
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
            // Sets runtrackcount, the base class's estimate for sizing its backtracking storage;
            // the helpers' room check still grows storage through EnsureStorage when needed.
            runtrackcount = 148;
        }

        // Greedily takes at most one '_' and records how much of it can be given back.
        private static void TakeOptionalUnderscore(string text, int textEnd, ref int textPos, int[] track, ref int trackPos, int backtrackCode)
        {
            // At most one character is tried. available is 1 unless the text is exhausted, in
            // which case it is 0 and the loop body never runs.
            int available = textEnd - textPos >= 1 ? 1 : textEnd - textPos;
            int remaining = available + 1;
            while (--remaining > 0)
            {
                // A character other than '_' is stepped back over, so textPos stays on it.
                if (char.ToLower(text[textPos++], CultureInfo.InvariantCulture) != '_')
                {
                    textPos--;
                    break;
                }
            }
            // Logged only when '_' was consumed. For "_x" starting at index 4: available is 1 and
            // remaining ends at 0, so count 0, position 4 and backtrackCode are pushed.
            // Backtracking returns to 4 and resumes after the underscore step, with the '_'
            // unconsumed.
            if (available > remaining)
            {
                track[--trackPos] = available - remaining - 1;
                track[--trackPos] = textPos - 1;
                track[--trackPos] = backtrackCode;
            }
        }

        // Head of a loop whose body runs at most once; returns the state to continue with.
        private static int EnterOptionalLoop(int[] stack, ref int stackPos, int[] track, ref int trackPos, int textPos, int repeatCode, int bodyState, int exitState)
        {
            // Pops the frame, count on top and start beneath. The start is logged on runtrack,
            // where code 5 and the repeat codes expect it.
            int count = stack[stackPos++];
            int start = stack[stackPos++];
            track[--trackPos] = start;
            // The body is entered only while the count is below 1, so it runs at most once. On the
            // first visit (count 0, start -1) it is entered; after one pass the count is 1 and the
            // loop exits.
            if ((start != textPos || count < 0) && count < 1)
            {
                // New frame for the pass: the entry position and count + 1, plus the repeat code
                // that can undo the pass.
                stack[--stackPos] = textPos;
                stack[--stackPos] = count + 1;
                track[--trackPos] = repeatCode;
                // Room check: if either position is at or below its threshold, repeatCode + 1 is
                // logged and Backtrack returned. Backtrack then runs EnsureStorage, and
                // ResumeState maps repeatCode + 1 to bodyState, so the body still runs.
                if (trackPos > 592 && stackPos > 444)
                {
                    return bodyState;
                }
                track[--trackPos] = repeatCode + 1;
                return Backtrack;
            }
            // Exit path: the count is logged over the start, with code 5, so that backtracking
            // rebuilds the frame.
            track[--trackPos] = count;
            track[--trackPos] = 5;
            return exitState;
        }

        // Head of a loop that repeats its body as long as the previous pass consumed input.
        private static int RepeatWhileProgressing(int[] stack, ref int stackPos, int[] track, ref int trackPos, int textPos, int repeatCode, int bodyState, int exitState)
        {
            // Pops only the start of the previous pass. The -1 pushed before the first visit
            // always differs from textPos, which forces one pass.
            int start = stack[stackPos++];
            track[--trackPos] = start;
            // The last pass advanced: log the current position, push it as the next pass's start,
            // and log the repeat code. For a pass from 6 to 8, runtrack gains 6, 8 and the repeat
            // code, and the next pass begins with 8 on runstack.
            if (start != textPos)
            {
                track[--trackPos] = textPos;
                stack[--stackPos] = textPos;
                track[--trackPos] = repeatCode;
                if (trackPos > 592 && stackPos > 444)
                {
                    return bodyState;
                }
                track[--trackPos] = repeatCode + 1;
                return Backtrack;
            }
            // The last pass consumed nothing: code 13 over the logged start, so backtracking puts
            // the start back on runstack before going further.
            track[--trackPos] = 13;
            return exitState;
        }

        // Maps a backtracking code to the state that resumes matching.
        private static int ResumeState(int code)
        {
            // Maps each backtracking code to the state that continues after its undo step. A
            // repeat code maps to its loop's exit, repeatCode + 1 to the loop body, a give-back
            // code to the state after its greedy step, and a marker code to the next branch.
            switch (code)
            {
                // These codes only undo work, so unwinding goes on with the next entry on
                // runtrack.
                case 1:
                case 2:
                case 5:
                case 8:
                case 13:
                case 25:
                case 29:
                    return Backtrack;
                // Each pair below is fixed by the states that log the code; renumbering a state
                // means changing its entry here and every push of its codes.
                case 3: return 2;
                case 4: return 0;
                case 6: return 5;
                case 7: return 3;
                case 9: return 7;
                case 10: return 10;
                case 11: return 12;
                case 12: return 8;
                case 14: return 16;
                case 15: return 18;
                case 16: return 14;
                case 17: return 20;
                case 18: return 13;
                case 19: return 23;
                case 20: return 22;
                case 21: return 26;
                case 22: return 25;
                case 23: return 30;
                case 24: return 27;
                case 26: return 29;
                case 27: return 33;
                case 28: return 32;
                case 30: return 37;
                case 31: return 35;
                case 32: return 41;
                case 33: return 43;
                case 34: return 39;
                case 35: return 47;
                case 36: return 49;
                case 37: return 45;
                case 38: return 51;
                case 39: return 44;
                case 40: return 53;
                case 41: return 54;
                case 42: return 38;
                case 43: return 58;
                case 44: return 60;
                case 45: return 56;
                case 46: return 64;
                case 47: return 66;
                case 48: return 62;
                case 49: return 68;
                case 50: return 61;
                case 51: return 70;
                case 52: return 71;
                case 53: return 55;
                case 54: return 75;
                case 55: return 77;
                case 56: return 73;
                case 57: return 81;
                case 58: return 83;
                case 59: return 79;
                case 60: return 85;
                case 61: return 78;
                case 62: return 86;
                case 63: return 88;
                case 64: return 89;
                case 65: return 72;
                case 66: return 93;
                case 67: return 95;
                case 68: return 91;
                case 69: return 99;
                case 70: return 101;
                case 71: return 97;
                case 72: return 103;
                case 73: return 96;
                case 74: return 105;
                case 75: return 106;
                case 76: return 90;
                case 77: return 110;
                case 78: return 112;
                case 79: return 108;
                case 80: return 116;
                case 81: return 118;
                case 82: return 114;
                case 83: return 120;
                case 84: return 113;
                case 85: return 122;
                case 86: return 107;
                // Only code 0, the sentinel, reaches this; state 123 ends the attempt.
                default: return 123;
            }
        }
    }
}
