/*
 * Download-related capability values extending IMDDServiceDownload, mixing bool flags with byte
 * and int values. All are exposed through getters only, and IMDDPlusServiceDownloadInternal builds
 * further values on top of this interface.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IMDDPlusServiceDownload : IMDDServiceDownload
    {
        bool CollectiveService { get; }
        bool ProgressBar { get; }
        /// <summary>
        /// A byte rather than a bool, so it can hold up to 256 distinct values instead of a plain
        /// on-off flag.
        /// </summary>
        byte CRC { get; }
        bool ConstantObjects { get; }
        bool BlockTitleAndComment { get; }
        bool ChangeCounterCopy { get; }
        bool CultureAttribute { get; }

        bool TagsCount { get; }
        bool UDTSupport { get; }
        int BindingCapability { get; }
        int MemoryForUnlinkedDB { get; }
        int BlockHeaderSize { get; }
        bool HardwareOBsUseStandardRid { get; }
        bool TypeInfoBlobForUDTs { get; }
        bool SyncBeforeDownload { get; }
        bool SupportsEnhancedAdonisMemcopy { get; }
        int ConsistencySize { get; }
        int FileSeparationBlockSize { get; }
        bool SupportMultiLanguageDownload { get; }
        bool SupportsEncryptedConstants { get; }
        bool SupportsOPCUAServerRestart { get; }
        bool SoftwareForPlcSimMemoryCard { get; }
    }
}
