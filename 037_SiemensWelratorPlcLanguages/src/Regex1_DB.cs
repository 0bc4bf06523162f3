/*
 * Tests whether a whole string matches ^(?<GermanCounter>%?Z)\s*(?<Byte>(\d(_?\d)*))$ without
 * regard to case, such as "%Z 12_5" or "z7". GermanCounter_Byte sets the pattern, options, group
 * names and factory, and the Regex base takes runners from GermanCounter_ByteFactory35. In each
 * runner, FindFirstChar allows only the start of the input, and Go walks the text as a state
 * machine. Going forward, Go pushes undo codes onto the track array and group starts onto the
 * stack array. The backtrack state pops the newest code and resumes at the recorded choice, and
 * the group numbers passed to Capture must match those registered in the constructor.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Runs one anchored match attempt, keeping its backtracking state in the inherited runtrack
    /// and runstack arrays.
    /// </summary>
    internal class GermanCounter_ByteRunner35 : RegexRunner
    {
        /// <summary>
        /// States of the loop in Go; StateBacktrack falls to the switch's default branch, as would
        /// any unlisted value.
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
        /// Starts at runtextpos and loops until StateSuccess returns; a failed match also returns
        /// there, after unwinding to the bottom track entry.
        /// </summary>
        protected override void Go()
        {
            int loopCount = 0;
            // Base fields are copied into locals and must be written back before EnsureStorage may
            // resize the arrays.
            string text = this.runtext;
            int textBeg = this.runtextbeg;
            int textEnd = this.runtextend;
            int textPos = this.runtextpos;
            int[] track = this.runtrack;
            int trackPos = this.runtrackpos;
            int[] stack = this.runstack;
            int stackPos = this.runstackpos;
            // value and count pass loop counters between states and into backtracking records.
            int value = 0;
            int count = 0;
            int state;

            CheckTimeout();
            // Bottom track entry, code 0 under the start position: popping it restores the start
            // and returns without recording group 0.
            track[--trackPos] = textPos;
            track[--trackPos] = 0;
            CheckTimeout();
            // Start of group 0, used only when the $ test succeeds.
            stack[--stackPos] = textPos;
            track[--trackPos] = 1;
            CheckTimeout();
            // ^ anchor: any start past runtextbeg fails immediately.
            if (textPos > textBeg)
            {
                state = StateBacktrack;
            }
            else
            {
                CheckTimeout();
                // Start of group 3 (GermanCounter), popped once Z has matched.
                stack[--stackPos] = textPos;
                track[--trackPos] = 1;
                CheckTimeout();
                // Caps the optional % at one character, or zero on empty input, where the loop
                // never runs.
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
                // When % was taken, code 2 records how to drop it. For "%Z1": count 1, value 0, so
                // it pushes 0 retries left and position 0.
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
                        // Lowering with the invariant culture and comparing with 'z' makes "Z" and
                        // "z" both match.
                        if (textPos >= textEnd || char.ToLower(text[textPos++], CultureInfo.InvariantCulture) != 'z')
                        {
                            state = StateBacktrack;
                            break;
                        }
                        CheckTimeout();
                        value = stack[stackPos++];
                        // Group 3 runs from the stacked start to just past Z; the start and code 3
                        // let backtracking undo it.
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
                            // Checks the timeout every 2000 characters instead of on each one.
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
                        // Example: a run of 3 stores 2 retries and the position after the second
                        // character.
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
                        // Pushes the starts of group 4 (Byte) and then group 1, each paired with
                        // undo code 1.
                        stack[--stackPos] = textPos;
                        track[--trackPos] = 1;
                        CheckTimeout();
                        stack[--stackPos] = textPos;
                        track[--trackPos] = 1;
                        CheckTimeout();
                        // First required character of Byte; end of input or a failing class test
                        // means backtrack.
                        if (textPos >= textEnd || !CharInClass(char.ToLower(text[textPos++], CultureInfo.InvariantCulture), "\0\0\u0001\t"))
                        {
                            state = StateBacktrack;
                            break;
                        }
                        CheckTimeout();
                        // -1 never equals textPos, so the first pass through StateCheckGroupEnd
                        // always attempts the repeated part.
                        stack[--stackPos] = -1;
                        track[--trackPos] = 1;
                        CheckTimeout();
                        state = StateCheckGroupEnd;
                        break;

                    // One attempt at the repeated part, starting with its group 2 start position.
                    case StateDigitGroup:
                        CheckTimeout();
                        stack[--stackPos] = textPos;
                        track[--trackPos] = 1;
                        CheckTimeout();
                        // The optional underscore works like the optional %, with code 5 for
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
                        // A required character must follow any underscore, so a trailing "_" or
                        // "__" fails.
                        if (textPos >= textEnd || !CharInClass(char.ToLower(text[textPos++], CultureInfo.InvariantCulture), "\0\0\u0001\t"))
                        {
                            state = StateBacktrack;
                            break;
                        }
                        CheckTimeout();
                        value = stack[stackPos++];
                        // Group 2 keeps only the latest successful repetition, such as "_5" in
                        // "12_5".
                        Capture(2, value, textPos);
                        track[--trackPos] = value;
                        track[--trackPos] = 3;
                        state = StateCheckGroupEnd;
                        break;

                    case StateCheckGroupEnd:
                        {
                            CheckTimeout();
                            // Start of the last repetition: if it equals textPos, that repetition
                            // was empty, and the loop stops to avoid spinning.
                            int groupStart = stack[stackPos++];
                            value = groupStart;
                            track[--trackPos] = value;
                            if (groupStart != textPos)
                            {
                                // Saved for code 6, which restores this position if the next
                                // repetition fails.
                                track[--trackPos] = textPos;
                                stack[--stackPos] = textPos;
                                track[--trackPos] = 6;
                                // Another repetition is tried only with room left in both arrays.
                                // Otherwise code 7 makes the backtrack branch call EnsureStorage
                                // first and then resume StateDigitGroup.
                                if (trackPos > 64 && stackPos > 48)
                                {
                                    state = StateDigitGroup;
                                    break;
                                }
                                track[--trackPos] = 7;
                                state = StateBacktrack;
                                break;
                            }
                            // An empty repetition moves on; code 8 restores the popped start if
                            // this path later fails.
                            track[--trackPos] = 8;
                            state = StateAfterDigits;
                            break;
                        }

                    case StateAfterDigits:
                        CheckTimeout();
                        // Pops in reverse push order: group 1's start, then Byte (group 4), then
                        // group 0.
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
                        // $ passes at the end of input or before one final '\n'. For "Z5\n",
                        // textPos 2 and textEnd 3 pass, and group 0 excludes the newline.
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
                        // Returns the end position to the base class, which reads the captures to
                        // decide the result.
                        this.runtextpos = textPos;
                        return;

                    default:
                        // Positions are stored before EnsureStorage and the locals are reloaded
                        // after, since the arrays may be replaced.
                        this.runtrackpos = trackPos;
                        this.runstackpos = stackPos;
                        EnsureStorage();
                        trackPos = this.runtrackpos;
                        stackPos = this.runstackpos;
                        track = this.runtrack;
                        stack = this.runstack;
                        // Each code undoes one forward step; the values it pushed sit just above
                        // it.
                        switch (track[trackPos++])
                        {
                            // Code 1 discards one forward stack push.
                            case 1:
                                CheckTimeout();
                                stackPos++;
                                break;
                            case 2:
                                CheckTimeout();
                                textPos = track[trackPos++];
                                value = track[trackPos++];
                                // Retries with one fewer optional character, and stops pushing the
                                // record once value reaches 0.
                                if (value > 0)
                                {
                                    track[--trackPos] = value - 1;
                                    track[--trackPos] = textPos - 1;
                                    track[--trackPos] = 2;
                                }
                                state = StateAfterPercent;
                                break;
                            // Code 3 restores the group start on the stack and removes the latest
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
                            // pending marker and goes on to StateAfterDigits.
                            case 6:
                                CheckTimeout();
                                textPos = track[trackPos++];
                                stackPos++;
                                track[--trackPos] = 8;
                                state = StateAfterDigits;
                                break;
                            // Code 7 is reached only once EnsureStorage has grown the arrays.
                            case 7:
                                state = StateDigitGroup;
                                break;
                            case 8:
                                CheckTimeout();
                                stack[--stackPos] = track[trackPos++];
                                break;
                            // Code 0 lands here: the start position is restored and Go returns
                            // with no match.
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
        /// A start past runtextbeg moves runtextpos to the end and returns false, limiting matching
        /// to one attempt at the beginning.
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

        public GermanCounter_ByteRunner35()
        {
        }
        #endregion
    }
    #region Regex-Klasse
    internal class GermanCounter_ByteFactory35 : RegexRunnerFactory
    {
        /// <summary>
        /// Gives each runner its own track and stack arrays.
        /// </summary>
        protected override RegexRunner CreateInstance()
        {
            return new GermanCounter_ByteRunner35();
        }

        public GermanCounter_ByteFactory35()
        {
        }
    }
    #endregion

    public class GermanCounter_Byte : Regex
    {
    #region Regex-Konstanten
        /// <summary>
        /// Fills the protected Regex fields directly instead of having the pattern parsed.
        /// </summary>
        public GermanCounter_Byte()
        {
            this.pattern = "^(?<GermanCounter>%?Z)\\s*(?<Byte>(\\d(_?\\d)*))$";
            // The runner's lowercase comparisons implement these options.
            this.roptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
            // -10000 ticks is minus one millisecond, equal to Regex.InfiniteMatchTimeout, so no
            // timeout applies by default.
            this.internalMatchTimeout = TimeSpan.FromTicks(-10000L);
            this.factory = new GermanCounter_ByteFactory35();
            // Must agree with Go: group 3 is GermanCounter and group 4 is Byte, while 1 and 2 are
            // unnamed; insertion order does not matter in a Hashtable.
            this.capnames = new Hashtable();
            this.capnames.Add("2", 2);
            this.capnames.Add("GermanCounter", 3);
            this.capnames.Add("0", 0);
            this.capnames.Add("1", 1);
            this.capnames.Add("Byte", 4);
            // Indexed by group number, giving each group's name.
            this.capslist = new string[5]
            {
            "0",
            "1",
            "2",
            "GermanCounter",
            "Byte"
            };
            this.capsize = 5;
            this.InitializeReferences();
        }

        public GermanCounter_Byte(TimeSpan matchTimeout)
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
