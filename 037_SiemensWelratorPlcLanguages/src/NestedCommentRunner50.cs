/*
 * Performs the matching for the nested-comment pattern as an unrolled backtracking state machine.
 * FindFirstChar moves runtextpos to the next candidate start, and Go then walks the Step states.
 * Each state advances pos, keeps capture starts and loop markers in the stack array, and pushes an
 * undo code with any data onto the track array. A failing state jumps to Backtrack, which pops the
 * newest code and either undoes an entry or resumes at the state for the next alternative.
 * Reaching Done after CaptureMatch leaves a match; reaching it through code 0 leaves none.
 */
using System.Resources;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
  internal class NestedCommentRunner50 : RegexRunner
  {
    /// <summary>
    /// Each Step names the part of the pattern its case handles; Backtrack is the shared failure
    /// entry.
    /// </summary>
    private enum Step
    {
      Start,
      BlockIteration,
      NestedChar,
      StarNotBeforeParen,
      StarLookaheadPassed,
      ParenNotBeforeStar,
      ParenLookaheadPassed,
      CloseParenNotAfterStar,
      CloseParenLookbehindPassed,
      NestedLoop,
      CaptureNested,
      OpenDepth,
      CloseDepth,
      AtomicEnd,
      BlockLoop,
      DepthCondition,
      EmptyLookaheadPassed,
      DepthUnmatched,
      BlockEnd,
      LineComment,
      LineEnd,
      LineEndAnchor,
      CaptureLineComment,
      CaptureMatch,
      Done,
      Backtrack
    }

    /// <summary>
    /// Both track and stack grow downward: pushes pre-decrement and pops post-increment, and saved
    /// track depths are measured as track.Length - trackPos.
    /// </summary>
    protected override void Go()
    {
      // The locals mirror the runner fields and are written back only in Backtrack, before
      // EnsureStorage may replace the arrays.
      string text = runtext;
      int textBeg = runtextbeg;
      int textEnd = runtextend;
      int pos = runtextpos;
      int[] track = runtrack;
      int trackPos = runtrackpos;
      int[] stack = runstack;
      int stackPos = runstackpos;
      int saved;
      Step step = Step.Start;
      while (true)
      {
        switch (step)
        {
          case Step.Start:
            CheckTimeout();
            // Code 0 sits at the bottom of track; popping it ends this start position without a
            // group 0 capture.
            track[--trackPos] = pos;
            track[--trackPos] = 0;
            CheckTimeout();
            // Start of group 0; undo code 1 drops it again on failure.
            stack[--stackPos] = pos;
            track[--trackPos] = 1;
            CheckTimeout();
            // Code 2 makes a failed block-comment attempt retry from this pos as a line comment.
            track[--trackPos] = pos;
            track[--trackPos] = 2;
            CheckTimeout();
            stack[--stackPos] = pos;
            track[--trackPos] = 1;
            CheckTimeout();
            if (2 > textEnd - pos || text[pos] != '(' || text[pos + 1] != '*')
            {
              step = Step.Backtrack;
              break;
            }
            pos += 2;
            CheckTimeout();
            // Loop marker for the * over the block body; -1 never equals pos, so BlockLoop always
            // enters the first iteration.
            stack[--stackPos] = -1;
            track[--trackPos] = 1;
            CheckTimeout();
            step = Step.BlockLoop;
            break;

          case Step.BlockIteration:
            CheckTimeout();
            // Opens the atomic group: the saved track depth and capture count let AtomicEnd
            // discard every retry point made inside it.
            stack[--stackPos] = track.Length - trackPos;
            stack[--stackPos] = Crawlpos();
            track[--trackPos] = 3;
            CheckTimeout();
            // Code 4 tries OpenDepth if the NESTED alternative fails.
            track[--trackPos] = pos;
            track[--trackPos] = 4;
            CheckTimeout();
            // The first push is where the NESTED capture starts; the second is the + loop marker.
            // NestedChar is entered directly, so one character is required, and after it the
            // marker differs from pos.
            stack[--stackPos] = pos;
            track[--trackPos] = 1;
            CheckTimeout();
            stack[--stackPos] = pos;
            track[--trackPos] = 1;
            step = Step.NestedChar;
            break;

          case Step.NestedChar:
            CheckTimeout();
            // Code 5 falls through to the "*" alternative when this character test fails.
            track[--trackPos] = pos;
            track[--trackPos] = 5;
            CheckTimeout();
            // Tests the character against the class of the first NESTED alternative.
            if (pos >= textEnd || !RegexRunner.CharInClass(text[pos++], "\u0001\u0004\0()*+"))
            {
              step = Step.Backtrack;
              break;
            }
            CheckTimeout();
            step = Step.NestedLoop;
            break;

          // Handles "*" not followed by ")"; code 6 moves on to the "(" alternative if this fails.
          case Step.StarNotBeforeParen:
            CheckTimeout();
            track[--trackPos] = pos;
            track[--trackPos] = 6;
            CheckTimeout();
            if (pos >= textEnd || text[pos++] != '*')
            {
              step = Step.Backtrack;
              break;
            }
            CheckTimeout();
            // Negative lookahead frame. If ")" follows, the frame is dropped with its captures and
            // the alternative fails; if it is absent, code 7 lands in StarLookaheadPassed with pos
            // after the "*".
            stack[--stackPos] = track.Length - trackPos;
            stack[--stackPos] = Crawlpos();
            track[--trackPos] = 3;
            CheckTimeout();
            track[--trackPos] = pos;
            track[--trackPos] = 7;
            CheckTimeout();
            if (pos >= textEnd || text[pos++] != ')')
            {
              step = Step.Backtrack;
              break;
            }
            CheckTimeout();
            saved = stack[stackPos++];
            trackPos = track.Length - stack[stackPos++];
            UncaptureUntil(saved);
            step = Step.Backtrack;
            break;

          case Step.StarLookaheadPassed:
            CheckTimeout();
            // Ends the successful negative lookahead: track is cut back to before the frame, and
            // code 8 remembers the capture count.
            saved = stack[stackPos++];
            trackPos = track.Length - stack[stackPos++];
            track[--trackPos] = saved;
            track[--trackPos] = 8;
            CheckTimeout();
            step = Step.NestedLoop;
            break;

          // Same scheme for "(" not followed by "*"; code 9 continues with the ")" alternative,
          // and code 10 reports that the lookahead passed.
          case Step.ParenNotBeforeStar:
            CheckTimeout();
            track[--trackPos] = pos;
            track[--trackPos] = 9;
            CheckTimeout();
            if (pos >= textEnd || text[pos++] != '(')
            {
              step = Step.Backtrack;
              break;
            }
            CheckTimeout();
            stack[--stackPos] = track.Length - trackPos;
            stack[--stackPos] = Crawlpos();
            track[--trackPos] = 3;
            CheckTimeout();
            track[--trackPos] = pos;
            track[--trackPos] = 10;
            CheckTimeout();
            if (pos >= textEnd || text[pos++] != '*')
            {
              step = Step.Backtrack;
              break;
            }
            CheckTimeout();
            saved = stack[stackPos++];
            trackPos = track.Length - stack[stackPos++];
            UncaptureUntil(saved);
            step = Step.Backtrack;
            break;

          case Step.ParenLookaheadPassed:
            CheckTimeout();
            saved = stack[stackPos++];
            trackPos = track.Length - stack[stackPos++];
            track[--trackPos] = saved;
            track[--trackPos] = 8;
            CheckTimeout();
            step = Step.NestedLoop;
            break;

          // Negative lookbehind for ")" not after "*". It reads the character before pos, and at
          // the start of text the body fails, so the lookbehind passes.
          case Step.CloseParenNotAfterStar:
            CheckTimeout();
            stack[--stackPos] = track.Length - trackPos;
            stack[--stackPos] = Crawlpos();
            track[--trackPos] = 3;
            CheckTimeout();
            track[--trackPos] = pos;
            track[--trackPos] = 11;
            CheckTimeout();
            if (pos <= textBeg || text[--pos] != '*')
            {
              step = Step.Backtrack;
              break;
            }
            CheckTimeout();
            saved = stack[stackPos++];
            trackPos = track.Length - stack[stackPos++];
            UncaptureUntil(saved);
            step = Step.Backtrack;
            break;

          case Step.CloseParenLookbehindPassed:
            CheckTimeout();
            saved = stack[stackPos++];
            trackPos = track.Length - stack[stackPos++];
            track[--trackPos] = saved;
            track[--trackPos] = 8;
            CheckTimeout();
            // After the lookbehind passes (code 11 restored pos), the ")" itself is consumed.
            if (pos >= textEnd || text[pos++] != ')')
            {
              step = Step.Backtrack;
              break;
            }
            step = Step.NestedLoop;
            break;

          // Greedy + loop: progress since the marker repeats NestedChar, while an iteration that
          // consumed nothing ends the loop so it cannot spin.
          case Step.NestedLoop:
            CheckTimeout();
            saved = stack[stackPos++];
            track[--trackPos] = saved;
            if (saved != pos)
            {
              track[--trackPos] = pos;
              stack[--stackPos] = pos;
              track[--trackPos] = 12;
              // When either array is close to its low end, code 13 routes through Backtrack so
              // EnsureStorage can grow them before NestedChar resumes.
              if (trackPos > 220 && stackPos > 165)
              {
                step = Step.NestedChar;
                break;
              }
              track[--trackPos] = 13;
              step = Step.Backtrack;
              break;
            }
            // Code 14 restores the popped marker if the text after the loop fails.
            track[--trackPos] = 14;
            step = Step.CaptureNested;
            break;

          // Records NESTED from its start to pos; code 15 restores the start and removes the
          // capture on backtrack.
          case Step.CaptureNested:
            CheckTimeout();
            saved = stack[stackPos++];
            Capture(2, saved, pos);
            track[--trackPos] = saved;
            track[--trackPos] = 15;
            CheckTimeout();
            step = Step.AtomicEnd;
            break;

          // Second alternative: "(*" adds an empty DEPTH capture at the position after it; code 16
          // tries CloseDepth if "(*" is absent.
          case Step.OpenDepth:
            CheckTimeout();
            track[--trackPos] = pos;
            track[--trackPos] = 16;
            CheckTimeout();
            if (2 > textEnd - pos || text[pos] != '(' || text[pos + 1] != '*')
            {
              step = Step.Backtrack;
              break;
            }
            pos += 2;
            CheckTimeout();
            stack[--stackPos] = pos;
            track[--trackPos] = 1;
            CheckTimeout();
            saved = stack[stackPos++];
            Capture(3, saved, pos);
            track[--trackPos] = saved;
            track[--trackPos] = 15;
            CheckTimeout();
            step = Step.AtomicEnd;
            break;

          // Last alternative: "*)" counts as an inner close only while a DEPTH capture exists, and
          // TransferCapture with -1 then removes the newest one. With no open depth this fails,
          // which leaves the outer "*)" for BlockEnd.
          case Step.CloseDepth:
            CheckTimeout();
            if (2 > textEnd - pos || text[pos] != '*' || text[pos + 1] != ')')
            {
              step = Step.Backtrack;
              break;
            }
            pos += 2;
            CheckTimeout();
            stack[--stackPos] = pos;
            track[--trackPos] = 1;
            CheckTimeout();
            if (!IsMatched(3))
            {
              step = Step.Backtrack;
              break;
            }
            saved = stack[stackPos++];
            TransferCapture(-1, 3, saved, pos);
            track[--trackPos] = saved;
            track[--trackPos] = 15;
            step = Step.AtomicEnd;
            break;

          // Closes the atomic group by cutting track back to its entry depth, so a later failure
          // never retries another alternative inside this iteration; code 8 keeps the capture
          // count so its captures can still be undone.
          case Step.AtomicEnd:
            CheckTimeout();
            saved = stack[stackPos++];
            trackPos = track.Length - stack[stackPos++];
            track[--trackPos] = saved;
            track[--trackPos] = 8;
            step = Step.BlockLoop;
            break;

          // Same loop scheme as NestedLoop for the * over block items. Code 17 exits the loop at
          // the last iteration's start when a later step fails, and code 18 is the storage-growth
          // route back to BlockIteration.
          case Step.BlockLoop:
            CheckTimeout();
            saved = stack[stackPos++];
            track[--trackPos] = saved;
            if (saved != pos)
            {
              track[--trackPos] = pos;
              stack[--stackPos] = pos;
              track[--trackPos] = 17;
              if (trackPos > 220 && stackPos > 165)
              {
                step = Step.BlockIteration;
                break;
              }
              track[--trackPos] = 18;
              step = Step.Backtrack;
              break;
            }
            track[--trackPos] = 14;
            step = Step.DepthCondition;
            break;

          // Conditional on DEPTH. With no DEPTH capture, code 19 takes the empty branch through
          // DepthUnmatched; with open depth, the empty negative lookahead always fails and the
          // attempt backtracks. In "(* (* x *)" no match starts at 0, and the scan later matches
          // "(* x *)" at index 3.
          case Step.DepthCondition:
            CheckTimeout();
            stack[--stackPos] = track.Length - trackPos;
            stack[--stackPos] = Crawlpos();
            track[--trackPos] = 3;
            CheckTimeout();
            track[--trackPos] = pos;
            track[--trackPos] = 19;
            CheckTimeout();
            if (!IsMatched(3))
            {
              step = Step.Backtrack;
              break;
            }
            CheckTimeout();
            saved = stack[stackPos++];
            trackPos = track.Length - stack[stackPos++];
            track[--trackPos] = saved;
            track[--trackPos] = 8;
            CheckTimeout();
            stack[--stackPos] = track.Length - trackPos;
            stack[--stackPos] = Crawlpos();
            track[--trackPos] = 3;
            CheckTimeout();
            track[--trackPos] = pos;
            track[--trackPos] = 20;
            CheckTimeout();
            saved = stack[stackPos++];
            trackPos = track.Length - stack[stackPos++];
            UncaptureUntil(saved);
            step = Step.Backtrack;
            break;

          case Step.EmptyLookaheadPassed:
            CheckTimeout();
            saved = stack[stackPos++];
            trackPos = track.Length - stack[stackPos++];
            track[--trackPos] = saved;
            track[--trackPos] = 8;
            CheckTimeout();
            step = Step.BlockEnd;
            break;

          // The empty branch of the conditional: its frame is dropped and matching continues with
          // the final "*)".
          case Step.DepthUnmatched:
            CheckTimeout();
            saved = stack[stackPos++];
            trackPos = track.Length - stack[stackPos++];
            track[--trackPos] = saved;
            track[--trackPos] = 8;
            step = Step.BlockEnd;
            break;

          // Requires the outer "*)" and records CommentBlock from just before the opening "(*".
          case Step.BlockEnd:
            CheckTimeout();
            if (2 > textEnd - pos || text[pos] != '*' || text[pos + 1] != ')')
            {
              step = Step.Backtrack;
              break;
            }
            pos += 2;
            CheckTimeout();
            saved = stack[stackPos++];
            Capture(1, saved, pos);
            track[--trackPos] = saved;
            track[--trackPos] = 15;
            CheckTimeout();
            step = Step.CaptureMatch;
            break;

          // Second top-level alternative, entered through code 2 with pos back at the match start.
          case Step.LineComment:
            CheckTimeout();
            stack[--stackPos] = pos;
            track[--trackPos] = 1;
            CheckTimeout();
            if (2 > textEnd - pos || text[pos] != '/' || text[pos + 1] != '/')
            {
              step = Step.Backtrack;
              break;
            }
            pos += 2;
            CheckTimeout();
            // Greedy .* stops before the first '\n' or at textEnd. For "//a\n", available is 2 and
            // the loop stops with remaining 1, so one character was taken; code 21 is pushed with
            // count 0 and position 2, so that character can be given back.
            int available = textEnd - pos;
            int remaining = available + 1;
            while (--remaining > 0)
            {
              if (text[pos++] == '\n')
              {
                pos--;
                break;
              }
            }
            if (available > remaining)
            {
              track[--trackPos] = available - remaining - 1;
              track[--trackPos] = pos - 1;
              track[--trackPos] = 21;
            }
            step = Step.LineEnd;
            break;

          // Code 22 tries the $ alternative if no '\n' is at pos; a matched newline becomes part
          // of LineComment.
          case Step.LineEnd:
            CheckTimeout();
            track[--trackPos] = pos;
            track[--trackPos] = 22;
            CheckTimeout();
            if (pos >= textEnd || text[pos++] != '\n')
            {
              step = Step.Backtrack;
              break;
            }
            CheckTimeout();
            step = Step.CaptureLineComment;
            break;

          case Step.LineEndAnchor:
            CheckTimeout();
            // Without Multiline, $ matches only at textEnd or just before a final '\n'.
            if (pos < textEnd - 1 || pos < textEnd && text[pos] != '\n')
            {
              step = Step.Backtrack;
              break;
            }
            step = Step.CaptureLineComment;
            break;

          case Step.CaptureLineComment:
            CheckTimeout();
            saved = stack[stackPos++];
            Capture(4, saved, pos);
            track[--trackPos] = saved;
            track[--trackPos] = 15;
            step = Step.CaptureMatch;
            break;

          // Records group 0 from the start saved in Start; Done then reports the match end in
          // runtextpos.
          case Step.CaptureMatch:
            CheckTimeout();
            saved = stack[stackPos++];
            Capture(0, saved, pos);
            track[--trackPos] = saved;
            track[--trackPos] = 15;
            step = Step.Done;
            break;

          case Step.Done:
            CheckTimeout();
            runtextpos = pos;
            return;

          case Step.Backtrack:
            runtrackpos = trackPos;
            runstackpos = stackPos;
            // The fields are synced first because EnsureStorage may replace the arrays, after
            // which the locals are reloaded.
            EnsureStorage();
            trackPos = runtrackpos;
            stackPos = runstackpos;
            track = runtrack;
            stack = runstack;
            switch (track[trackPos++])
            {
              // Code 1 drops one stack entry, and code 3 drops a saved depth and capture count.
              case 1:
                CheckTimeout();
                stackPos++;
                break;
              case 2:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.LineComment;
                break;
              case 3:
                CheckTimeout();
                stackPos += 2;
                break;
              case 4:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.OpenDepth;
                break;
              case 5:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.StarNotBeforeParen;
                break;
              case 6:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.ParenNotBeforeStar;
                break;
              case 7:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.StarLookaheadPassed;
                break;
              // Undoes every capture made after the saved capture count.
              case 8:
                CheckTimeout();
                saved = track[trackPos++];
                UncaptureUntil(saved);
                break;
              case 9:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.CloseParenNotAfterStar;
                break;
              case 10:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.ParenLookaheadPassed;
                break;
              case 11:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.CloseParenLookbehindPassed;
                break;
              // An iteration failed: return to its start, drop the marker and continue after the
              // loop.
              case 12:
                CheckTimeout();
                pos = track[trackPos++];
                stackPos++;
                track[--trackPos] = 14;
                step = Step.CaptureNested;
                break;
              case 13:
                step = Step.NestedChar;
                break;
              // Code 14 pushes a saved marker back; code 15 also removes the capture recorded with
              // it.
              case 14:
                CheckTimeout();
                stack[--stackPos] = track[trackPos++];
                break;
              case 15:
                CheckTimeout();
                stack[--stackPos] = track[trackPos++];
                Uncapture();
                break;
              case 16:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.CloseDepth;
                break;
              case 17:
                CheckTimeout();
                pos = track[trackPos++];
                stackPos++;
                track[--trackPos] = 14;
                step = Step.DepthCondition;
                break;
              case 18:
                step = Step.BlockIteration;
                break;
              case 19:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.DepthUnmatched;
                break;
              case 20:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.EmptyLookaheadPassed;
                break;
              // Gives .* back one character, using the count and position stored by LineComment,
              // and re-pushes itself while characters remain.
              case 21:
                CheckTimeout();
                pos = track[trackPos++];
                saved = track[trackPos++];
                if (saved > 0)
                {
                  track[--trackPos] = saved - 1;
                  track[--trackPos] = pos - 1;
                  track[--trackPos] = 21;
                }
                step = Step.LineEnd;
                break;
              case 22:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.LineEndAnchor;
                break;
              // Code 0: nothing is left to try, and Done is reached without a group 0 capture.
              default:
                CheckTimeout();
                pos = track[trackPos++];
                step = Step.Done;
                break;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Removes captures until the capture count equals the given value, so a frame dropped on
    /// failure leaves no captures behind.
    /// </summary>
    private void UncaptureUntil(int crawlPosition)
    {
      while (crawlPosition != Crawlpos())
        Uncapture();
    }

    /// <summary>
    /// Scans from runtextpos for a character that can begin a match. On a hit, runtextpos points at
    /// that character and the method returns true; otherwise runtextpos is set to the end and it
    /// returns false. With no text left, it returns false without moving runtextpos.
    /// </summary>
    protected override bool FindFirstChar()
    {
      int position = runtextpos;
      string runtext = this.runtext;
      int remaining = runtextend - position;
      if (remaining > 0)
      {
        while (true)
        {
          --remaining;
          if (RegexRunner.CharInClass(runtext[position++], "\0\x0004\0()/0"))
          {
            runtextpos = position - 1;
            return true;
          }
          if (remaining <= 0)
          {
            runtextpos = position;
            return false;
          }
        }
      }
      else
        return false;
    }

    protected override void InitTrackCount()
    {
      // Sets the count that RegexRunner uses to size its initial track and stack arrays.
      runtrackcount = 55;
    }
  }
}
