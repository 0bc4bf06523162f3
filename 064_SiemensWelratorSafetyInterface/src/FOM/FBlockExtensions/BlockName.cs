using System;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Represents the flavour of a block.
    /// </summary>
    public enum BlockName
    {
        /// <summary>
        /// There is no valid business name of the block.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The business name of the block describing that this block contains safety system information.
        /// </summary>
        FSystemInfoDb = 1,

        /// <summary>
        /// The business name of the block describing that this block contains data for F-runtime.
        /// </summary>
        FMetaInfoDb = 2,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block PreProcessingBlock.
        /// </summary>
        FPreprocessingBlock = 3,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block PostProcessingBlock.
        /// </summary>
        FPostprocessingBlock = 4,

        /// <summary>
        /// The business name of the block describing that this block contains coded data not to be changed by user.
        /// </summary>
        FIoCodedSignalDb = 5,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block DiagnosticBlock.
        /// </summary>
        FDiagnosticBlock = 6,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block DataCacheDb.
        /// </summary>
        FDataCacheDb = 7,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block ControlBlock.
        /// </summary>
        FControlBlock = 8,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block Control1Block.
        /// </summary>
        FControl1Block = 9,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block Control2Block.
        /// </summary>
        FControl2Block = 10,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard data block Control1IDb.
        /// </summary>
        FControl1IDb = 11,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard data block Control2IDb.
        /// </summary>
        FControl2IDb = 12,

        /// <summary>
        /// The business name of the block describing that this block contains data to send F-messages to another CPU.
        /// </summary>
        FRtgCommunicationBlock = 13,

        /// <summary>
        /// The business name of the block describing that this block represents the driver schema block for the I/O F-cover.
        /// </summary>
        FIoDriverSchema = 14,

        /// <summary>
        /// The business name of the block describing that this block represents the driver instance block for the I/O F-cover.
        /// </summary>
        FIoDriverInstance = 15,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard data block EtLIIDb.
        /// </summary>
        FEtLI = 17,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard data block EtLIIDb.
        /// </summary>
        FEtLIIDb = 19,

        /// <summary>
        /// The business name of the block describing that this block contains F-SafetyGuard source code.
        /// </summary>
        [Obsolete("Vanished with V14.0. Only for historic upgrade reasons.")]
        SourceCode = 20,

        /// <summary>
        /// The business name of the block describing that this block contains F-SafetyGuard binary code.
        /// </summary>
        [Obsolete("Vanished with V14.0. Only for historic upgrade reasons.")]
        Binary = 21,

        /// <summary>
        /// The business name of the block describing that this block contains F-runtime send data for DP-Communication.
        /// </summary>
        FSendDpIdb = 22,

        /// <summary>
        /// The business name of the block describing that this block contains F-runtime receive data for DP-Communication.
        /// </summary>
        FRcvDpIdb = 23,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block SendDp.
        /// </summary>
        FSendDp = 24,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block RcvDp.
        /// </summary>
        FRcvDp = 25,

        /// <summary>
        /// The business name of the block describing that this block represents the driver instance shadow block for the I/O F-cover.
        /// </summary>
        FIoDriverInstanceShadow = 26,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block ControlDBlock.
        /// </summary>
        FControlDBlock = 27,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block ControlRTBlock.
        /// </summary>
        FControlRTBlock = 28,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard data block GlobFIOStatusBlock
        /// </summary>
        FGlobFIOStatusBlock = 29,

        /// <summary>
        /// The business name of the block describing that this block contains corrections generated during compilation.
        /// </summary>
        GlobalCorrectionDb = 30,

        /// <summary>
        /// The business name of the block describing that this block contains F-program global context adaption stuff.
        /// </summary>
        GlobalContextAdaption = 31,

        /// <summary>
        /// The business name of the block describing that this block represents a dearchived library block.
        /// </summary>
        DearchivedLibraryBlock = 32,

        /// <summary>
        /// The business name of the block describing that this block represents the driver schema block for the communications F-Cover.
        /// </summary>
        FComCoverSchema = 33,

        /// <summary>
        /// The business name of the block describing that this block represents the driver instance block for communications F-cover.
        /// </summary>
        FComCoverInstance = 34,

        /// <summary>
        /// The business name of the block describing that this block represents the driver schema block for the provider F-Cover.
        /// </summary>
        OpcProviderSchema = 35,

        /// <summary>
        /// The business name of the block describing that this block represents the driver instance block for the provider F-Cover.
        /// </summary>
        OpcProviderInstance = 36,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block ControlSMBlock.
        /// </summary>
        FControlSMBlock = 37,

        /// <summary>
        /// The business name of the block describing that this block contains the schema for the Provider diagnostic block.
        /// </summary>
        OpcProviderDiagnosticSchema = 40,

        /// <summary>
        /// The business name of the block describing that this block contains the schema for the consumer response F-cover.
        /// </summary>
        OpcConsumerResponseSchema = 41,

        /// <summary>
        /// The business name of the block describing that this block contains the instance for the consumer response F-cover.
        /// </summary>
        OpcConsumerResponseInstance = 42,

        /// <summary>
        /// The business name of the block describing that this block contains the schema for the consumer request F-cover.
        /// </summary>
        OpcConsumerRequestSchema = 43,

        /// <summary>
        /// The business name of the block describing that this block contains the instance for the consumer request F-cover.
        /// </summary>
        OpcConsumerRequestInstance = 44,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block ControlBDBlock.
        /// </summary>
        FControlBDBlock = 45,
    }
}
