// Stand-in for the host framework: Siemens.Automation.Openness.ObjectModel.DataExchange class DataExchangeFactory, which
// hands out the export and import state of a working context (one of each per working context).
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Openness.State;

namespace Siemens.Automation.Openness.ObjectModel.DataExchange
{
    public static class DataExchangeFactory
    {
        private static readonly ConditionalWeakTable<IWorkingContext, ExportState> s_ExportStates = new ConditionalWeakTable<IWorkingContext, ExportState>();
        private static readonly ConditionalWeakTable<IWorkingContext, ImportState> s_ImportStates = new ConditionalWeakTable<IWorkingContext, ImportState>();

        /// <summary>
        /// The export state of the working context; when it has none yet, a new one (no options) if <paramref name="create"/>, else null.
        /// </summary>
        public static IExportState CreateExportStateInstance(IWorkingContext workingContext, bool create)
        {
            if (workingContext == null)
            {
                return null;
            }
            return create ? s_ExportStates.GetValue(workingContext, _ => new ExportState()) : (s_ExportStates.TryGetValue(workingContext, out ExportState state) ? state : null);
        }

        /// <summary>
        /// The import state of the working context; when it has none yet, a new one if <paramref name="create"/>, else null.
        /// </summary>
        public static IImportState CreateImportStateInstance(IWorkingContext workingContext, bool create)
        {
            if (workingContext == null)
            {
                return null;
            }
            return create ? s_ImportStates.GetValue(workingContext, _ => new ImportState()) : (s_ImportStates.TryGetValue(workingContext, out ImportState state) ? state : null);
        }

        private sealed class ExportState : IExportState
        {
            public DataExchangeOptions Options { get; set; }
        }

        private sealed class ImportState : IImportState
        {
            public System.Collections.Generic.IList<Siemens.Automation.Basics.Browsing.IBrowsable> RootObjects { get; } = new System.Collections.Generic.List<Siemens.Automation.Basics.Browsing.IBrowsable>();
            public Siemens.Automation.DataExchange.Import.ImportOptions Options { get; set; }
        }
    }
}
