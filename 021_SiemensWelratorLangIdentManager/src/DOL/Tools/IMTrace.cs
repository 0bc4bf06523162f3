/*
 * Provides trace helpers that exist only in DEBUG builds, because almost every entry point is
 * marked Conditional("DEBUG") and calls to it are dropped elsewhere. Tracing is gated by Do, which
 * raises a static flag for the length of one operation and refuses nesting. Each write also checks
 * the category's level in ActivatedTraceLevels, unless the full-debug override is set. Formatted
 * lines go through DoTraceVerbatim to .NET Trace and/or a log file, as chosen by Outputs. All
 * configuration and working state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities.Constants;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Tools
{
    internal static class IMTrace
    {
        #region Public Properties

        /// <summary>
        /// Exposes the indentation prefix that trace lines and expanded cross-reference listings
        /// begin with.
        /// </summary>
        internal static string CurrentTotalIdentation
        {
            get
            {
                return s_indentation;
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// GetRandomFileName only produces a name, so no file exists until the first file write
        /// appends to this path in the temp folder.
        /// </summary>
        private static string GetTempFileName()
        {
            string tempFileName = Path.ChangeExtension(Path.GetRandomFileName(), ".txt");
            string tempPath = Path.Combine(Path.GetTempPath(), tempFileName);
            return tempPath;
        }

        #endregion Private Methods

        #region Internal String Creation Methods

        internal static string XRefToString(IEnumerable<CrossRefLocation> xrefs2)
        {
            // The sequence is materialized once so that the count and the listing come from the
            // same enumeration.
            var xrefs = xrefs2.ToList();
            // With WriteFullXRef set, each location goes on its own line after a leading newline,
            // indented by the current prefix plus IndentBy. Otherwise a placeholder is used. For
            // example, two locations give "Count=2 " followed by two indented lines.
            string fullString = Options.HasFlag(IMTraceOptions.WriteFullXRef) ? Environment.NewLine + xrefs.Select(SingleXRefToString).Select(xrefString => s_indentation + IMTrace.IndentBy + xrefString).Join(Environment.NewLine) : "<XRefToString deactivated>";
            return String.Format("Count={0} ", xrefs.Count) + fullString;
        }


        internal static string SingleXRefToString(CrossRefLocation xref)
        {
            return String.Format("Name=[{0}], NetID=[{1}], UID=[{2}], AccessKind=[{3}], ", xref.Name, xref.NetId, xref.UId, xref.AccessKind) +
                    String.Format("XRefHidden=[{0}], LineNo=[{1}], OperationID=[{2}]",
                           xref.Hidden, xref.LineNo, xref.OperationId);
        }

        [Conditional("DEBUG")]
        internal static void WriteStackTrace(IMTC traceCategory)
        {
            // Three conditions are required: a Do operation is running, the category allows Debug,
            // and the WriteStackTrace option is on.
            if (!IsExecutedInDoOperation || !CanTrace(traceCategory, IMTraceLevel.Debug) || !Options.HasFlag(IMTraceOptions.WriteStackTrace))
            {
                return;
            }

            // Skips this method's own frame and caps the result at 30 frames, each formatted as
            // indentation, declaring type full name and method name.
            new StackTrace()
                .GetFrames()
                .Skip(1)
                .Take(30)
                .Select(sf => {
                    var meth = sf.GetMethod();
                    return s_indentation + meth.DeclaringType.FullName + "." + meth.Name;
                });
        }

        [Conditional("DEBUG")]
        internal static void DoIndent()
        {
        }

        [Conditional("DEBUG")]
        internal static void DoUnindent()
        {
        }

        #endregion Internal String Creation Methods

        #region Internal Trace-Methods using different IM-Trace-Categories

        [Conditional("DEBUG")]
        internal static void Error(IMTC imtc, params Object[] args)
        {
            // The Do check comes first, so outside Do an unregistered category returns quietly
            // instead of reaching the exception in CanTrace.
            if (!IsExecutedInDoOperation || !CanTrace(imtc, IMTraceLevel.Error))
            {
                return;
            }
        }

        [Conditional("DEBUG")]
        internal static void Info(IMTC imtc, params Object[] args)
        {
            if (!IsExecutedInDoOperation || !CanTrace(imtc, IMTraceLevel.Info))
            {
                return;
            }
        }

        [Conditional("DEBUG")]
        internal static void Debug(IMTC imtc, params Object[] args)
        {
            if (!IsExecutedInDoOperation || !CanTrace(imtc, IMTraceLevel.Debug))
            {
                return;
            }
        }

        #endregion Internal Trace-Methods using different IM-Trace-Categories

        [Conditional("DEBUG")]
        internal static void Debug(string file, IMTC imtc, params Object[] args)
        {
            // LogFileName is swapped for the given file during the call and the previous name is
            // put back afterwards.
            var cachedLogFileName = LogFileName;
            LogFileName = file;
            if (IsExecutedInDoOperation)
            {
                CanTrace(imtc, IMTraceLevel.Debug);
            }
            LogFileName = cachedLogFileName;
        }

        #region Internal and private Trace-Methods doing the work

        [Conditional("DEBUG")]
        internal static void Do(Action operation)
        {
            // A nested call throws IMTraceException. The finally block clears the flag even when
            // the operation throws. Because this method is conditional too, builds without DEBUG
            // never invoke the passed action.
            if (IsExecutedInDoOperation)
            {
                throw new IMTraceException("Nested Do operations are not allowed");
            }

            IsExecutedInDoOperation = true;
            try
            {
                operation();
            }
            finally
            {
                IsExecutedInDoOperation = false;
            }
        }

        [Conditional("DEBUG")]
        internal static void DebugContext(IMTC imtc, IIdentManagerContextInternal context, params Object[] args)
        {
            if (!IsExecutedInDoOperation || !CanTrace(imtc, IMTraceLevel.Debug))
            {
                return;
            }
        }

        [Conditional("DEBUG")]
        private static void DoTrace(IMTC imtc, IMTraceLevel level, IIdentManagerContextInternal context, IEnumerable<Object> msgs)
        {
            // The one shared builder is cleared and reused on each call. A line is the
            // indentation, "IM-", the category name and a colon, an optional context Id, then all
            // messages appended without separators, and a newline.
            _doTraceSB.Clear();
            _doTraceSB.Append(s_indentation);
            _doTraceSB.Append("IM-");
            _doTraceSB.Append(EnumConverter.ToString<IMTC>(imtc) + ": ");

            if (context != null)
            {
                _doTraceSB.Append("Id=[" + context.InternalDebugIdentification + "]");
            }
            foreach (var obj in msgs)
            {
                _doTraceSB.Append(obj);
            }
            _doTraceSB.AppendLine("");
            DoTraceVerbatim(_doTraceSB.ToString());
        }

        private static void DoTraceVerbatim(string s)
        {

            // The targets are flags, so a line can go to both .NET Trace and the file.
            // AppendAllText creates the file if it does not exist.
            if (Outputs.HasFlag(IMTraceOutputTargets.DotNetTrace))
            {
                System.Diagnostics.Trace.Write(s);
            }

            if (Outputs.HasFlag(IMTraceOutputTargets.FileTrace))
            {
                File.AppendAllText(LogFileName, s);
            }

        }

        /// <summary>
        /// Throws for a category missing from ActivatedTraceLevels. Otherwise it allows the request
        /// when the override is set or when the requested level does not compare above the enabled
        /// one.
        /// </summary>
        private static bool CanTrace(IMTC imtc, IMTraceLevel requestedLevel)
        {
            IMTraceLevel enabledLevel;

            if (!ActivatedTraceLevels.TryGetValue(imtc, out enabledLevel))
            {
                throw new IMTraceException("No activated trace level for TraceCategory=" + imtc.ToString());
            }
            // The dictionary lookup runs before the override is checked, so the override never
            // rescues an unregistered category.
            return ActivateFullDebug_Override || ((enabledLevel < requestedLevel) ? false : true);
        }
        #endregion Internal and private Trace-Methods doing the work

        #region Properties

        /// <summary>
        /// Both start as None, so nothing is written and no stack traces or full cross-reference
        /// lists are produced until they are set.
        /// </summary>
        internal static IMTraceOptions Options = IMTraceOptions.None;

        internal static IMTraceOutputTargets Outputs = IMTraceOutputTargets.None;

        /// <summary>
        /// The file name is chosen once, when the type is initialized, and stays the same for the
        /// process unless reassigned.
        /// </summary>
        internal static string LogFileName = GetTempFileName();


        /// <summary>
        /// Every category is enabled at Error except NullMCAccess, which is enabled at Debug; a
        /// category used in a call must appear here.
        /// </summary>
        internal static readonly IDictionary<IMTC, IMTraceLevel> ActivatedTraceLevels = new PEDictionary<IMTC, IMTraceLevel>
        {
            { IMTC.Configuration, IMTraceLevel.Error},
            { IMTC.CoreObjectDeserialization, IMTraceLevel.Error},
            { IMTC.ServiceProvider, IMTraceLevel.Error},
            { IMTC.IMServices, IMTraceLevel.Error},
            { IMTC.Subsystems, IMTraceLevel.Error},
            { IMTC.IdentManager, IMTraceLevel.Error},
            { IMTC.DeclarationDispatcher, IMTraceLevel.Error},
            { IMTC.DeclarationDispatcher_DMA, IMTraceLevel.Error},
            { IMTC.DeclarationDispatcher_Segment, IMTraceLevel.Error},
            { IMTC.DeclarationDispatcher_Label, IMTraceLevel.Error},
            { IMTC.DeclarationDispatcher_LD, IMTraceLevel.Error},
            { IMTC.DeclarationDispatcher_BRIVOBEX, IMTraceLevel.Error},
            { IMTC.DeclarationDispatcher_InlineComments, IMTraceLevel.Error},
            { IMTC.VisibilitiesAfterDeclarationDispatcher, IMTraceLevel.Error},
            { IMTC.UpdateManager, IMTraceLevel.Error},
            { IMTC.UpdateAccidentalInstructions, IMTraceLevel.Error},
            { IMTC.GeneralMessages, IMTraceLevel.Error},
            { IMTC.IMInternalError, IMTraceLevel.Error},
            { IMTC.Any, IMTraceLevel.Error},
            { IMTC.Persistency, IMTraceLevel.Error},
            { IMTC.NullMCAccess, IMTraceLevel.Debug}
        };

        /// <summary>
        /// Bypasses only the level comparison; the Do check and the category lookup still apply.
        /// </summary>
        internal static bool ActivateFullDebug_Override = false;

        #endregion Properties

        internal static string s_indentation = String.Empty;
        internal static readonly string IndentBy = "    ";

        // IM-Trace may be used under certain circumstances outside of Workflow.DO(). For this scenarios it is not allowed to log behind Workflow.DO() because it changes
        // the state of the internal structures. This property checks, that IM-trace is only executed inside DO()
        private static bool IsExecutedInDoOperation = false;

        /// <summary>
        /// Used only by DoTrace; the initial capacity of 1024 only avoids early growth.
        /// </summary>
        private static readonly StringBuilder _doTraceSB = new StringBuilder(1024);
    }
}
