/*
 * Turns a list of trace results into one report with four sections: per-action totals restricted
 * to comparable actions, an indented tree built from how the actions nest in time, totals for
 * every action, and a semicolon-separated listing in id order. Each section is rendered by its own
 * private method from the same input, so the list is enumerated several times and must not change
 * meanwhile. The tree walks results by ascending id and treats that order as start order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Tracing
{
    internal static class ActionTraceResultFormatter
    {
        public static string CreateOverallOutput(IList<ActionTraceResult> results)
        {
            var builder = new StringBuilder();
            builder.AppendLine("===== Comparable actions (Summed and grouped) =====");
            builder.AppendLine(ResultsToGroupedList(results, true));
            builder.AppendLine("");

            builder.AppendLine("===== Tree =====");
            builder.AppendLine(BuildActionTraceTree(results));
            builder.AppendLine("");

            builder.AppendLine("===== Grouped =====");
            builder.AppendLine(ResultsToGroupedList(results, false));
            builder.AppendLine("");

            builder.AppendLine("===== Plain =====");
            builder.AppendLine(ResultsToPlainList(results));
            return builder.ToString();
        }

        private static string ResultsToGroupedList(IEnumerable<ActionTraceResult> results, bool comparableActionsOnly)
        {
            var builder = new StringBuilder();
            // Results are bucketed by action name, and each bucket's durations are summed in ticks
            // so that no precision is lost before the total is converted to milliseconds.
            var resultsGroupedByAction = results.GroupBy(r => r.Action).ToDictionary(r => r.Key);
            foreach (string action in resultsGroupedByAction.Keys)
            {
                // With comparableActionsOnly set, only names contained in
                // CommonMakeActions.Actions are listed; the Make-BodyCompile line below is added
                // either way.
                if (comparableActionsOnly && !CommonMakeActions.Actions.Contains(action))
                {
                    continue;
                }

                var sumTicks = new TimeSpan(resultsGroupedByAction[action].Sum(a => a.Duration.Ticks));
                // The name is left-aligned in 20 characters and the total is right-aligned in 20,
                // so the lines form two columns.
                builder.AppendLine(string.Format("{0,-20}:{1,20}ms", action, sumTicks.TotalMilliseconds));
            }

            // Only when both actions were traced: the total of ICompile.Compile minus the total of
            // BodyCompilePhase. For example, 900 ms minus 650 ms prints 250 ms.
            if (resultsGroupedByAction.TryGetValue("ICompile.Compile", out var compileResults)
                && resultsGroupedByAction.TryGetValue("BodyCompilePhase", out var bodyCompileResults))
            {
                var withInterfaceCompileTicks = new TimeSpan(compileResults.Sum(a => a.Duration.Ticks));
                var withoutInterfaceCompileTicks = new TimeSpan(bodyCompileResults.Sum(a => a.Duration.Ticks));
                builder.AppendLine(string.Format("{0,-20}:{1,20}ms", "Make-BodyCompile",
                    (withInterfaceCompileTicks - withoutInterfaceCompileTicks).TotalMilliseconds));
            }

            return builder.ToString();
        }

        private static string BuildActionTraceTree(IEnumerable<ActionTraceResult> result)
        {
            var builder = new StringBuilder();

            var actionTracesOrderById = result.OrderBy(r => r.Id).ToList();
            // The synthetic root ends at formatting time, so any trace that started before then
            // nests somewhere below it.
            var rootNode = new ActionTraceNode(new ActionTraceResult(0, "ROOT", "", DateTimeExtensions.EnhancedUtcNow, DateTimeExtensions.EnhancedUtcNow));
            var stack = new Stack<ActionTraceNode>();
            stack.Push(rootNode);

            foreach (var actionTrace in actionTracesOrderById)
            {
                var current = stack.Peek();

                // Nodes whose end is at or before this trace's start are popped, then the trace
                // becomes a child of the remaining top node and is pushed. Example: A(0–10),
                // B(2–5), C(6–8) in id order puts B under A; for C, B is popped and C also lands
                // under A. Only the start is compared, so a child may end after its parent.
                while (stack.Count > 0)
                {
                    if (actionTrace.Start >= current.Result.End)
                    {
                        stack.Pop();
                        if (stack.Count > 0)
                        {
                            current = stack.Peek();
                        }
                    }
                    else
                    {
                        var node = new ActionTraceNode(actionTrace);
                        current.Children.Add(node);
                        stack.Push(node);
                        break;
                    }
                }
            }

            rootNode.ToText(builder, "", true);

            return builder.ToString();
        }


        private static string ResultsToPlainList(IEnumerable<ActionTraceResult> results)
        {
            var builder = new StringBuilder();
            // Start and Stop use DateTime's default, culture-dependent formatting.
            builder.AppendLine("Action;Arguments;Start;Stop;Duration");
            foreach (var result in results.OrderBy(r => r.Id))
            {
                builder.AppendLine($"{result.Action};{result.AdditionalArg};{result.Start};{result.End};{result.Duration}");
            }

            return builder.ToString();
        }

        private sealed class ActionTraceNode
        {
            public ActionTraceResult Result { get; }
            public IList<ActionTraceNode> Children { get; }

            public ActionTraceNode(ActionTraceResult actionTrace)
            {
                Result = actionTrace;
                Children = new List<ActionTraceNode>();
            }

            /// <summary>
            /// The last child gets ˪ and its subtree is indented with blanks; other children get ˫
            /// and keep a | guide, so later siblings line up under it. The root itself is drawn as
            /// a last node with no indent.
            /// </summary>
            public void ToText(StringBuilder builder, string indent, bool last)
            {
                builder.Append(indent);
                if (last)
                {
                    builder.Append("˪");
                    indent += "  ";
                }
                else
                {
                    builder.Append("˫");
                    indent += "| ";
                }

                builder.AppendLine(Result.ToString());
                for (int i = 0; i < Children.Count; i++)
                {
                    Children[i].ToText(builder, indent, i == Children.Count - 1);
                }
            }
        }
    }
}
