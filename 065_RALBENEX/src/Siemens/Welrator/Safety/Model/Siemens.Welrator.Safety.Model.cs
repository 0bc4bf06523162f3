/*
 * Declares the typed property contracts for a family of attribute sets, each one an interface that
 * extends ObjectFrame's IAttributeSet, so any code that accepts an IAttributeSet also accepts
 * them. The sets cover signatures, failsafe compilation and program settings, online execution
 * state, runtime groups and OPC UA safety provider and consumer data. The interfaces declare only
 * get/set properties, so there is no control flow, shared state or required call order here;
 * storage, defaults and validation belong to whatever implements them. Interfaces with unsigned
 * members are marked CLSCompliant(false), and three sets carry Obsolete.
 */
using System;
using System.Resources;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// Interface of the attribute set FSignature
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IFSignature : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// Every member here is a get/set pair, so an implementer must supply both accessors; the
        /// interface itself enforces no range, uniqueness or null rule on ID or any other property.
        /// </summary>
        int ID
        {
            get; set;
        }

        /// <summary>
        /// System.DateTime is a value type, so BuildTime can never be null, and an unset time has
        /// to be represented by some agreed value instead.
        /// </summary>
        System.DateTime BuildTime
        {
            get; set;
        }

        string Name
        {
            get; set;
        }

        /// <summary>
        /// Type is a short, limited to -32,768 through 32,767; widening it to int loses nothing,
        /// but an int such as 40,000 cast back unchecked becomes -25,536.
        /// </summary>
        short Type
        {
            get; set;
        }

        int Value
        {
            get; set;
        }

        /// <summary>
        /// Nothing in this contract keeps ValueString or ValueStringCoded in step with Value, so an
        /// implementer that sets one does not get the others updated by the interface.
        /// </summary>
        string ValueString
        {
            get; set;
        }

        string ValueStringCoded
        {
            get; set;
        }

        /// <summary>
        /// Value is 32-bit and Value_c is a 64-bit long, so any Value fits into Value_c unchanged,
        /// while a long such as 5,000,000,000 exceeds int.MaxValue (2,147,483,647) and cannot be
        /// stored back into Value without loss.
        /// </summary>
        long Value_c
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set FailsafeCompilationInfo
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [global::System.CLSCompliant(false)]
    public interface IFailsafeCompilationInfo : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        int CompilationType
        {
            get; set;
        }

        /// <summary>
        /// uint lies outside the Common Language Specification, which is why this member and its
        /// interface carry CLSCompliant(false); its range is 0 to 4,294,967,295, and 3,000,000,000
        /// cast unchecked to int comes out as -1,294,967,296.
        /// </summary>
        [global::System.CLSCompliant(false)]
        uint FunctionVersionId
        {
            get; set;
        }

        /// <summary>
        /// OverallSignature is an int here and in IRuntimegroupInfo, so the two compare directly,
        /// whereas OverallSignatureAfterConvert in IFailsafeInfo is a string and needs parsing
        /// before any numeric comparison.
        /// </summary>
        int OverallSignature
        {
            get; set;
        }

        int OverallSystemSignature
        {
            get; set;
        }

        /// <summary>
        /// TimeLastGen is a long here and in IRuntimegroupInfo; the interface fixes only its 64-bit
        /// width, not a unit or starting point.
        /// </summary>
        long TimeLastGen
        {
            get; set;
        }

        /// <summary>
        /// The collection-typed properties that follow hold ObjectFrame values, so whether setting
        /// one replaces or shares the underlying data is decided by those types and by the
        /// implementer, not by this interface.
        /// </summary>
        CoreArrayString UsedFunctionVersions
        {
            get; set;
        }

        CoreMap UsedLibraryGuids
        {
            get; set;
        }

        CoreArrayString UsedNamedValueTypes
        {
            get; set;
        }

        CoreArrayString UsedObjects
        {
            get; set;
        }

        CoreArrayString UsedObjectsBlockNumberRelated
        {
            get; set;
        }

        /// <summary>
        /// This and SafetySystemVersion in IFailsafeProgramSettings are both strings, so comparing
        /// them is text comparison rather than numeric version comparison; under ordinal ordering
        /// "10" sorts before "9".
        /// </summary>
        string UsedSafetySystemVersion
        {
            get; set;
        }

        CoreArrayString UsedTypes
        {
            get; set;
        }

        string VersionOfUsedObjects
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set FailsafeInfo
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [global::System.CLSCompliant(false)]
    public interface IFailsafeInfo : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        string FConvertLogStatus
        {
            get; set;
        }

        bool FailsafeCreatedByConsistentUpload
        {
            get; set;
        }

        /// <summary>
        /// As a DateTime value type this timestamp cannot be null, so "never upgraded" must be
        /// expressed by a chosen value.
        /// </summary>
        System.DateTime FailsafeLastUpgradeTimeStamp
        {
            get; set;
        }

        string FailsafeName
        {
            get; set;
        }

        string FailsafeType
        {
            get; set;
        }

        string OverallSignatureAfterConvert
        {
            get; set;
        }

        /// <summary>
        /// SafetyHardwareSignatureExpected shares the uint type of SafetyHardwareSignature and
        /// HardwareSignatureDuringGeneration, so the three can be compared without any conversion
        /// or sign change.
        /// </summary>
        [global::System.CLSCompliant(false)]
        uint SafetyHardwareSignatureExpected
        {
            get; set;
        }

        int SafetyTagDataTypeErrorReason
        {
            get; set;
        }

        /// <summary>
        /// The two Transient flags are ordinary independent bools in this contract; nothing here
        /// stops both being true at once.
        /// </summary>
        bool TransientMergeChangeProgramState
        {
            get; set;
        }

        bool TransientUpgradeProgramState
        {
            get; set;
        }

        int VersionofStructure
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set FailsafeMigrationInfo
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [global::System.CLSCompliant(false)]
    [global::System.Obsolete("The attribute set is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public interface IFailsafeMigrationInfo : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// Because the whole interface carries Obsolete without the error argument, every reference
        /// to it or its members produces a warning with the attached message but is still
        /// permitted.
        /// </summary>
        string MigratedBy
        {
            get; set;
        }

        System.DateTime MigratedOn
        {
            get; set;
        }

        string MigratedProgramName
        {
            get; set;
        }

        /// <summary>
        /// MigrationStatus is unsigned, so it cannot hold negative status codes; a negative int
        /// cast unchecked to uint wraps, for example -1 becomes 4,294,967,295.
        /// </summary>
        [global::System.CLSCompliant(false)]
        uint MigrationStatus
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set FailsafeOnlineExecutionData
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IFailsafeOnlineExecutionData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        int FCTRL1IDBFastest
        {
            get; set;
        }

        /// <summary>
        /// FGlobDBNr is a signed int whereas GlobDBNr in IFailsafeProgramSettings is a uint, so
        /// copying between them needs a cast; uint values above 2,147,483,647 turn negative when
        /// cast unchecked into FGlobDBNr.
        /// </summary>
        int FGlobDBNr
        {
            get; set;
        }

        int FLibControlMask
        {
            get; set;
        }

        string FPLCFunction
        {
            get; set;
        }

        int FailsafeProgramID
        {
            get; set;
        }

        string LegitimationState
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set FailsafeOnlineExecutionMode
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IFailsafeOnlineExecutionMode : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        int CurrentDebugMode
        {
            get; set;
        }

        /// <summary>
        /// CurrentExecutionMode is a string while the neighbouring mode properties are ints, so it
        /// cannot be compared against them without a parse or lookup chosen by the caller.
        /// </summary>
        string CurrentExecutionMode
        {
            get; set;
        }

        int CurrentSafetyMode
        {
            get; set;
        }

        int DBInitState
        {
            get; set;
        }

        /// <summary>
        /// SafetyModeCanBeDisabled is an int here but a bool of the same name in
        /// IFailsafeProgramSettings, so neither assigns to the other directly and any mapping
        /// between them must be decided by the calling code.
        /// </summary>
        int SafetyModeCanBeDisabled
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set FailsafeProgramSettings
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [global::System.CLSCompliant(false)]
    public interface IFailsafeProgramSettings : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        bool ActivateFChangelog
        {
            get; set;
        }

        string AdvancedSettings
        {
            get; set;
        }

        int AutomaticOrManual
        {
            get; set;
        }

        string CodedProtectionSystemConceptVersion
        {
            get; set;
        }

        /// <summary>
        /// CompileCount is unsigned and cannot go below zero; an unchecked increment from
        /// 4,294,967,295 wraps to 0, while a checked one throws OverflowException.
        /// </summary>
        [global::System.CLSCompliant(false)]
        uint CompileCount
        {
            get; set;
        }

        /// <summary>
        /// Each From/To pair in this set is two independent ints; the interface does not require
        /// From to be at most To, so code reading a range should not assume it is ordered or
        /// non-empty.
        /// </summary>
        int DatablockFrom
        {
            get; set;
        }

        int DatablockTo
        {
            get; set;
        }

        string FProgramPasswordPlus
        {
            get; set;
        }

        int FunctionblockFrom
        {
            get; set;
        }

        int FunctionblockTo
        {
            get; set;
        }

        int FunctionsFrom
        {
            get; set;
        }

        int FunctionsTo
        {
            get; set;
        }

        /// <summary>
        /// GlobDBNr is a uint, unlike the signed FGlobDBNr in IFailsafeOnlineExecutionData, so a
        /// negative number can never be stored here.
        /// </summary>
        [global::System.CLSCompliant(false)]
        uint GlobDBNr
        {
            get; set;
        }

        int LocaldataLength
        {
            get; set;
        }

        /// <summary>
        /// The MainSafety Fb, Fc and Idb ranges are again unconstrained int pairs, and nothing
        /// keeps them from overlapping one another or the general block ranges above.
        /// </summary>
        int MainSafetyFbFrom
        {
            get; set;
        }

        int MainSafetyFbTo
        {
            get; set;
        }

        int MainSafetyFcFrom
        {
            get; set;
        }

        int MainSafetyFcTo
        {
            get; set;
        }

        int MainSafetyIdbFrom
        {
            get; set;
        }

        int MainSafetyIdbTo
        {
            get; set;
        }

        /// <summary>
        /// SafetyHardwareSignature shares the uint type of SafetyHardwareSignatureExpected in
        /// IFailsafeInfo, so the two compare with a plain equality check.
        /// </summary>
        [global::System.CLSCompliant(false)]
        uint SafetyHardwareSignature
        {
            get; set;
        }

        bool SafetyModeCanBeDisabled
        {
            get; set;
        }

        /// <summary>
        /// The timeout is declared only as a uint, so the contract fixes its range at 0 to
        /// 4,294,967,295 but not its unit.
        /// </summary>
        [global::System.CLSCompliant(false)]
        uint SafetyModeDeactivationTimeOut
        {
            get; set;
        }

        string SafetySystemVersion
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set FailsafeVersion
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IFailsafeVersion : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// The set has this single property, so IFailsafeVersion exposes its data only through the
        /// ArrayOfFailsafeVersions value.
        /// </summary>
        ArrayOfFailsafeVersions FailsafeVersions
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set GlobalFIOStatusBlockInfo
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [global::System.CLSCompliant(false)]
    public interface IGlobalFIOStatusBlockInfo : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// The uint type matches the other hardware-signature properties in this file, so
        /// comparisons need no cast.
        /// </summary>
        [global::System.CLSCompliant(false)]
        uint HardwareSignatureDuringGeneration
        {
            get; set;
        }

        int HardwareSignatureType
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set LibraryBlockInfo
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ILibraryBlockInfo : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        bool IsTypeLibElementWithCoded
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set RuntimegroupCommunicationInfo
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IRuntimegroupCommunicationInfo : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        int FailsafeRuntimegroupCommunicationDB
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set RuntimegroupInfo
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IRuntimegroupInfo : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// Each block-number and identifier property in this set is a separate int; the contract
        /// neither requires them to be positive nor distinct, so Ctrl1Number may equal Ctrl2Number
        /// as far as the interface is concerned.
        /// </summary>
        int CallBlockNumber
        {
            get; set;
        }

        string Control1IDBSymbol
        {
            get; set;
        }

        int Ctrl1Number
        {
            get; set;
        }

        int Ctrl2Number
        {
            get; set;
        }

        int LocaldataMissing
        {
            get; set;
        }

        /// <summary>
        /// MaxCycleTime and WarningCycletime are independent ints; nothing here enforces that one
        /// is smaller than the other.
        /// </summary>
        int MaxCycleTime
        {
            get; set;
        }

        int OverallSignature
        {
            get; set;
        }

        /// <summary>
        /// The pre- and post-processor names are strings with no null or emptiness rule imposed by
        /// the interface.
        /// </summary>
        string PostProcessorFCName
        {
            get; set;
        }

        string PreProcessorFCName
        {
            get; set;
        }

        int ProgramblockIDB
        {
            get; set;
        }

        int ProgramblockNr
        {
            get; set;
        }

        int ProgramblockType
        {
            get; set;
        }

        int RuntimegroupDB
        {
            get; set;
        }

        int RuntimegroupID
        {
            get; set;
        }

        int SafetyMainCallerNumber
        {
            get; set;
        }

        int SafetyMainCallerType
        {
            get; set;
        }

        int SysAckOpAckId
        {
            get; set;
        }

        long TimeLastGen
        {
            get; set;
        }

        int WarningCycletime
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set SafetyOverOpcUaConsumerData
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [global::System.CLSCompliant(false)]
    [global::System.Obsolete("The attribute set is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public interface ISafetyOverOpcUaConsumerData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// BaseId is a Guid value type, so it always holds some value and cannot be null.
        /// </summary>
        System.Guid BaseId
        {
            get; set;
        }

        string Namespace
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint NamespaceId
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint NodeId
        {
            get; set;
        }

        /// <summary>
        /// ProviderId is a ulong here but a uint in IUaSafetyConsumerUaData and
        /// IUaSafetyProviderUaData; an unchecked narrowing keeps only the low 32 bits, so
        /// 4,294,967,296 becomes 0 and 4,294,967,297 becomes 1.
        /// </summary>
        [global::System.CLSCompliant(false)]
        ulong ProviderId
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set SafetyOverOpcUaProviderData
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [global::System.CLSCompliant(false)]
    [global::System.Obsolete("The attribute set is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public interface ISafetyOverOpcUaProviderData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        System.Guid BaseId
        {
            get; set;
        }

        /// <summary>
        /// DataStatus, GenericNodeId and the data-type properties are CoreBlob values, the same
        /// type used by the newer UA data sets, so they can be carried across without conversion.
        /// </summary>
        CoreBlob DataStatus
        {
            get; set;
        }

        CoreBlob GenericNodeId
        {
            get; set;
        }

        string InterfaceId
        {
            get; set;
        }

        string InterfaceName
        {
            get; set;
        }

        string Mapping
        {
            get; set;
        }

        string Namespace
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint ProviderDelay
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        ulong ProviderId
        {
            get; set;
        }

        CoreBlob StructuredDataType
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set UaSafetyConsumerSpecificData
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IUaSafetyConsumerSpecificData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// The mapping properties are plain strings in this contract, so their format is enforced
        /// only by whoever reads and writes them.
        /// </summary>
        string BaseIdMapping
        {
            get; set;
        }

        string ClientInterfaceId
        {
            get; set;
        }

        string ClientInterfaceName
        {
            get; set;
        }

        /// <summary>
        /// GlobalNamespaceIndex is a signed int, so the contract itself does not rule out negative
        /// indexes.
        /// </summary>
        int GlobalNamespaceIndex
        {
            get; set;
        }

        string ListDataNodeName
        {
            get; set;
        }

        string NonSafetyMapping
        {
            get; set;
        }

        string SafetyDataMapping
        {
            get; set;
        }

        string SapiInputMapping
        {
            get; set;
        }

        string SapiOutputMapping
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set UaSafetyConsumerUaData
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [global::System.CLSCompliant(false)]
    public interface IUaSafetyConsumerUaData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>
        /// BaseId and BaseIdActive are separate Guid values; nothing here keeps them equal, so code
        /// must decide which of the two it reads.
        /// </summary>
        System.Guid BaseId
        {
            get; set;
        }

        System.Guid BaseIdActive
        {
            get; set;
        }

        bool ClientImplemented
        {
            get; set;
        }

        /// <summary>
        /// ConsumerId and ConsumerIdActive follow the same pattern as the BaseId pair, two
        /// independent uints with no rule linking them.
        /// </summary>
        [global::System.CLSCompliant(false)]
        uint ConsumerId
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint ConsumerIdActive
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint ConsumerTimeout
        {
            get; set;
        }

        CoreBlob DataStatus
        {
            get; set;
        }

        /// <summary>
        /// ErrorIntervalLimit is a ushort limited to 0 through 65,535; an int of 70,000 cast
        /// unchecked to ushort becomes 4,464.
        /// </summary>
        [global::System.CLSCompliant(false)]
        ushort ErrorIntervalLimit
        {
            get; set;
        }

        CoreBlob GenericNodeId
        {
            get; set;
        }

        bool IsNonSafetyDataPlaceholderUsed
        {
            get; set;
        }

        string NamespaceUri
        {
            get; set;
        }

        CoreBlob NonSafetyDataType
        {
            get; set;
        }

        bool OperatorAckNecessary
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint ProviderId
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint ProviderIdActive
        {
            get; set;
        }

        /// <summary>
        /// ProviderLevel is a byte, so it ranges from 0 to 255, and 256 cast unchecked becomes 0.
        /// </summary>
        byte ProviderLevel
        {
            get; set;
        }

        bool PubSubImplemented
        {
            get; set;
        }

        CoreBlob SafetyDataType
        {
            get; set;
        }

        string StructureIdentifier
        {
            get; set;
        }

        string StructureIdentifierImplicit
        {
            get; set;
        }

        /// <summary>
        /// StructureSignature and StructureSignatureImplicit are independent uints, while
        /// StructureSignatureVersion below is only a ushort, so storing a uint version there needs
        /// a narrowing cast.
        /// </summary>
        [global::System.CLSCompliant(false)]
        uint StructureSignature
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint StructureSignatureImplicit
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        ushort StructureSignatureVersion
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set UaSafetyProviderSpecificData
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IUaSafetyProviderSpecificData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        string BaseIdMapping
        {
            get; set;
        }

        /// <summary>
        /// This set has both GlobalNamespaceIndex and LocalNamespaceIndex as separate ints, and
        /// nothing requires them to differ.
        /// </summary>
        int GlobalNamespaceIndex
        {
            get; set;
        }

        string InputSignalsMapping
        {
            get; set;
        }

        int LocalNamespaceIndex
        {
            get; set;
        }

        string NonSafetyDataMapping
        {
            get; set;
        }

        string OutputSignalsMapping
        {
            get; set;
        }

        string ProviderIdMapping
        {
            get; set;
        }

        string SafetyDataMapping
        {
            get; set;
        }

        string ServerInterfaceId
        {
            get; set;
        }

        string ServerInterfaceName
        {
            get; set;
        }
    }

    /// <summary>
    /// Interface of the attribute set UaSafetyProviderUaData
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [global::System.CLSCompliant(false)]
    public interface IUaSafetyProviderUaData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        System.Guid BaseId
        {
            get; set;
        }

        System.Guid BaseIdActive
        {
            get; set;
        }

        /// <summary>
        /// BaseIdGeneratorVersion is unsigned, adding one more CLS-incompatible member to this
        /// interface.
        /// </summary>
        [global::System.CLSCompliant(false)]
        uint BaseIdGeneratorVersion
        {
            get; set;
        }

        CoreBlob DataStatus
        {
            get; set;
        }

        CoreBlob DiagnosticNonSafetyDataType
        {
            get; set;
        }

        CoreBlob DiagnosticSafetyDataType
        {
            get; set;
        }

        CoreBlob GenericNodeId
        {
            get; set;
        }

        bool IsNonSafetyDataPlaceholderUsed
        {
            get; set;
        }

        string NamespaceUri
        {
            get; set;
        }

        CoreBlob NonSafetyDataType
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint ProviderDelay
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint ProviderId
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint ProviderIdActive
        {
            get; set;
        }

        byte ProviderLevel
        {
            get; set;
        }

        /// <summary>
        /// PubSubImplemented and ServerImplemented are independent bools, so the contract allows
        /// both, either or neither to be true.
        /// </summary>
        bool PubSubImplemented
        {
            get; set;
        }

        CoreBlob SafetyDataType
        {
            get; set;
        }

        bool ServerImplemented
        {
            get; set;
        }

        string StructureIdentifier
        {
            get; set;
        }

        string StructureIdentifierImplicit
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint StructureSignature
        {
            get; set;
        }

        [global::System.CLSCompliant(false)]
        uint StructureSignatureImplicit
        {
            get; set;
        }

        /// <summary>
        /// StructureSignatureVersion is a ushort capped at 65,535, the same type as its counterpart
        /// in IUaSafetyConsumerUaData, so values copy between the two sets unchanged.
        /// </summary>
        [global::System.CLSCompliant(false)]
        ushort StructureSignatureVersion
        {
            get; set;
        }
    }
}
