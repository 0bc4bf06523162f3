/*
 * Holds the classic and plus download property readers. Both override ReadProperties, call the
 * base reading first and then assign DownloadInRun, which they inherit from the download base. The
 * classic reader requires that entry. The plus reader gives it a default of 0 and also reads a
 * long list of download capability flags and sizes. Every value keeps its C# default until
 * ReadProperties runs, and each call overwrites all of them.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.Meta;
using MoM = Siemens.Welrator.HwConfiguration.Messages;
using OptimizeContract;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockHandling.Common;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.ApplicationServices;
using TieUtility;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides Classic Download related properties from MddService (mod7)
    /// </summary>
    internal class MddServiceClassicDownload : MddServiceDownload, IMDDClassicServiceDownload
    {
        internal MddServiceClassicDownload(IMddProperties mddProperties) : base(mddProperties) { }

        public override void ReadProperties()
        {
            base.ReadProperties();
            // In the classic reader this entry is read through the OrThrow helper with no
            // fallback, whereas the plus reader supplies a default of 0 for the same key.
            DownloadInRun = GetMddPropertyOrThrow<int>("IecplDownloadableObjectsInRun");
        }
    }

    /// <summary>
    /// Provides Plus Download related properties from MddService (mod7)
    /// </summary>
    internal class MddServicePlusDownload : MddServiceDownload, IMDDPlusServiceDownloadInternal
    {
        #region Properties
        /// <summary>
        /// Each property below is assigned only in ReadProperties. Before that call the bools read
        /// false and the numbers read 0, which is not always the same as the default argument used
        /// later, such as ConsistencySize 64 or the -1 sizes.
        /// </summary>
        public bool CollectiveService { get; protected set; }
        public bool ProgressBar { get; protected set; }
        public byte CRC { get; protected set; }
        public bool ConstantObjects { get; protected set; }
        public bool BlockTitleAndComment { get; protected set; }
        public bool ChangeCounterCopy { get; protected set; }
        public bool CultureAttribute { get; protected set; }
        public bool TagsCount { get; protected set; }
        public bool UDTSupport { get; protected set; }
        public int BindingCapability { get; protected set; }
        public int MemoryForUnlinkedDB { get; protected set; }
        public int BlockHeaderSize { get; protected set; }
        public bool HardwareOBsUseStandardRid { get; protected set; }
        public bool TypeInfoBlobForUDTs { get; protected set; }
        public bool SyncBeforeDownload { get; protected set; }
        public bool SupportsEnhancedAdonisMemcopy { get; protected set; }
        public int ConsistencySize { get; protected set; }
        public int FileSeparationBlockSize { get; protected set; }
        public int S5TimerRetainMemoryConsumption { get; protected set; }
        public int S5CounterRetainMemoryConsumption { get; protected set; }
        public bool SupportMultiLanguageDownload { get; protected set; }

        public bool SupportsEncryptedConstants { get; protected set; }

        /// <summary>
        /// This device supports OPCUA server activation and deactivation
        /// </summary>
        public bool SupportsOPCUAServerRestart { get; protected set; }

        /// <summary>
        /// The target cannot backup or restore serdos data properly, therefore PlcSim needs to backup
        /// serdos data from the memory card
        /// </summary>
        public bool SoftwareForPlcSimMemoryCard { get; protected set; }

        public int SupportKeepCurrentValues { get; protected set; }

        #endregion

        internal MddServicePlusDownload(IMddProperties mddProperties) : base(mddProperties)
        { }

        /// <summary>
        /// This reader sets many properties, but it does not validate them or cross-check one
        /// against another; each value is taken alone from its own entry.
        /// </summary>
        public override void ReadProperties()
        {
            base.ReadProperties();

            // This is the same inherited property the classic reader sets, but here an absent
            // entry gives 0 instead of having no fallback.
            DownloadInRun = GetMddPropertyOrDefault<int>("IecplDownloadableObjectsInRun", 0);
            CollectiveService = GetMddPropertyOrDefault<bool>("IecplCollectiveService", false);
            ProgressBar = GetMddPropertyOrDefault<bool>("IecplProgressBar", false);
            // CRC is a byte whose default argument is 1, not 0.
            CRC = GetMddPropertyOrDefault<byte>("IecplCRC", 1);
            ConstantObjects = GetMddPropertyOrDefault<bool>("IecplConstantObjects", false);
            BlockTitleAndComment = GetMddPropertyOrDefault<bool>("IecplBlockTileAndComment", false);
            ChangeCounterCopy = GetMddPropertyOrDefault<bool>("IecplChangeCounterCopy", false);
            CultureAttribute = GetMddPropertyOrDefault<bool>("IecplDownloadCultureAttribute", false);
            TagsCount = GetMddPropertyOrDefault<bool>("IecplDownloadTagsCount", false);
            UDTSupport = GetMddPropertyOrDefault<bool>("IecplUDTSupported", false);
            BindingCapability = GetMddPropertyOrDefault<int>("IecplDownloadBindingCapability", 0);
            MemoryForUnlinkedDB = GetMddPropertyOrDefault<int>("IecplDownloadMemoryForUnlinkedDB", 0);
            BlockHeaderSize = GetMddPropertyOrDefault<int>("IecplBlockHeaderSize", 0);
            // The property name and the entry key differ in wording, so searching for one will not
            // find the other.
            HardwareOBsUseStandardRid = GetMddPropertyOrDefault<bool>("IecplHardwareInterruptObsUseStandardRids", false);
            TypeInfoBlobForUDTs = GetMddPropertyOrDefault<bool>("IecplDownloadTypeInfoBlobForUDTs", false);
            SyncBeforeDownload = GetMddPropertyOrDefault<bool>("IecplSyncBeforeDownload", false);
            SupportsEnhancedAdonisMemcopy = GetMddPropertyOrDefault<bool>("IecplDownloadSupportsEnhancedAdonisMemcopy", false);
            // ConsistencySize is the only size here with a positive default argument, 64.
            ConsistencySize = GetMddPropertyOrDefault<int>("IecplDownloadConsistencySize", 64);
            // These three sizes use -1 as their default argument, so an absent entry reads
            // differently from an entry explicitly set to 0.
            FileSeparationBlockSize = GetMddPropertyOrDefault<int>("IecplDownloadFileSeparationBlockSize", -1);
            S5TimerRetainMemoryConsumption = GetMddPropertyOrDefault<int>("IecplS5TimerRetainMemoryConsumption", -1);
            S5CounterRetainMemoryConsumption = GetMddPropertyOrDefault<int>("IecplS5CounterRetainMemoryConsumption", -1);
            SupportMultiLanguageDownload = GetMddPropertyOrDefault<bool>("IecplSupportMultiLanguageDownload", false);
            SupportsEncryptedConstants = GetMddPropertyOrDefault<bool>("IecplDownloadSupportsEncryptedConstants", false);
            SupportsOPCUAServerRestart = GetMddPropertyOrDefault<bool>("IecplDownloadSupportsOPCUAServerRestart", false);
            SoftwareForPlcSimMemoryCard = GetMddPropertyOrDefault<bool>("IecplDownloadPlcSimMemoryCard", false);
            // SupportKeepCurrentValues is read as an int, not a bool, with a default of 0.
            SupportKeepCurrentValues = GetMddPropertyOrDefault<int>("IecplSupportKeepCurrentValues", 0);
        }
    }
}
