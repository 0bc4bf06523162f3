/*
 * Holds the memory and download settings of a target, read from the MDD property set passed to the
 * constructor. Nothing is read at construction. ReadProperties lets the base read first, then
 * takes the two memory sizes as required values and most remaining flags and sizes as optional
 * ones with fixed fallbacks. Until ReadProperties runs, every property keeps its type default.
 */
#region Using directives

using System.Diagnostics.CodeAnalysis;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Setters are protected, so values change only through ReadProperties or a subclass.
    /// </summary>
    internal class MddServiceDownload : MDDServiceBase, IMDDServiceDownload
    {
        internal MddServiceDownload(MddPersistentCache.IMddProperties mddProperties)
            : base(mddProperties, null)
        {
        }


        /// <summary>
        /// For <see cref="IMDDServiceDownload.InternalLoadMemory"/>
        /// </summary>
        public long InternalLoadMemory { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDServiceDownload.WorkingMemory"/>
        /// </summary>
        public int WorkingMemory { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDServiceDownload.DownloadInRun"/>
        /// </summary>
        public int DownloadInRun { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDServiceDownload.TypeInfoBLOB"/>
        /// </summary>
        public bool TypeInfoBLOB { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDServiceDownload.SeparateMemoryForCodeAndData"/>
        /// </summary>
        public bool SeparateMemoryForCodeAndData { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDServiceDownload.MemoryForDataBlocksOnly"/>
        /// </summary>
        public int MemoryForDataBlocksOnly { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDServiceDownload.LoadMemoryExpandable"/>
        /// </summary>
        public bool LoadMemoryExpandable { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDServiceDownload.LoadMemoryNotExpandable"/>
        /// </summary>
        public bool LoadMemoryNotExpandable { get; protected set; }

        /// <summary>
        /// For <see cref="IMDDServiceDownload.StopConfirmationSuppressed"/>
        /// </summary>
        public bool StopConfirmationSuppressed { get; protected set; }


        /// <summary>
        /// <see cref="MDDServiceBase.ReadProperties"/>
        /// </summary>
        [SuppressMessage("ReSharper", "AccessToStaticMemberViaDerivedType")]
        public override void ReadProperties()
        {
            // Runs first so base values are in place before this class adds its own.
            base.ReadProperties();

            // Read with the OrThrow lookup: if this lookup throws, ReadProperties stops here and
            // none of the later assignments run.
            InternalLoadMemory = GetMddPropertyOrThrow<long>("IecplInternalLoadMemory");
            WorkingMemory = GetMddPropertyOrThrow<int>("IecplWorkingMemory");

            // The optional values fall back to false, or to 0 for MemoryForDataBlocksOnly, so a
            // property set lacking them still reads through.
            TypeInfoBLOB = GetMddPropertyOrDefault("IecplDownloadTypeInfoBlob", false);
            SeparateMemoryForCodeAndData = GetMddPropertyOrDefault("IecplDownloadSeparateMemoryForCodeAndData", false);
            MemoryForDataBlocksOnly = GetMddPropertyOrDefault("IecplDownloadMemoryForDataBlocksOnly", 0);
            LoadMemoryExpandable = GetMddPropertyOrDefault("IecplDownloadLoadMemoryExpandable", false);
            LoadMemoryNotExpandable = GetMddPropertyOrDefault("IecplDownloadLoadMemoryNotExpandable", false);
            StopConfirmationSuppressed = GetMddPropertyOrDefault("IecplDownloadStopConfirmationSuppressed", false);
        }
    }
}
