/*
 * Tests whether a whole string matches ^(?<InternationalCounter>%?C)\s*(?<Byte>(\d(_?\d)*))$
 * without regard to case, such as "%C 12_5" or "c7". InternationalCounter_Byte sets the pattern,
 * options, group names and factory, and the Regex base takes runners from
 * InternationalCounter_ByteFactory36. In each runner, FindFirstChar allows only the start of the
 * input, and Go walks the text as a state machine. Going forward, Go pushes undo codes onto the
 * track array and group start positions onto the stack array. On failure, the backtrack state pops
 * the newest code and resumes at the choice it recorded. The group numbers passed to Capture must
 * match the numbers registered in the constructor.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Runs one anchored match attempt, keeping all backtracking state in the runtrack and runstack
    /// arrays inherited from RegexRunner.
    /// </summary>
    internal class InternationalCounter_ByteRunner36 : RegexRunner
    {
        /// <summary>
        /// States of the loop in Go; StateBacktrack is the switch's default branch, so any state
        /// value not listed here also backtracks.
        /// </summary>
        private const int StateAfterPercent = 1;
        private const int StateAfterWhitespace = 2;
        private const int StateDigitGroup = 3;
        private const int StateDigitAfterUnderscore = 4;
        private const int StateCheckGroupEnd = 5;
        private const int StateAfterDigits = 6;
        private const int StateSuccess = 7;
        private const int StateBacktrack = 8;

        #region RegexRunner-Members
        /// <summary>
        /// Starts at runtextpos and drives the state loop until StateSuccess returns; a failed
        /// match also ends there, after unwinding to the bottom track entry.
        /// </summary>
        protected override void Go()
        {
            int loopCount = 0;
            // Base fields are copied into locals for speed and must be written back before
            // EnsureStorage can resize the arrays.
            string text = this.runtext;
            int textBeg = this.runtextbeg;
            int textEnd = this.runtextend;
            int textPos = this.runtextpos;
            int[] track = this.runtrack;
            int trackPos = this.runtrackpos;
            int[] stack = this.runstack;
            int stackPos = this.runstackpos;
            // value and count carry loop counters between states and into the records pushed for
            // backtracking.
            int value = 0;
            int count = 0;
            int state;

            CheckTimeout();
            // Bottom track entry, code 0 under the start position: popping it restores the start
            // and returns without ever recording group 0.
            track[--trackPos] = textPos;
            track[--trackPos] = 0;
            CheckTimeout();
            // Start of group 0, read back only when the $ test passes.
            stack[--stackPos] = textPos;
            track[--trackPos] = 1;
            CheckTimeout();
            // ^ anchor: any start past runtextbeg fails at once.
            if (textPos > textBeg)
            {
                state = StateBacktrack;
            }
            else
            {
                CheckTimeout();
                // Start of group 3 (InternationalCounter), popped once C has matched.
                stack[--stackPos] = textPos;
                track[--trackPos] = 1;
                CheckTimeout();
                // Caps the optional % at one character, or zero on empty input, where the loop
                // body never runs.
                count = textEnd - textPos;
                if (count >= 1)
                {
                    count = 1;
                }
                value = count + 1;
                while (--value > 0)
                {
                    if (char.ToLower(text[textPos++], CultureInfo.InvariantCulture) != '%')
                    {
                        textPos--;
                        break;
                    }
                }
                // When % was taken, code 2 records how to give it back. For "%C1": count 1, value
                // 0, so it pushes 0 retries left and position 0.
                if (count > value)
                {
                    track[--trackPos] = count - value - 1;
                    track[--trackPos] = textPos - 1;
                    track[--trackPos] = 2;
                }
                state = StateAfterPercent;
            }

            while (true)
            {
                switch (state)
                {
                    case StateAfterPercent:
                        CheckTimeout();
                        // IgnoreCase is done by lowering with the invariant culture and comparing
                        // with 'c', so "C" and "c" both pass.
                        if (textPos >= textEnd || char.ToLower(text[textPos++], CultureInfo.InvariantCulture) != 'c')
                        {
                            state = StateBacktrack;
                            break;
                        }
                        CheckTimeout();
                        value = stack[stackPos++];
                        // Group 3 spans from the stacked start to just after C; the start value
                        // and code 3 let backtracking undo this capture.
                        Capture(3, value, textPos);
                        track[--trackPos] = value;
                        track[--trackPos] = 3;
                        CheckTimeout();
                        // Greedy run over up to all remaining characters that pass the class test.
                        value = (count = textEnd - textPos) + 1;
                        while (--value > 0)
                        {
                            char c = char.ToLower(text[textPos++], CultureInfo.InvariantCulture);
                            loopCount++;
                            // Checks the timeout only every 2000 characters, so that long inputs
                            // do not pay for a check on each character.
                            if (loopCount % 2000 == 0)
                            {
                                CheckTimeout();
                            }
                            if (!CharInClass(c, "\0\0\u0001d"))
                            {
                                textPos--;
                                break;
                            }
                        }
                        // Code 4 lets backtracking return the run one character at a time.
                        // Example: a run of 3 stores 2 more retries, with the position after the
                        // second character.
                        if (count > value)
                        {
                            track[--trackPos] = count - value - 1;
                            track[--trackPos] = textPos - 1;
                            track[--trackPos] = 4;
                        }
                        state = StateAfterWhitespace;
                        break;

                    case StateAfterWhitespace:
                        CheckTimeout();
                        // Two starts are pushed, one for group 4 (Byte) and then one for group 1,
                        // and each is paired with undo code 1.
                        stack[--stackPos] = textPos;
                        track[--trackPos] = 1;
                        CheckTimeout();
                        stack[--stackPos] = textPos;
                        track[--trackPos] = 1;
                        CheckTimeout();
                        // The first required character of Byte; end of input or a failing class
                        // test means backtrack.
                        if (textPos >= textEnd || !CharInClass(char.ToLower(text[textPos++], CultureInfo.InvariantCulture), "\0\0\u0001\t"))
                        {
                            state = StateBacktrack;
                            break;
                        }
                        CheckTimeout();
                        // -1 can never equal textPos, so the first pass through StateCheckGroupEnd
                        // always attempts the repeated part.
                        stack[--stackPos] = -1;
                        track[--trackPos] = 1;
                        CheckTimeout();
                        state = StateCheckGroupEnd;
                        break;

                    // One attempt at the repeated part; its start is pushed for group 2.
                    case StateDigitGroup:
                        CheckTimeout();
                        stack[--stackPos] = textPos;
                        track[--trackPos] = 1;
                        CheckTimeout();
                        // The optional underscore is handled like the optional %, with code 5 for
                        // giving it back.
                        count = textEnd - textPos;
                        if (count >= 1)
                        {
                            count = 1;
                        }
                        value = count + 1;
                        while (--value > 0)
                        {
                            if (char.ToLower(text[textPos++], CultureInfo.InvariantCulture) != '_')
                            {
                                textPos--;
                                break;
                            }
                        }
                        if (count > value)
                        {
                            track[--trackPos] = count - value - 1;
                            track[--trackPos] = textPos - 1;
                            track[--trackPos] = 5;
                        }
                        state = StateDigitAfterUnderscore;
                        break;

                    case StateDigitAfterUnderscore:
                        CheckTimeout();
                        // A required character must follow any underscore, so "1__2" and a
                        // trailing "_" fail here.
                        if (textPos >= textEnd || !CharInClass(char.ToLower(text[textPos++], CultureInfo.InvariantCulture), "\0\0\u0001\t"))
                        {
                            state = StateBacktrack;
                            break;
                        }
                        CheckTimeout();
                        value = stack[stackPos++];
                        // Group 2 holds the latest successful repetition, such as "_5" in "12_5".
                        Capture(2, value, textPos);
                        track[--trackPos] = value;
                        track[--trackPos] = 3;
                        state = StateCheckGroupEnd;
                        break;

                    case StateCheckGroupEnd:
                        {
                            CheckTimeout();
                            // The stacked value is where the last repetition began. If it equals
                            // textPos, that repetition matched nothing, and the loop stops instead
                            // of looping forever.
                            int groupStart = stack[stackPos++];
                            value = groupStart;
                            track[--trackPos] = value;
                            if (groupStart != textPos)
                            {
                                // Records the position for code 6, which on failure of the next
                                // repetition restores it and moves on to the $ test.
                                track[--trackPos] = textPos;
                                stack[--stackPos] = textPos;
                                track[--trackPos] = 6;
                                // Another repetition is tried only with room to spare in both
                                // arrays. Otherwise code 7 is pushed so the backtrack branch first
                                // calls EnsureStorage and then resumes StateDigitGroup.
                                if (trackPos > 64 && stackPos > 48)
                                {
                                    state = StateDigitGroup;
                                    break;
                                }
                                track[--trackPos] = 7;
                                state = StateBacktrack;
                                break;
                            }
                            // An empty repetition goes straight on; code 8 puts the popped start
                            // back on the stack if this path later fails.
                            track[--trackPos] = 8;
                            state = StateAfterDigits;
                            break;
                        }

                    case StateAfterDigits:
                        CheckTimeout();
                        // Pops in reverse push order: the start of group 1 first, then Byte (group
                        // 4), then group 0.
                        value = stack[stackPos++];
                        Capture(1, value, textPos);
                        track[--trackPos] = value;
                        track[--trackPos] = 3;
                        CheckTimeout();
                        value = stack[stackPos++];
                        Capture(4, value, textPos);
                        track[--trackPos] = value;
                        track[--trackPos] = 3;
                        CheckTimeout();
                        // $ passes at the end of input or before one final '\n'. For "C5\n",
                        // textPos 2 and textEnd 3 pass, and group 0 ends before the newline.
                        if (textPos < textEnd - 1 || (textPos < textEnd && text[textPos] != '\n'))
                        {
                            state = StateBacktrack;
                            break;
                        }
                        CheckTimeout();
                        value = stack[stackPos++];
                        Capture(0, value, textPos);
                        track[--trackPos] = value;
                        track[--trackPos] = 3;
                        state = StateSuccess;
                        break;

                    case StateSuccess:
                        CheckTimeout();
                        // Hands the end position back to the base class, which reads the captures
                        // to decide the result.
                        this.runtextpos = textPos;
                        return;

                    default:
                        // EnsureStorage may replace the arrays, so positions are stored first and
                        // the locals are reloaded afterward.
                        this.runtrackpos = trackPos;
                        this.runstackpos = stackPos;
                        EnsureStorage();
                        trackPos = this.runtrackpos;
                        stackPos = this.runstackpos;
                        track = this.runtrack;
                        stack = this.runstack;
                        // Each code undoes one forward step, and every code pushed above is
                        // followed by the number of values it pushed.
                        switch (track[trackPos++])
                        {
                            // Code 1 drops one stack entry pushed on the forward path.
                            case 1:
                                CheckTimeout();
                                stackPos++;
                                break;
                            case 2:
                                CheckTimeout();
                                textPos = track[trackPos++];
                                value = track[trackPos++];
                                // Retries with one fewer optional character; when value reaches 0,
                                // the record is not pushed again.
                                if (value > 0)
                                {
                                    track[--trackPos] = value - 1;
                                    track[--trackPos] = textPos - 1;
                                    track[--trackPos] = 2;
                                }
                                state = StateAfterPercent;
                                break;
                            // Code 3 puts the group start back on the stack and removes the latest
                            // capture.
                            case 3:
                                CheckTimeout();
                                stack[--stackPos] = track[trackPos++];
                                Uncapture();
                                break;
                            case 4:
                                CheckTimeout();
                                textPos = track[trackPos++];
                                value = track[trackPos++];
                                if (value > 0)
                                {
                                    track[--trackPos] = value - 1;
                                    track[--trackPos] = textPos - 1;
                                    track[--trackPos] = 4;
                                }
                                state = StateAfterWhitespace;
                                break;
                            case 5:
                                CheckTimeout();
                                textPos = track[trackPos++];
                                value = track[trackPos++];
                                if (value > 0)
                                {
                                    track[--trackPos] = value - 1;
                                    track[--trackPos] = textPos - 1;
                                    track[--trackPos] = 5;
                                }
                                state = StateDigitAfterUnderscore;
                                break;
                            // Code 6 ends the repeated part at the saved position, drops the
                            // pending marker and continues at StateAfterDigits.
                            case 6:
                                CheckTimeout();
                                textPos = track[trackPos++];
                                stackPos++;
                                track[--trackPos] = 8;
                                state = StateAfterDigits;
                                break;
                            // Code 7 is reached only after EnsureStorage has grown the arrays.
                            case 7:
                                state = StateDigitGroup;
                                break;
                            case 8:
                                CheckTimeout();
                                stack[--stackPos] = track[trackPos++];
                                break;
                            // Code 0 lands here: the start position is restored and Go returns
                            // without a match.
                            default:
                                CheckTimeout();
                                textPos = track[trackPos++];
                                state = StateSuccess;
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Any start past runtextbeg moves runtextpos to the end and returns false, so at most one
        /// attempt is made, at the beginning.
        /// </summary>
        protected override bool FindFirstChar()
        {
            if (this.runtextpos > this.runtextbeg)
            {
                this.runtextpos = this.runtextend;
                return false;
            }
            return true;
        }
        #endregion
        #region Regex-Konstanten
        /// <summary>
        /// The base class sizes the initial track and stack arrays from this count.
        /// </summary>
        protected override void InitTrackCount()
        {
            this.runtrackcount = 16;
        }

        public InternationalCounter_ByteRunner36()
        {
        }
        #endregion
    }
    #region Regex-Klasse
    internal class InternationalCounter_ByteFactory36 : RegexRunnerFactory
    {
        /// <summary>
        /// Gives each runner its own track and stack arrays.
        /// </summary>
        protected override RegexRunner CreateInstance()
        {
            return new InternationalCounter_ByteRunner36();
        }

        public InternationalCounter_ByteFactory36()
        {
        }
    }
    #endregion

    public class InternationalCounter_Byte : Regex
    {
    #region Regex-Konstanten
        /// <summary>
        /// Fills the protected Regex fields directly instead of parsing the pattern through the
        /// public constructor.
        /// </summary>
        public InternationalCounter_Byte()
        {
            this.pattern = "^(?<InternationalCounter>%?C)\\s*(?<Byte>(\\d(_?\\d)*))$";
            // These options are what the runner's lowercase comparisons implement.
            this.roptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
            // -10000 ticks is minus one millisecond, the value of Regex.InfiniteMatchTimeout, so
            // by default no timeout applies.
            this.internalMatchTimeout = TimeSpan.FromTicks(-10000L);
            this.factory = new InternationalCounter_ByteFactory36();
            // Names and numbers must agree with Go: group 3 is InternationalCounter and group 4 is
            // Byte, while 1 and 2 are the unnamed groups.
            this.capnames = new Hashtable();
            this.capnames.Add("2", 2);
            this.capnames.Add("1", 1);
            this.capnames.Add("0", 0);
            this.capnames.Add("InternationalCounter", 3);
            this.capnames.Add("Byte", 4);
            // Indexed by group number, giving each group's name.
            this.capslist = new string[5]
            {
            "0",
            "1",
            "2",
            "InternationalCounter",
            "Byte"
            };
            this.capsize = 5;
            this.InitializeReferences();
        }

        public InternationalCounter_Byte(TimeSpan matchTimeout)
            : this()
        {
            // ValidateMatchTimeout throws ArgumentOutOfRangeException for a negative or too large
            // value other than the infinite one.
            ValidateMatchTimeout(matchTimeout);
            internalMatchTimeout = matchTimeout;
        }
        #endregion
    }
}
