using System;
using System.Linq;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Memory sizes and download behaviour of the controller.
    /// </summary>
    [PublicUse]
    public interface IMDDServiceDownload
    {
        /// <summary>
        /// Load memory is a long while the other sizes are int, so do not narrow it when combining
        /// it with them.
        /// </summary>
        long InternalLoadMemory { get; }
        int WorkingMemory { get; }
        int DownloadInRun { get; }
        bool TypeInfoBLOB{get;}
        bool SeparateMemoryForCodeAndData { get; }
        /// <summary>
        /// Only meaningful when SeparateMemoryForCodeAndData is true.
        /// </summary>
        int MemoryForDataBlocksOnly { get; }

        /// <summary>
        /// The attribute is used to expand from loadmemory. Will be removed in V14. Used instead <see cref="LoadMemoryNotExpandable"/>
        /// </summary>
        [Obsolete("Will be removed in V14. Use instead property LoadMemoryNotExpandable")]
        bool LoadMemoryExpandable { get; }
        /// <summary>
        /// The attribute is used to handle failures of the general download in stop (E7:20.0), e.g. INV_CONT_VAR = 1100016,
        /// which cannot be downloaded in stop by general download. This is only a workaround, because some cpu support downloading
        /// INVALID_CONTROLLER_VAR, so normally the system does not need such a workaround.
        /// </summary>
        bool LoadMemoryNotExpandable { get; }
        /// <summary>
        /// The attribute is used to handle failures of the general download in stop (E7:20.0), e.g. INV_CONT_VAR = 1100016,
        /// which cannot be downloaded in stop by general download and which cannot detected in advance. This attribute is
        /// used to suppress the failed download ("Download in stop failed. Do you want to download complete ?").
        /// </summary>
        bool StopConfirmationSuppressed { get; }
    }
}
