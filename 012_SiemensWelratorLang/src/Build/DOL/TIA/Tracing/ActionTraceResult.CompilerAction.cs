using System;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Tracing
{
    /// <summary>
    /// Represents the results of a compiler action performed by SPL.
    /// Actions are the individual steps to compile entities, e.g. CompilePhase2 for LAD/FUP/STL.
    /// </summary>
    internal sealed class ActionTraceResult
    {
        /// <summary>
        /// Identifier for this action.
        /// When there are several actions run, they are identified by index.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Action which has been traced
        /// </summary>
        public string Action { get; }

        /// <summary>
        /// Additional argument for this action. E.g. IECPL name for MakeSingleItem
        /// </summary>
        public string AdditionalArg { get; }

        /// <summary>
        /// Time when the step was started
        /// </summary>
        public DateTime Start { get; }

        /// <summary>
        /// Time when the step was finished
        /// </summary>
        public DateTime End { get; }

        /// <summary>
        /// Negative if End precedes Start; no check is made.
        /// </summary>
        public TimeSpan Duration => End - Start;

        public ActionTraceResult(int id, string action,
            string additionalArg, DateTime start, DateTime end)
        {
            Id = id;
            Action = action;
            AdditionalArg = additionalArg;
            Start = start;
            End = end;
        }

        public override string ToString()
        {
            // For example "MakeSingleItem(Main)[12.5 ms]", or "PreparationPhase[3 ms]" without an
            // argument.
            return string.IsNullOrEmpty(AdditionalArg) ?
                $"{Action}[{Duration.TotalMilliseconds} ms]" :
                $"{Action}({AdditionalArg})[{Duration.TotalMilliseconds} ms]";
        }
    }
}
