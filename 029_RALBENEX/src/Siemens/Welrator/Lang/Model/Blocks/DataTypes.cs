using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Model.Blocks {
    
    
    /// <summary>
    /// No documentation is present in the meta model for this enumeration.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum AssignSerialNumber {
        
        Undef = 0,
        
        Auto = 1,
        
        Manual = 2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ActualSerialNumber = 3,
        Automatic = 4,
        AutomaticAssignment = 5,
        Automatically = 6,
        ByCopyProtection = 7,
        CurrentRTCTime = 8,
        Dynamic = 9,
        ForEachModified = 10,
        FromIm = 11,
        Manually = 12,
        Password = 13,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        AutomaticWhileCompiling = 14,
        EnteredHere = 15,
        FromOfflineTarget = 16,
        SerialNumber = 17,
        SpecificClient = 18,
    }
    
    /// <summary>
    /// Binding mode of a code block. Valid only for _CopyProtectionMode = BindToOne
    /// .
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum BindingMode {
        
        NoBinding = 0,
        
        BindToPLC = 1,
        
        BindToSDCard = 2,
        
        BindToAll = 3,
        
        BindToOne = 4,
        
        BindDynamicToPLC = 5,
        
        BindDynamicToSDCard = 6,
        // Spellings the PLC languages use: no binding, the memory card's ident and the CPU's serial
        // (1 and 2, as the copy protection mode adapter indexes its texts).
        BindingMode_None = NoBinding,
        BindingToMemoryConfiguration = UuidIdent,
        CpuSerial = 2,
        MemoryCard = UuidIdent,
        MemoryCardProtection = UuidIdent,
        ModuleProtection = CpuSerial,
        None = NoBinding,
        UuidIdent = 1,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Cpu = CpuSerial,
        OnCard = UuidIdent,
        OnSDCard = UuidIdent,
        StructureBinding = 18,
    }
    
    /// <summary>
    /// Identifies the elements that need compilation according to the attribute value (union of enumeration literals). 
    /// 
    /// REMARKS: (1) a compileNeededFor combination of [UpToDate; Binary] implicitly means, that all compile artifacts are generated. (2) this attribute is persistent, so changes need to be backwards compatible.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [FlagsAttribute()]
    [SuppressMessageAttribute("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames", Justification="Aligned to meta model")]
    public enum CompileNeededFor {
        
        None = 0,
        
        UpToDate = 1,
        
        Binary = 2,
        
        TypeInfo = 4,
        
        Binding = 8,
        
        PayloadAttributes = 16,
        
        DataBags = 32,
        
        Source = 64,
        
        Comments = 128,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        All = 129,
        AllArtifacts = 130,
        Block = 131,
        Code = 132,
        Coding = 133,
        CompileBodyOnly = 134,
        CompiledSourceBase = 135,
        Complete = 136,
        ControlData = 137,
        Error = 138,
        ExternalCode = 139,
        Interface = 140,
        InternalCode = 141,
        Library = 142,
        Loadable = 143,
        OmsOperands = 144,
        Runtime = 145,
        Simulation = 146,
        Static = 147,
        Structure = 148,
        Type = 149,
        UnspecifiedForBlock = 150,
        Up2Date = UpToDate,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        KeepAlive = 256,
        Logic = 512,
        MnC = 152,
    }
    
    /// <summary>
    /// No documentation is present in the meta model for this flags enumeration.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [FlagsAttribute()]
    [SuppressMessageAttribute("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames", Justification="Aligned to meta model")]
    public enum CompilerFlags {
        
        None = 0,
        
        IecCheck = 1,
        
        PotentialParameterPassingInRegister = 2,
        
        BlockLocalErrorHandling = 4,
        
        AutomaticEnoGeneration = 8,
        
        ArrayRangeCheck = 16,
        
        AcknowledgeErrors = 256,
        
        LockOperationModeSelection = 512,
        
        PermILProcessingModeSelection = 1024,
        
        StepSkipping = 2048,
        
        WithAlarmHandling = 4096,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        MakeProgram = 32,
    }
    
    /// <summary>
    /// No documentation is present in the meta model for this enumeration.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum ConnectionType {
        
        Undef = 0,
        
        Send = 1,
        
        Recieve = 2,
    }
    
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [FlagsAttribute()]
    [SuppressMessageAttribute("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames", Justification="Aligned to meta model")]
    public enum DataBlockAdditionalAttributes {
        
        None = 0,
        
        ExternalAccessible = 1,
        
        ExternalWriteable = 2,
        
        ExternalVisible = 4,
        
        UserDefinedRoles = 8,
    }
    
    /// <summary>
    /// Additional attributes to the data block, such as:
    ///   * is an instance DB (plus CB)
    ///   * is a shared DB (plus CB)
    ///   * is a DB with TSM function composition associated for debugging and testing purpose
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum DataBlockTechnology {
        
        Undef = 0,
        
        StandardDB = 1,
        
        TechnologyDB = 2,
        
        AccessDB = 3,
        
        DiagnosticDB = 4,
        
        VariableLink = 5,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        FB_OOC = 6,
        OpenController = 7,
        Standard = 8,
        TECHNOLOGICAL = 9,
        Technological = 10,
    }
    
    /// <summary>
    /// No documentation is present in the meta model for this enumeration.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public enum DatablockType {
        
        Undef = 0,
        
        SharedDB = 5,
        
        IDBofFB = 10,
        
        IDBofSFB = 11,
        
        DBOfType = 12,
        
        IDBOfCB = 64,
        
        IDBofFBT = 257,
        
        IDBofSDT = 258,
        
        ArrayDB = 259,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        CpuProvided = 260,
        DI_Enumeration = 261,
        ExternDb = 262,
        FbTemplate = 263,
        GlobalDatablock = 264,
        GlobalDatablockWithoutModificationTimestamp = 265,
        InstTypeDb = 266,
        ProgramInstanceDataBlock = 267,
        ProgramSharedDataBlock = 268,
        TypeV4Db = 269,
        Udt = 270,
        Undefined = 271,
        UserDb = 272,
        VatTemplate = 273,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Array = 274,
        ArrayInstance = 275,
        ArrayInstanceLocal = 276,
        Array_Instance = 277,
        CPU = 278,
        ControllerSystemDragging = 279,
        DataBlock = 280,
        DataBlockStructured = 281,
        FBData = 282,
        FBInstance = 283,
        FB_Instance = 284,
        FCData = 285,
        FunctionBlockDB = 286,
        Global = 287,
        GlobalNotOptimized = 288,
        GlobalOptimized = 289,
        GlobalUDTData = 290,
        IecDataBlock = 291,
        IecDataBlockStructured = 292,
        IecInstanceDataBlock = 293,
        IecInstanceDataBlockStructured = 294,
        Instance = 295,
        InstanceDataBlock = 296,
        InstanceDataBlockStructured = 297,
        LinkedDB = 298,
        Multi = 299,
        MultiLinked = 300,
        MultiWithoutCode = 301,
        NotExisting = 302,
        Other = 303,
        ProgramSystemBlock = 304,
        SDT = 305,
        SDTInstance = 306,
        Single = 307,
        SingleLinked = 308,
        SingleWithoutCode = 309,
        SystemDataTypeDB = 310,
        TDB = 311,
        TO = 312,
        TOWithoutCode = 313,
        TRENDSBLOCK = 314,
        TagDataBlock = 315,
        UDT_Instance = 316,
        Unknown = 317,
        UserDataTypeDB = 318,
        BlkIecFbInstanceDB = 319,
        EnterpriseSupervisionContainer = 320,
        BlkClassic = 321,
        BlkScSlClassic = 322,
        BlkScSlClassicGD = 323,
        SupervisionContainer = 324,
        InstanceDBUdt = 325,
        GlobalDB4Udt = 326,
        // The data block kind of an SPL code block (the copy protection adapters keep their property disabled for it).
        SPLCodeBlock = 327,
        // The array data block of instances, as the cross-reference names it.
        ArrayOfInstance = ArrayDB,
        // A data block of a source block (OfType, OfNumber), as the block editor's open-block handling names it.
        Source = DBOfType
    }
    
    /// <summary>
    /// Holds group dependent configuration data for a BRIVOBEX bracket group, because these may be distributed over multiple compile units.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IBracketGroupConfigurationData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Technology dependent information factored out into a back-bag for decoupling purposes using the technology data binding service.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob DataStore {
            get;
            set;
        }
        
        /// <summary>
        /// Identifier of format/version of the bag stored in chunk DataStore.
        /// </summary>
        long DataStoreDataVersion {
            get;
            set;
        }
        
        /// <summary>
        /// Unique ID of the compile unit used as originator of the data in the data store.
        /// </summary>
        System.Guid OriginatorId {
            get;
            set;
        }
    }

    /// <summary>
    /// Data relevant for the code generation in addition to the configured block source (e.g. language version of the control).
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ICodeBlockData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Flags that must be considered in the generated binary code.
        /// </summary>
        CompilerFlags ConfiguredFlags {
            get;
            set;
        }
        
        /// <summary>
        /// Language of compilation. This is relevant for hybrid languages, like BRIVOBEX, for which a blocks binary code is generated using an intermediate language (MCode).
        /// </summary>
        ProgrammingLanguage SubLanguage {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Common information stored on a compile unit, which is used to freeze "source"-related information during a configured build.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ICommonFingerprintData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Fingerprint data.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob DataStore {
            get;
            set;
        }
        
        /// <summary>
        /// Format identifier of the payload in data store.
        /// </summary>
        long DataVersion {
            get;
            set;
        }
        
        /// <summary>
        /// Status of fingerprint data.
        /// </summary>
        byte ValidState {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Data relevant for communication events
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ICommunicationEventData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Connection which triggers the event organization block
        /// </summary>
        int ConnectionID {
            get;
            set;
        }
        
        ConnectionType ConnectionType {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Holds the R/S comment text of a compile unit.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ICompileUnitCommentData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// R/S comment.
        /// </summary>
        Siemens.Automation.ObjectFrame.ICoreText Comment {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Data attached to an Compile unit. Upon changes of the payload, a check out is automatically performed by the front-end (service level).
    ///
    /// The following should be considered:
    /// Adding new attributes to the CU payload is cheap regarding the version of the payload, does not cause a data format update/compatibility violation, is typically initialized/re-written upon (proper) recompilation (typically with 'deploy' command).
    /// Payload that is independent of the compilation can be stored in an associated XML container (to avoid merge effort for this payload in multi-user scenarios).
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ICompileUnitData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        // The object the set belongs to, as the PLC languages read it of an attribute set (the core attributes give it too).
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject {
            get;
        }
        
        Siemens.Automation.ObjectFrame.CoreXmlBlob AdditionalData {
            get;
            set;
        }
        
        /// <summary>
        /// AdditionalData relevant Xml (or XBlob) version (stable).
        /// </summary>
        long AdditionalDataVersion {
            get;
            set;
        }
        
        /// <summary>
        /// Identifies the compiler (version) used to generate/update the entry.
        /// </summary>
        string CompilerVersion {
            get;
            set;
        }
        
        /// <summary>
        /// 'Pristine' source code from the user as XML. This data remains basically unchanged after user editing, is used to re-produce the display of source code upon opening an editor as well as a basis for CU compilation.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreXmlBlob Data {
            get;
            set;
        }
        
        /// <summary>
        /// Data relevant Xml (or XBlob) version (stable).
        /// </summary>
        [System.Obsolete("The attribute is marked as \'obsolete\' in the meta model and is about to be removed later o" +
            "n, its use should be avoided")]
        long DataVersion {
            get;
            set;
        }
        
        /// <summary>
        /// Identifies version of the expected related language (ie. version of the IL symbol language data is stored in m_Lang as RAW).
        /// </summary>
        string LanguageVersion {
            get;
            set;
        }
        
        /// <summary>
        /// Mnemonic flavors of the language this entry is associated with.
        /// </summary>
        Siemens.Automation.DomainModel.Mnemonic Mnemonic {
            get;
            set;
        }
        
        /// <summary>
        /// An arbitrary string provided by the language which may help associating this compile unit with a specific context or feature.
        /// </summary>
        string ProgrammingContext {
            get;
            set;
        }
        
        /// <summary>
        /// Identifier of the language this entry contains.
        /// </summary>
        ProgrammingLanguage ProgrammingLanguage {
            get;
            set;
        }
        
        /// <summary>
        /// Identifier that is used to associate a compile unit with comments on other languages and is e.g. used when switching between R/S LAD and BRIVOBEX via language associations.
        /// </summary>
        int RefID {
            get;
            set;
        }

    }
    
    /// <summary>
    /// Data relevant for cyclic interrupt events.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ICyclicInterruptEventData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Time between two interrupts
        /// </summary>
        int CyclicTime {
            get;
            set;
        }
        
        /// <summary>
        /// Time between pure interrupt and starting execution of OB.
        /// </summary>
        int PhaseShift {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Known as ESC-File, holds additional infos that are needed/used for stepping algorithms in debugger. Upon changes of the payload, a check out is automatically performed by the front-end (CoreModel.Service).
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IDebugInformationData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// ESC File.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreXmlBlob Data {
            get;
            set;
        }
        
        /// <summary>
        /// Data relevant Xml (or XBlob) version (stable).
        /// </summary>
        long DataVersion {
            get;
            set;
        }
    }
    
    /// <summary>
    /// No documentation is present in the meta model for this attribute set.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IGeneralBindingData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Indicates how the block is bound to serial number.
        /// </summary>
        AssignSerialNumber CopyProtectionAssignment {
            get;
            set;
        }
        
        /// <summary>
        /// Additional copy protection options.
        /// </summary>
        int CopyProtectionFlags {
            get;
            set;
        }
        
        /// <summary>
        /// Copy protection mode of a code block.
        /// </summary>
        BindingMode CopyProtectionMode {
            get;
            set;
        }
        
        /// <summary>
        /// The serial number for binding when CopyProtectionAssignmenut = Manual 
        ///      when CopyProtectionAssignment = Automatic 
        ///           information from compiler 
        ///      end if 
        /// end if
        /// </summary>
        string CopyProtectionSerialNumber {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Additional data bag for code blocks, which is produced by the compiler.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IGeneralBlockResultData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Time the code was compiled
        /// </summary>
        System.DateTime CompileTime {
            get;
            set;
        }
        
        /// <summary>
        /// Time the block was downloaded online.
        /// </summary>
        System.DateTime DownloadTime {
            get;
            set;
        }
        
        /// <summary>
        /// When using compilers mc7p binary generation (aka. Opsig) this value will be 
        ///      0 for a warning free compile w.r.t to the expected library usage.
        ///      A value > 0 indicates that some library is used in an unexpected way.
        /// </summary>
        int LibraryConformance {
            get;
            set;
        }
        
        /// <summary>
        /// Load memory requied [byte]
        /// </summary>
        long LoadMemoryRequired {
            get;
            set;
        }
        
        /// <summary>
        /// Work memory required [byte]
        /// </summary>
        long WorkMemoryRequired {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Data relevant for the builder in addition to the compile-able artifacts (e.g. whether the block needs to be re-compiled in a project build). This data is evtalinble for all, ie. also for other (non-ST) languages.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IGeneralBlockSourceData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Indicates if the number shall be adjusted automatically (by the programming system).
        /// </summary>
        bool AutoNumber {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        ProgrammingLanguage BlockLanguage {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Welrator.Lang.Model.Idents.BlockType BlockType {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.ICoreText Comment {
            get;
            set;
        }
        
        /// <summary>
        /// Indicates which build artifacts need to be processed.
        /// </summary>
        CompileNeededFor CompileArtifacts {
            get;
            set;
        }
        
        /// <summary>
        /// Increments each time the block changes its offline state (e.g. added, new content, imported, copy&paste).
        /// </summary>
        long CreationId {
            get;
            set;
        }
        
        /// <summary>
        /// Increments each time a block's INTERFACE changes
        /// </summary>
        long InterfaceModifiedId {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        int Number {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        bool OnlySymbolicAccess {
            get;
            set;
        }
        
        /// <summary>
        /// The original part name of the block. The original part name is part of the import/export data and is only taken into account, if the project is changed to a specific CPU variant. If not, the programming software will automatically generate a part name.
        /// </summary>
        string OriginalPartName {
            get;
            set;
        }
        
        /// <summary>
        /// Resource usage according to block change.
        /// </summary>
        ResourceType ResourceHandling {
            get;
            set;
        }
        
        /// <summary>
        /// Block needs not be compiled (manually by the user deactivated).
        /// </summary>
        bool SkipDuringMake {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        TargetGroup TargetGroup {
            get;
            set;
        }
        
        /// <summary>
        /// Increments each time the block was changed offline resulting in a xref relevant change, e.g. symbol changed, network commented, call added or deleted (blocks_fv memory)
        /// </summary>
        long XRefChangeCounter {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Additional data for DBs (incl. shared DBs).
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface IGeneralDataBlockSourceData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Additional attributes for shared DBs.
        /// </summary>
        DataBlockAdditionalAttributes AdditionalAttributes {
            get;
            set;
        }
        
        /// <summary>
        /// When Type = "instance DB", this attribute contains the name of the FB or UDT the DB belongs to
        /// </summary>
        string OfName {
            get;
            set;
        }
        
        /// <summary>
        /// When Type = "instance DB", this attribute contains the number of the FB or UDT the DB belongs to
        /// </summary>
        int OfNumber {
            get;
            set;
        }
        
        /// <summary>
        /// When Type = "instance DB", this attribute contains the type of the FB the DB belongs to
        /// </summary>
        Siemens.Welrator.Lang.Model.Idents.BlockType OfType {
            get;
            set;
        }
        
        /// <summary>
        /// Identifies the block technology (technological property of the block).
        /// </summary>
        DataBlockTechnology Technology {
            get;
            set;
        }
        
        /// <summary>
        /// Identifier of format/version of the bag stored in TemplateValues.
        /// </summary>
        long TemplateValueVersion {
            get;
            set;
        }
        
        /// <summary>
        /// Payload of template values
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob TemplateValues {
            get;
            set;
        }
        
        /// <summary>
        /// Identifies the DB type (instance, shared, system, ...).
        /// </summary>
        DatablockType Type {
            get;
            set;
        }
    }
    
    /// <summary>
    /// No documentation is present in the meta model for this attribute set.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface IIpoEventData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        [CLSCompliantAttribute(false)]
        ushort CamExecutedOnCore {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        [CLSCompliantAttribute(false)]
        uint CamMaximumCycleLoad {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        bool DistributeRealTimeCalculation {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Data configuring how the block is compiled.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ILoadableCodeBlockData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreXmlBlob BlockDebugInformation {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        long BlockDebugInformationDataVersion {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreXmlBlob CompilerSettings {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        long CompilerSettingsVersion {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        int LocalClassicDataLength {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Data that depends on other blocks loaded in the S7CPU, e.g. dependend on the device the block is loaded to and dependent on the device's TORLETEC configurations.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ILoadableDependentData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob ClosedImmediateData {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob FamilyKey {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        int LanguageLevel {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob MC7PlusData {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob OptimizeInfoData {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        string PlcFamily {
            get;
            set;
        }
    }
    
    /// <summary>
    /// This interface is base of all plus code blocks
    /// 
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface ILoadablePlusCodeBlockData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Binding MAC
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob BindingMac {
            get;
            set;
        }
        
        /// <summary>
        /// Offset to the body symbol
        /// </summary>
        int BlockNameOffset {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob CalleeListData {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        int LocalNenaDataLength {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob OpenImmediateData {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob OwnSignatureData {
            get;
            set;
        }
        
        /// <summary>
        /// Penalty for unresolved nena references for performancte evaluation
        /// </summary>
        long PenaltyBytes {
            get;
            set;
        }
        
        /// <summary>
        /// Length of unenecrypted code binary
        /// </summary>
        [CLSCompliantAttribute(false)]
        ulong UnencryptedCodeBinaryLength {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Data that applies for byte-code only setup, but is not associated with refelction image (i.e. no execution-related field like PG-REF, header-relocatio ...).
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ILoadablePlusData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Meta info about the used types.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreXmlBlob OmspTypeInfoData {
            get;
            set;
        }
    }
    
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ILoadablePlusDataBlockData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob ClassicBuffer {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob RetainBuffer {
            get;
            set;
        }
        
        /// <summary>
        /// Length of retain data buffer in byte.
        /// </summary>
        long RetainMemoryRequired {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob VolatileBuffer {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Meta data describing how the loadable binary's source was compiled.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public interface ILoadableSourceData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        LoadableSourceUsage Usage {
            get;
            set;
        }
    }
    
    /// <summary>
    /// No documentation is present in the meta model for this attribute set.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface ILookAheadEventData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        [CLSCompliantAttribute(false)]
        ushort ExecutedOnCore {
            get;
            set;
        }
        
        /// <summary>
        /// No documentation is present in the meta model for this attribute.
        /// </summary>
        [CLSCompliantAttribute(false)]
        uint MaximumCycleLoad {
            get;
            set;
        }
    }
    
    /// <summary>
    /// No documentation is present in the meta model for this attribute set.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface IOBInfoData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// Interface type of the block.
        /// </summary>
        string OBInterfaceType {
            get;
            set;
        }
        
        /// <summary>
        /// PIP, compare 'Program Invocation Profile' in MC7.
        /// </summary>
        [CLSCompliantAttribute(false)]
        uint PIP {
            get;
            set;
        }
    }
    
    /// <summary>
    /// No documentation is present in the meta model for this attribute set.
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface IObjectOriginInfoData : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        System.Guid ClientId {
            get;
            set;
        }
        
        /// <summary>
        /// Back-bag containing more detailled information about the source where the object has been imported from.
        /// </summary>
        Siemens.Automation.ObjectFrame.CoreBlob DetailsData {
            get;
            set;
        }
        
        /// <summary>
        /// A number describing the exact type of Details data. This becomes necessary to support backward/forward compatibility.
        /// </summary>
        [CLSCompliantAttribute(false)]
        ulong DetailsId {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Data from event like CAX, SAX, MAX and INX
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    [CLSCompliantAttribute(false)]
    public interface IOrganizationBlockEventDataAttributes : Siemens.Automation.ObjectFrame.IAttributeSet {
        
        /// <summary>
        /// OB 'enabled' flag
        /// </summary>
        int EnableActual {
            get;
            set;
        }
        
        /// <summary>
        /// OB 'enabled' flag (preferable plc resident only)
        /// </summary>
        int EnableInitial {
            get;
            set;
        }
        
        /// <summary>
        /// Order class number
        /// </summary>
        byte EventClassNumber {
            get;
            set;
        }
        
        /// <summary>
        /// Order number
        /// </summary>
        [CLSCompliantAttribute(false)]
        uint EventNumber {
            get;
            set;
        }
        
        /// <summary>
        /// Last modification
        /// </summary>
        System.DateTime LastModified {
            get;
            set;
        }
        
        /// <summary>
        /// Maximal number of buffered events (valid for OB10 OB17, OB55, OB56 and OB57 processing)
        /// </summary>
        int MaxBufferedEvents {
            get;
            set;
        }
        
        /// <summary>
        /// Priority
        /// </summary>
        int Priority {
            get;
            set;
        }
        
        /// <summary>
        /// Reaction without OB
        /// One of the following values:
        ///  Ignore
        ///  Disable event class
        /// </summary>
        int ReactionWithoutOb {
            get;
            set;
        }
        
        /// <summary>
        /// Task group name
        /// </summary>
        string TaskGroupName {
            get;
            set;
        }
        
        /// <summary>
        /// Generator signal X value
        /// </summary>
        int Threshold {
            get;
            set;
        }
    }
}
