/*
 * Matches text like LDT#1-2-3-4:5:6.7 or LDATE_AND_TIME#1-2-3-4:5:6 against the whole input,
 * ignoring case, and records the keyword and each numeric field as a capture. Go runs a state
 * machine over Step, where each forward step consumes text and pushes undo records onto runtrack
 * and saved positions onto runstack. Any failing step switches to Backtrack, whose handler Unwind
 * pops the newest record's code and resumes at the matching step. The shared `group` index selects
 * the separator, the capture number (group + 2) and the backtracking code table for the digit
 * group currently being matched.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages 
{
    internal class LDT_Year_Month_Day__Hour_Minute_Second_MillisecondRunner48 : RegexRunner
    {
        // Character class for a single decimal digit.
        private const string DigitClass = "\0\0\u0001\t";

        // Separators that follow the year, month, day, hour and minute groups.
        private const string Separators = "---::";

        // Index of the millisecond group in the code tables below.
        private const int FractionGroup = 6;

        // Backtracking codes of the digit groups 2 to 8, indexed by group - 2.
        private static readonly int[] UnderscoreCodes = { 4, 8, 11, 14, 17, 20, 24 };
        /// <summary>
        /// Popped when a further loop iteration fails: the position before that iteration is
        /// restored and the digit group is closed.
        /// </summary>
        private static readonly int[] RepeatCodes = { 5, 9, 12, 15, 18, 21, 25 };
        /// <summary>
        /// Pushed when storage runs low mid-loop; Unwind grows storage first and then resumes the
        /// underscore step.
        /// </summary>
        private static readonly int[] LoopCodes = { 6, 10, 13, 16, 19, 22, 26 };

        /// <summary>
        /// Backtrack has no case of its own in Go and falls to the default branch, which calls
        /// Unwind.
        /// </summary>
        private enum Step
        {
            Begin,
            LongKeyword,
            Keyword,
            UnderscoreLoop,
            Digit,
            Branch,
            GroupDone,
            Fraction,
            BranchCount,
            End,
            Backtrack,
            Fail
        }

        protected override void Go()
        {
            string text = runtext;
            int end = runtextend;
            int pos = runtextpos;
            int group = 0;
            Step step = Step.Begin;

            while (true)
            {
                // Polls the match timeout once per state transition, so long backtracking still
                // honours it.
                CheckTimeout();

                switch (step)
                {
                    case Step.Begin:
                        step = MatchKeyword(text, end, ref pos);
                        break;

                    case Step.LongKeyword:
                        step = MatchLiteral(text, end, ref pos, "ate_and_time") ? Step.Keyword : Step.Backtrack;
                        break;

                    case Step.Keyword:
                        step = CaptureKeyword(text, end, ref pos, ref group);
                        break;

                    case Step.UnderscoreLoop:
                        MatchUnderscore(text, end, ref pos, group);
                        step = Step.Digit;
                        break;

                    case Step.Digit:
                        // The post-increment consumes a character even when it is not a digit, but
                        // every retry path resets pos from a saved track value.
                        step = (pos < end && IsDigit(text[pos++])) ? Step.Branch : Step.Backtrack;
                        break;

                    case Step.Branch:
                        step = LoopBranch(pos, group);
                        break;

                    case Step.GroupDone:
                        step = CompleteGroup(text, end, ref pos, ref group);
                        break;

                    case Step.Fraction:
                        step = MatchFraction(text, end, ref pos, ref group);
                        break;

                    case Step.BranchCount:
                        step = CountFraction(pos);
                        break;

                    case Step.End:
                        if (MatchEnd(text, end, pos))
                        {
                            runtextpos = pos;
                            return;
                        }
                        step = Step.Backtrack;
                        break;

                    case Step.Fail:
                        // The bottom track record, below the sentinel code 0, holds the starting
                        // position, so a failed match leaves runtextpos where it began.
                        runtextpos = PopTrack();
                        return;

                    default:
                        step = Unwind(ref pos, ref group);
                        break;
                }
            }
        }

        // ^ then "LD" followed by "T" or, on backtracking, "ATE_AND_TIME".
        private Step MatchKeyword(string text, int end, ref int pos)
        {
            // Sentinel pair: code 0 is in no table, so Unwind reaching it returns Fail.
            PushTrack(pos);
            PushTrack(0);
            // Start of capture 0, the whole match, popped by CaptureGroup in MatchEnd.
            PushStack(pos);
            PushTrack(1);
            if (pos > runtextbeg)
            {
                return Step.Backtrack;
            }

            // Start of capture 1, the keyword; code 1 drops it again on backtracking.
            PushStack(pos);
            PushTrack(1);
            if (!MatchLiteral(text, end, ref pos, "ld"))
            {
                return Step.Backtrack;
            }

            // Saves the position after "ld" so that code 2 can retry there with "ate_and_time",
            // giving "ldate_and_time".
            PushTrack(pos);
            PushTrack(2);
            if (pos >= end || Lower(text[pos++]) != 't')
            {
                return Step.Backtrack;
            }
            return Step.Keyword;
        }

        // Captures the keyword, matches "#" and starts the year group.
        private Step CaptureKeyword(string text, int end, ref int pos, ref int group)
        {
            CaptureGroup(1, pos);
            if (pos >= end || Lower(text[pos++]) != '#')
            {
                return Step.Backtrack;
            }
            // Index 0 is the year group, which becomes capture 2.
            group = 0;
            return StartGroup(text, end, ref pos);
        }

        // Opens a digit group: one digit, then the (?:_?\d)* loop.
        private Step StartGroup(string text, int end, ref int pos)
        {
            // Start position for this group's capture; the -1 pushed below is the loop mark, which
            // never equals a real position and so forces the first iteration.
            PushStack(pos);
            PushTrack(1);
            if (pos >= end || !IsDigit(text[pos++]))
            {
                return Step.Backtrack;
            }
            PushStack(-1);
            PushTrack(1);
            return Step.Branch;
        }

        // Greedy _? inside the digit loop.
        private void MatchUnderscore(string text, int end, ref int pos, int group)
        {
            // available is 0 or 1, so at most one underscore is taken; at the end of input the
            // loop body never runs and nothing is recorded.
            int available = Math.Min(end - pos, 1);
            int remaining = available + 1;
            while (--remaining > 0)
            {
                if (Lower(text[pos++]) != '_')
                {
                    pos--;
                    break;
                }
            }

            // True only when an underscore was consumed, because remaining then drops to 0 against
            // available 1. The record stores count 0 and the underscore's own position, so
            // backtracking retries the digit without it.
            if (available > remaining)
            {
                PushTrack(available - remaining - 1);
                PushTrack(pos - 1);
                PushTrack(UnderscoreCodes[group]);
            }
        }

        // Decides whether the digit loop runs again.
        private Step LoopBranch(int pos, int group)
        {
            // mark is the position at the start of the previous iteration; it is pushed back onto
            // the track for code 7 to restore.
            int mark = PopStack();
            PushTrack(mark);
            // Every iteration consumes at least one digit, so this branch keeps the loop greedy;
            // the group normally ends only through a RepeatCodes record when a later iteration
            // fails.
            if (mark != pos)
            {
                PushTrack(pos);
                PushStack(pos);
                PushTrack(RepeatCodes[group]);
                if (HasRoom())
                {
                    return Step.UnderscoreLoop;
                }
                PushTrack(LoopCodes[group]);
                return Step.Backtrack;
            }
            PushTrack(7);
            return Step.GroupDone;
        }

        // Captures a finished digit group and moves on to the next part.
        private Step CompleteGroup(string text, int end, ref int pos, ref int group)
        {
            // Pops the start pushed by StartGroup. Separators has five characters, so groups 0 to
            // 4 are each followed by a separator and group 5, the seconds, is not.
            CaptureGroup(group + 2, pos);
            if (group < Separators.Length)
            {
                if (pos >= end || Lower(text[pos++]) != Separators[group])
                {
                    return Step.Backtrack;
                }
                group++;
                return StartGroup(text, end, ref pos);
            }

            // Reached only after the seconds group: sets up mark -1 and count 0 for the optional
            // fraction. After the fraction group (index 6) this is skipped, because
            // CountFraction's entries are already on the stack.
            if (group == Separators.Length)
            {
                PushStack(-1);
                PushStack(0);
                PushTrack(23);
            }
            return Step.BranchCount;
        }

        // "." followed by the millisecond digits.
        private Step MatchFraction(string text, int end, ref int pos, ref int group)
        {
            if (pos >= end || Lower(text[pos++]) != '.')
            {
                return Step.Backtrack;
            }
            // The fraction group reuses StartGroup and the digit loop; its capture number is 8.
            group = FractionGroup;
            return StartGroup(text, end, ref pos);
        }

        // The millisecond part is optional.
        private Step CountFraction(int pos)
        {
            int count = PopStack();
            int mark = PopStack();
            PushTrack(mark);
            // Example: first entry gives mark -1 and count 0, so the fraction is tried; after one
            // fraction count is 1, so the condition fails and the match moves to End. This makes
            // the fraction match at most once.
            if ((mark != pos || count < 0) && count < 1)
            {
                PushStack(pos);
                PushStack(count + 1);
                PushTrack(27);
                if (HasRoom())
                {
                    return Step.Fraction;
                }
                // Storage ran low; code 28 grows it via Unwind and then re-enters Fraction.
                PushTrack(28);
                return Step.Backtrack;
            }
            PushTrack(count);
            PushTrack(29);
            return Step.End;
        }

        // $ then the capture of the whole match.
        private bool MatchEnd(string text, int end, int pos)
        {
            // Implements $: accepts pos == end, or pos == end - 1 when the last character is '\n'.
            // For "ab\n" with pos 2 and end 3 it succeeds; with pos 1 it fails.
            if (pos < end - 1 || (pos < end && text[pos] != '\n'))
            {
                return false;
            }
            CaptureGroup(0, pos);
            return true;
        }

        private Step Unwind(ref int pos, ref int group)
        {
            // Grows runtrack and runstack when needed before any record is popped; the LoopCodes
            // and 28 records rely on this to resume after HasRoom fails.
            EnsureStorage();
            int code = PopTrack();
            int count;

            switch (code)
            {
                case 1:
                    // Drops a start position pushed by MatchKeyword or StartGroup.
                    runstackpos++;
                    return Step.Backtrack;

                case 2:
                    pos = PopTrack();
                    return Step.LongKeyword;

                case 3:
                    PushStack(PopTrack());
                    // Restores the start popped by CaptureGroup and undoes the most recent
                    // capture.
                    Uncapture();
                    return Step.Backtrack;

                case 7:
                    PushStack(PopTrack());
                    return Step.Backtrack;

                case 23:
                    // Drops the mark and count set up for the optional fraction.
                    runstackpos += 2;
                    return Step.Backtrack;

                case 27:
                    // Undoes one fraction attempt: a non-negative count means the match can
                    // continue without that fraction, so pos returns to where the fraction began.
                    count = PopStack() - 1;
                    if (count >= 0)
                    {
                        pos = PopStack();
                        PushTrack(count);
                        PushTrack(29);
                        return Step.End;
                    }
                    runstack[runstackpos] = PopTrack();
                    PushStack(count);
                    return Step.Backtrack;

                case 28:
                    return Step.Fraction;

                case 29:
                    // Restores the mark and count that CountFraction popped, in their original
                    // stack order.
                    count = PopTrack();
                    PushStack(PopTrack());
                    PushStack(count);
                    return Step.Backtrack;
            }

            int index = Array.IndexOf(UnderscoreCodes, code);
            if (index >= 0)
            {
                group = index;
                pos = PopTrack();
                count = PopTrack();
                // count is always 0 here, since at most one underscore is consumed, so the record
                // is not re-pushed.
                if (count > 0)
                {
                    PushTrack(count - 1);
                    PushTrack(pos - 1);
                    PushTrack(code);
                }
                return Step.Digit;
            }

            index = Array.IndexOf(RepeatCodes, code);
            if (index >= 0)
            {
                group = index;
                pos = PopTrack();
                // Discards the position pushed for the failed iteration; code 7 then restores the
                // mark when this group is itself backtracked.
                PopStack();
                PushTrack(7);
                return Step.GroupDone;
            }

            index = Array.IndexOf(LoopCodes, code);
            if (index >= 0)
            {
                group = index;
                return Step.UnderscoreLoop;
            }

            // Any other code, in practice the sentinel 0, ends the match as failed.
            return Step.Fail;
        }

        private void CaptureGroup(int number, int pos)
        {
            // Takes the start position pushed for this capture and leaves code 3 so backtracking
            // can restore it and uncapture.
            int start = PopStack();
            Capture(number, start, pos);
            PushTrack(start);
            PushTrack(3);
        }

        private bool HasRoom()
        {
            // Fixed headroom thresholds for the pushes that follow in a loop iteration; when they
            // are not met, the caller backtracks through a resume record instead of pushing
            // further.
            return runtrackpos > 180 && runstackpos > 135;
        }

        private void PushTrack(int value)
        {
            // Both stacks grow downward from the end of their arrays, so a push pre-decrements the
            // position and a pop post-increments it.
            runtrack[--runtrackpos] = value;
        }

        private int PopTrack()
        {
            return runtrack[runtrackpos++];
        }

        private void PushStack(int value)
        {
            runstack[--runstackpos] = value;
        }

        private int PopStack()
        {
            return runstack[runstackpos++];
        }

        private static bool MatchLiteral(string text, int end, ref int pos, string literal)
        {
            // Fails without reading when too few characters remain, so indexing never passes end.
            if (end - pos < literal.Length)
            {
                return false;
            }
            for (int i = 0; i < literal.Length; i++)
            {
                // The input is lowered before comparison, so literals must be written in
                // lowercase.
                if (Lower(text[pos + i]) != literal[i])
                {
                    return false;
                }
            }
            pos += literal.Length;
            return true;
        }

        private static bool IsDigit(char ch)
        {
            return RegexRunner.CharInClass(Lower(ch), DigitClass);
        }

        private static char Lower(char ch)
        {
            // Invariant-culture lowering keeps case-insensitive matching independent of the
            // current culture.
            return Char.ToLower(ch, CultureInfo.InvariantCulture);
        }

        protected override bool FindFirstChar()
        {
            // The pattern is anchored at the start, so any later starting position cannot match;
            // moving runtextpos to the end stops the scan.
            if (runtextpos > runtextbeg)
            {
                runtextpos = runtextend;
                return false;
            }
            return true;
        }

        protected override void InitTrackCount()
        {
            // Initial size hint that RegexRunner uses when allocating the backtracking arrays.
            runtrackcount = 45;
        }
    }
}
