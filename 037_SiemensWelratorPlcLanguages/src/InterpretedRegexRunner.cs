namespace Siemens.Welrator.PlcLanguages
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Runs the pattern of a compiled Regex class through the framework's interpreter, for the
    /// runners whose Go() is not hand-coded. The interpreted Regex is built once per owning
    /// instance from its own pattern, options and timeout, so it has the same groups and numbers.
    /// </summary>
    internal class InterpretedRegexRunner : RegexRunner
    {
        private static readonly ConditionalWeakTable<Regex, Regex> s_Interpreted = new ConditionalWeakTable<Regex, Regex>();

        /// <summary>
        /// Finds the first match in runtext[beg, end) from pos on, the way the engine would by trying
        /// each start position; hands every capture of every group to capture and returns the new
        /// runtextpos. With no match it returns the end of the scan, so the engine stops there.
        /// </summary>
        internal static int Go(Regex owner, string text, int beg, int pos, int end, Action<int, int, int> capture)
        {
            Regex interpreted = s_Interpreted.GetValue(owner, o => new Regex(o.ToString(), o.Options, o.MatchTimeout));
            string range = beg == 0 && end == text.Length ? text : text.Substring(beg, end - beg);
            Match match = interpreted.Match(range, pos - beg);
            if (!match.Success)
            {
                return owner.RightToLeft ? beg : end;
            }
            foreach (int number in interpreted.GetGroupNumbers())
            {
                foreach (Capture c in match.Groups[number].Captures)
                {
                    capture(number, beg + c.Index, beg + c.Index + c.Length);
                }
            }
            return beg + (owner.RightToLeft ? match.Index : match.Index + match.Length);
        }

        /// <summary>
        /// Every position is a candidate; Go() itself searches on from there to the end of the scan.
        /// </summary>
        protected override bool FindFirstChar()
        {
            return true;
        }

        /// <summary>
        /// The interpreter keeps its own backtracking stacks, so this runner needs none.
        /// </summary>
        protected override void InitTrackCount()
        {
            runtrackcount = 0;
        }

        protected override void Go() => runtextpos = Go(runregex, runtext, runtextbeg, runtextpos, runtextend, Capture);
    }

    internal class DBBlockAbsNumFactory22 : RegexRunnerFactory
    {
        protected override RegexRunner CreateInstance()
        {
            return new DBBlockAbsNumRunner22();
        }
    }

    internal class DBBlockAbsNumRunner22 : InterpretedRegexRunner { }

    internal class PathStringRunner10 : InterpretedRegexRunner { }

    internal class EscapedIdentRunner37 : InterpretedRegexRunner { }

    internal class LTime_Sign_Days_Hours_Minutes_Seconds_MillisecondsRunner43 : InterpretedRegexRunner { }

    internal class DT_Year_Month_Day__Hour_Minute_Second_MillisecondRunner47 : InterpretedRegexRunner { }

    internal class DLT_Year_Month_Day__Hour_Minute_Second_Millisecond_NanosecondRunner49 : InterpretedRegexRunner { }

    internal class GermanAnyPointer_ConstRunner54 : InterpretedRegexRunner { }

    internal class InternationalAnyPointer_ConstRunner55 : InterpretedRegexRunner { }

    internal class GermanPointer_ConstRunner57 : InterpretedRegexRunner { }

    internal class InternationalPointer_ConstRunner58 : InterpretedRegexRunner { }

    internal class InterfaceDataTypeRunner59 : InterpretedRegexRunner { }

    internal class XmlRunner60 : InterpretedRegexRunner { }

    internal class GermanGraphOperationPartRunner61 : InterpretedRegexRunner { }

    internal class InternationalGraphOperationPartRunner62 : InterpretedRegexRunner { }

    internal partial class InternationalGraphOperand1PartRunner64
    {
        protected override void Go() => runtextpos = InterpretedRegexRunner.Go(runregex, runtext, runtextbeg, runtextpos, runtextend, Capture);
    }

    internal partial class GermanGraphOperand2PartRunner65
    {
        protected override void Go() => runtextpos = InterpretedRegexRunner.Go(runregex, runtext, runtextbeg, runtextpos, runtextend, Capture);
    }

    internal partial class GraphActionListRegexRunner67
    {
        protected override void Go() => runtextpos = InterpretedRegexRunner.Go(runregex, runtext, runtextbeg, runtextpos, runtextend, Capture);
    }

    internal partial class InternationalGraphOperand2PartRunner66
    {
        protected override void Go() => runtextpos = InterpretedRegexRunner.Go(runregex, runtext, runtextbeg, runtextpos, runtextend, Capture);
    }

    internal partial class GermanGraphOperand1PartRunner63
    {
        protected override void Go() => runtextpos = InterpretedRegexRunner.Go(runregex, runtext, runtextbeg, runtextpos, runtextend, Capture);
    }

    internal partial class InternationalAbsOperandRunner24
    {
        protected override void Go() => runtextpos = InterpretedRegexRunner.Go(runregex, runtext, runtextbeg, runtextpos, runtextend, Capture);
    }

    internal partial class GermanRangeBit_Byte_BitRunner25
    {
        protected override void Go() => runtextpos = InterpretedRegexRunner.Go(runregex, runtext, runtextbeg, runtextpos, runtextend, Capture);
    }

    internal partial class GermanAbsOperandRunner23
    {
        protected override void Go() => runtextpos = InterpretedRegexRunner.Go(runregex, runtext, runtextbeg, runtextpos, runtextend, Capture);
    }

    internal partial class GermanTokenRunner51
    {
        protected override void Go() => runtextpos = InterpretedRegexRunner.Go(runregex, runtext, runtextbeg, runtextpos, runtextend, Capture);
    }

    internal partial class InternationalTokenRunner52
    {
        protected override void Go() => runtextpos = InterpretedRegexRunner.Go(runregex, runtext, runtextbeg, runtextpos, runtextend, Capture);
    }
}
