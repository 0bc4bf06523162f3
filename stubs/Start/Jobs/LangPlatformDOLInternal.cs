// Jobs of the PLC languages' platform (part 032): the name and namespace rules, the constant value
// parser's result, and a background task run through a task trigger the way the scheduler runs it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;

namespace Start.Jobs
{
    static class LangPlatformDOLInternal
    {
        [Job("name-check", "NAME ... - splits each fully qualified name (A.B.X) into entity and namespace and checks every part against the naming rule")]
        static string NameCheck(string[] args)
        {
            return string.Join(Environment.NewLine, args.Select(name =>
            {
                try
                {
                    NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(name, out string entity, out string ns);
                    string[] invalid = InvalidParts(ns, entity);
                    return $"{name}: {NamespaceUtilities.GetNameWithNamespacesInBracketsIfSet(ns, entity)}, "
                        + (invalid.Length == 0 ? "valid" : "invalid " + string.Join(", ", invalid.Select(p => $"'{p}'")));
                }
                catch (ArgumentException e)
                {
                    return $"{name}: refused, {e.Message.Split('\r', '\n')[0]}";
                }
            }));
        }

        [Job("parser-result", "ERROR ... - the constant value parser's result for each error (None, WrongFormatOfValue, ... or its number): whether it counts as successful")]
        static string ParserResult(string[] args)
        {
            return string.Join(Environment.NewLine, args.Select(arg =>
            {
                if (!Enum.TryParse(arg, true, out ConstantValueParserError error) || !Enum.IsDefined(typeof(ConstantValueParserError), error))
                {
                    throw new ArgumentException($"unknown parser error '{arg}'");
                }
                var result = new ConstantValueParserResult(error, null);
                return $"{result.ParserError} ({(int)result.ParserError}): " + (result.IsSuccessful ? "successful" : "failed");
            }));
        }

        [Job("background-task", "[prepare] [finish] [handle] NAMESPACE ENTITY ... - fires a task trigger once per ENTITY; the task joins NAMESPACE and ENTITY on a worker thread and refuses a name against the naming rule (handle: its exception handler takes the error)")]
        static string BackgroundTask(string[] args)
        {
            string[] options = args.TakeWhile(a => a == "prepare" || a == "finish" || a == "handle").ToArray();
            string ns = args[options.Length];
            var lines = new List<string>();
            var task = new SimpleBackgroundTask((context, token) =>
            {
                string entity = (string)context;
                string name = NamespaceUtilities.GetFullyQualifiedName(entity, ns);
                string[] invalid = InvalidParts(ns, entity);
                if (invalid.Length > 0)
                {
                    throw new ArgumentException($"invalid name '{invalid[0]}'");
                }
                lock (lines)
                {
                    lines.Add($"run {entity}: {name}");
                }
            });
            if (options.Contains("prepare"))
            {
                task.SetPrepare(context => lines.Add($"prepare {context}"));
            }
            if (options.Contains("finish"))
            {
                task.SetFinish(context => lines.Add($"finish {context}"));
            }
            if (options.Contains("handle"))
            {
                task.SetExceptionHandler((context, e) =>
                {
                    lines.Add($"handled {context}: {e.Message.Split('\r', '\n')[0]}");
                    return true;
                });
            }
            var trigger = new SimpleTaskTrigger();
            trigger.RunTask += (sender, e) => RunAsScheduled(task, e.Context);
            foreach (string entity in args.Skip(options.Length + 1))
            {
                trigger.Trigger(entity);
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Runs a task as the scheduler does: Prepare on this thread unless it is skipped, Run on a
        /// worker thread, then its exception to the task's handler (rethrown when not handled) and
        /// Finish back on this thread.
        /// </summary>
        static void RunAsScheduled(IBackgroundTask task, object context)
        {
            if (task.PrepareOption != PrepareOption.Skip)
            {
                task.Prepare(context);
            }
            ExceptionDispatchInfo error = null;
            using (var cancellation = new CancellationTokenSource())
            {
                var worker = new Thread(() =>
                {
                    try
                    {
                        task.Run(context, cancellation.Token);
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                });
                worker.Start();
                worker.Join();
            }
            if (error != null && !task.HandleBackgroundException(context, error.SourceException))
            {
                error.Throw();
            }
            if (task.DoFinish)
            {
                task.Finish(context);
            }
        }

        /// <summary>The parts of the namespace and the entity name that the naming rule refuses.</summary>
        static string[] InvalidParts(string ns, string entity)
        {
            IEnumerable<string> parts = ns.Length == 0 ? new string[0] : NamespaceUtilities.SplitNamespaceToParts(ns);
            return parts.Concat(new[] { entity })
                .Where(p => !Regex.IsMatch(p, NamingConstraintRegexDefinitions.AllowedCharRegexString)).ToArray();
        }
    }
}
