/*
 * Immutable record of one finished traced action, with its duration computed once from the two
 * timestamps and a compact text form that the trace tree prints per node.
 */
using System;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Tracing
{
    /// <summary>
    ///   Holds information about a <see cref="ActionTrace"/>.
    /// </summary>
    internal sealed class ActionTraceResult
    {
        public string Action { get; }
        public string AdditionalArg { get; }
        public DateTime Start { get; }
        public DateTime End { get; }
        public TimeSpan Duration { get; }
        public int Id { get; }

        public ActionTraceResult(int id, string action, string additionalArg, DateTime start, DateTime end)
        {
            Action = action;
            AdditionalArg = additionalArg;
            Start = start;
            End = end;
            Duration = End - Start;
            Id = id;
        }

        public override string ToString()
        {
            // Example: action Compile, argument FB1 and a duration of 12.5 ms give "Compile[FB1]
            // 12.5ms"; with a null or empty argument the brackets are left out.
            return $"{Action}{GetFormattedAdditionalArg()} {Duration.TotalMilliseconds}ms";
        }

        private string GetFormattedAdditionalArg()
        {
            if (string.IsNullOrEmpty(AdditionalArg))
            {
                return string.Empty;
            }

            return $"[{AdditionalArg}]";
        }
    }
}
