using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// The kind of compare scenario
    /// </summary>
    [PublicUse]
    [Flags]
    public enum CompareScenarios
    {
        /// <summary>
        /// Comparison between plc and project required
        /// </summary>
        Online = 1,

        /// <summary>
        /// Comparison between ObjectPool and project required
        /// </summary>
        Offline = 2,

        /// <summary>
        /// Comparison between classic code blocks required
        /// </summary>
        Classic = 4,

        /// <summary>
        /// Comparison between plus PlcCodeBlockDeviceItemProxy and PlusBinary required
        /// </summary>
        Plus = 8,

        /// <summary>
        /// Comparison between instance DB and library UDT
        /// </summary>
        Library = 16,

        /// <summary>
        /// Special scenario for classic-code comparison: Online and Classic
        /// </summary>
        OnlineClassic = Online | Classic,

        /// <summary>
        /// Special scenario for classic-code comparison: Offline and Classic
        /// </summary>
        OfflineClassic = Offline | Classic,

        /// <summary>
        /// Online comparison between blocks on a CPU and the project.
        /// </summary>
        OnlinePlus = Online | Plus,

        /// <summary>
        /// Offline comparison between blocks in the ObjectPool and the project.
        /// </summary>
        OfflinePlus = Offline | Plus
    }

    /// <summary>
    /// Properties of a block which are relevant for comparison.
    /// </summary>
    /// <remarks>
    /// If you add a new property, please check that it does not disturb the comparison of unit attributes.
    /// </remarks>
    [PublicUse]
    public enum ComparedProperty
    {
        /// <summary>
        /// Comparison is not performed
        /// </summary>
        Ignore = 0,

        /// <summary>
        /// the block's absolute address, i.e. block number
        /// </summary>
        Address = 1,

        /// <summary>
        /// the block's relative address, i.e. list offset in o_header.hpp
        /// </summary>
        Common = 2,

        /// <summary>
        /// The block's forcing culture
        /// </summary>
        Cultures = 3,

        /// <summary>
        /// the block's symbolic address
        /// </summary>
        DataType = 4,

        /// <summary>
        /// The timestamp, rather than the GUID
        /// </summary>
        GUID = 5,

        /// <summary>
        /// A PLC block's language offline/runtime version of with this compare is performed
        /// </summary>
        Language = 6,

        /// <summary>
        /// The safety relevance of the block's data section
        /// </summary>
        Safety = 7,

        /// <summary>
        /// The block's data containing varaible init values and flag match codes
        /// </summary>
        Value = 8,

        /// <summary>
        /// Code timestamp of a block
        /// </summary>
        CodeModifiedTimestamp = 9,

        /// <summary>
        /// Interface timestamp of a block
        /// </summary>
        InterfaceModifiedTimestamp = 10,

        /// <summary>
        /// Load relevant timestamp of a block
        /// </summary>
        LoadRelevantModifiedTimestamp = 11,

        /// <summary>
        /// Timestamp of the last modification of a block
        /// </summary>
        ModifiedTimestamp = 12,

        /// <summary>
        /// Content of a tag table
        /// </summary>
        TagTableContent = 13,

        /// <summary>
        /// Constants of a tag table
        /// </summary>
        TagTableConstants = 14,

        /// <summary>
        /// The block's function fingerprint to compare functionality changes
        /// </summary>
        FingerprintTO = 15,

        /// <summary>
        /// Information about tag types
        /// </summary>
        TagType = 16,

        /// <summary>
        /// Information about tag hmi settings (e.g. display format)
        /// </summary>
        TagHmiSetting = 17,

        /// <summary>
        /// Comment of a tag
        /// </summary>
        TagComment = 18,

        /// <summary>
        /// Information about tag table compartments
        /// </summary>
        TagTagTable = 19,

        /// <summary>
        /// Localized Texts
        /// </summary>
        Texts = 20,

        /// <summary>
        /// Fingerprint for comparing the alarm user data properties
        /// </summary>
        FingerprintAlarmUserData = 21,

        /// <summary>
        /// Fingerprint for comparing the alarm version property
        /// </summary>
        FingerprintAlarmVersion = 22,

        /// <summary>
        /// Fingerprint for comparing the code properties
        /// </summary>
        FingerprintCode = 23,

        /// <summary>
        /// Fingerprint for comparing the code properties (without Comments!) 
        /// </summary>
        FingerprintProgramCodeWithOutComments = 24,

        /// <summary>
        /// Fingerprint for comparing the comments
        /// </summary>
        FingerprintComments = 25,

        /// <summary>
        /// Fingerprint for comparing the event properties
        /// </summary>
        FingerprintEvent = 26,

        /// <summary>
        /// Fingerprint for comparing the general properties
        /// </summary>
        FingerprintGeneral = 27,

        /// <summary>
        /// Fingerprint for comparing the interface properties
        /// </summary>
        FingerprintInterface = 28,

        /// <summary>
        /// Fingerprint for comparing the library type properties
        /// </summary>
        FingerprintLibraryType = 29,

        /// <summary>
        /// Fingerprint for comparing the runtime properties
        /// </summary>
        FingerprintRuntime = 30,

        /// <summary>
        /// Fingerprint for comparing the supervision properties
        /// </summary>
        FingerprintSupervision = 31,

        /// <summary>
        /// Fingerprint for comparing the unit code element properties
        /// </summary>
        FingerprintUnitCodeElementProperties = 32,

        /// <summary>
        /// Fingerprint for comparing the unit interface properties
        /// </summary>
        FingerprintUnitInterface = 33,

        /// <summary>
        /// Fingerprint for comparing the textual interface editor properties
        /// </summary>
        FingerprintTextualInterfaceEditor = 34,
        // Whether the leaf blocks are equal, as the safety program's compare (073) asks (a value after the highest).
        LeafBlockEquals = 35,
    }
}
