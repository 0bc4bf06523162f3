/*
 * Defines the flag set that chooses what a tag table import or export covers, and the handler
 * interface for both directions.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;

namespace Siemens.Welrator.PlcLanguages.TagTableViewer {

    [Flags]
    public enum ImportExportItem {
        None = 0x0,
        Tags = 0x1,
        Constants = 0x2,
        OnlyUsed = 0x4,
        AddressSynchronize = 0x8,
        /// <summary>
        /// All combines only Tags and Constants (0x3); OnlyUsed and AddressSynchronize must be
        /// OR-ed in separately, so Tags | OnlyUsed is 0x5.
        /// </summary>
        All = Tags | Constants,
    }

    /// <summary>
    /// Trigger for exporting or importing tags or constants of an object.
    /// </summary>
    public interface IImportExportTagTableHandler {
        CommandResult ImportTagsOrConst(ImportExportItem items, string[] path, ICoreObject co,
            bool displayFileErrorDialogs, ILogger logger, bool isIecpl);
        CommandResult ExportTagsOrConst(ImportExportItem items, string[] path, ICoreObject co, bool displayFileErrorDialogs, ILogger logger);
    }
}
