namespace Siemens.Welrator.Safety.Interface
{
    using Siemens.Welrator.Safety.Interface.Attributes;
    using System;

    /// <summary>
    /// Every member is a distinct power of two, so members can be combined with | and tested with
    /// HasFlag. No member is 0. A default or unset value therefore matches no named filter, and
    /// NoFilter is a flag bit of its own (1) rather than the empty set.
    /// </summary>
    [Flags]
    public enum AttributesFilter
    {
        NoFilter = 1,
        DefaultAttributes = 2,
        CRC = 4,
        FunctionalSignature = 8,
        /// <summary>
        /// The hex values continue the doubling: 0x10 = 16, 0x20 = 32, up to 0x100 = 256.
        /// </summary>
        FccConfig = 0x10,
        FailsafeBlockInfo = 0x20,
        FailsafeProgramInfo = 0x40,
        OverallSignature = 0x80,
        DetermineSpecificFailsafeBlocks = 0x100,
        // As the safety program's online service (073) names them: every attribute (no filter), and the header
        // information of the F-program (password, F-system info) it caches apart (the next flag).
        AllAttributes = NoFilter,
        HeaderInformation = 0x200,
        // As the safety connections (073) name them, each a flag of its own (the next free bits): only the blocks' meta data
        // (no body), and the bistable counting the control block's instance DBs are read with.
        MetaOnly = 0x400,
        BistableCounting = 0x800,
        // What the safety mode services (066) read of the control blocks' instance DBs, each a flag of its own (free bits,
        // kept clear of the next ones): the test operands (classic), the switched state of the safety mode (plus), the
        // runtime data the deactivation writes back, and only the DB numbers of the safety mode blocks.
        TestOperands = 0x10000,
        Switched = 0x20000,
        RuntimeData = 0x40000,
        SafetyModeBlockDbNumbers = 0x80000,
        // What 049's block table reads of the online directory: the blocks' information and their path (flags of their own).
        INFO = 0x400,
        PATH = 0x800,
        // The blocks' directory read without preparing them for a download, as the online overall signature (054) reads it (a free bit).
        SkipPrepareForDownload = 0x100000,
        // The block signature the safety editors' online signature reader (055) reads alone (a free bit of its own).
        Signature = 0x1000,
        // As the safety program's online service and load (073) name them. Every attribute, under two more names; the
        // checksum, the F-configuration and the F-program's information, as the members above.
        All = AllAttributes,
        Everything = AllAttributes,
        CheckSum = CRC,
        FccInformation = FccConfig,
        FProgramInfo = FailsafeProgramInfo,
        // The bit the OAM connection tests to recognise the special safety blocks (control block IDBs, system info DB,
        // engine DB) among the blocks it reads (a free bit); the F-blocks alone, and the blocks that have F, carry it, so
        // the F-blocks its interface path reads and the system info DB its fast path picks out are recognised.
        FSupported = 0x2000,
        FailsafeOnly = FSupported,
        IsFBlockHaveF = FSupported,
        FBlocks = DetermineSpecificFailsafeBlocks | FSupported,
        // Further reads of the online service, each a free bit: the blocks in the database, the core program blocks
        // included (with their attributes for the safety mode blocks' IDBs), the F-program's settings, the PLC's
        // attributes (its password), the interface attributes (or none), the integrities' checksum alone, the core
        // object alone, its membership of a service library, the code attributes, and the program (its control block IDBs).
        InDatabase = 0x4000,
        IncludedCoreProgramBlocks = 0x8000,
        ProgramBlocksWithAttributes = IncludedCoreProgramBlocks | DefaultAttributes,
        FProgramSettings = 0x200000,
        PlcAttributes = 0x400000,
        InterfaceAttributesOrIgnore = 0x800000,
        OnlyIntegritiesChecksum = 0x1000000,
        RequestOnlyCoreObject = 0x2000000,
        RequestServiceLibraryMembership = 0x4000000,
        CodeAttributes = 0x8000000,
        PROGRAM = 0x10000000,
        // The keys the go-online cache (073) refills from changed online data: the password data under the key the
        // online service reads it with (the header information), the overall signature under the F-program settings'.
        EmptyFilter = HeaderInformation,
        SignatureFilter = FProgramSettings
    }

    /// <summary>
    /// The numbers are explicit, so reordering the members does not change their values. None = 0
    /// is also the default of an uninitialized field.
    /// </summary>
    public enum Category
    {
        None = 0,
        Compile = 1,
        Download = 2,
        Settings = 3,
        FActivation = 4,
        Upgrade = 5,
        Upload = 6,
        SerialNumberChange = 7,
        // The names the core's log handlers use for the same categories (by the formatter each one gets).
        Undefined = None,
        SettingsChange = Settings,
        SettingsState = FActivation,
        TiaUpgradeConversionInfo = Upgrade,
        SerialNumber = SerialNumberChange,
        // An information entry of no particular category (the core's engine logs its own notes so).
        Info = None,
        // The category the safety program's software download (073) logs the user's actions under (a value of its own).
        UserActions = 8
    }

    /// <summary>
    /// Explicit values 0 through 7 with no gaps. Each member keeps its number regardless of
    /// declaration order.
    /// </summary>
    public enum CodedIdentificationContentValue
    {
        SendConstant = 0,
        RcvConstant = 1,
        InOutSendConstant = 2,
        CRC2 = 3,
        ParentStartValue = 4,
        ChannelPassivation = 5,
        CrcSeedSupported = 6,
        AddressRange = 7,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AddressRangeCrc = 8,
        Driver = 9,
        FgiVersion = 10,
        InOutSubModuleByteLengthForRevisionCounter = 11,
        NumberOfInformationBytesToSend = 12,
        ParentInstanceNameCrc = 13,
        WatchdogTimeOutMs = 14,
    }

    public enum CodedIdentificationContext
    {
        Schema = 0,
        Instance = 1,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Definition = 2,
        FBlock = 3,
        FInstanceDb = 4,
        Instanciation = 5,
        SafetyConcept = 6,
    }

    public enum CodedIdentificationType
    {
        CodedIdentification = 0,
        CodedIdentificationChannel = 1,
        CodedIdentificationChannelValue = 2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Channel = 3,
        ChannelValue = 4,
        Module = 5,
    }

    /// <summary>
    /// None = 0, so a default-initialized field reads as None.
    /// </summary>
    public enum CreationConditionEnum
    {
        None = 0,
        NotPROFIsafe2XP = 1,
        NotPROFIsafe2LP = 2,
        // The condition the know-how member infos give when none is read (implicit value).
        Undefined,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Always = 4,
        Any = 5,
        F = 6,
        Fplus = 7,
    }

    /// <summary>
    /// Backed by short. Declaration order differs from numeric order: IgnoreIndexIdentsForRule8 is
    /// 0, so default(CustomerSpecificSettings) is that member, not the first one listed. Each
    /// member carries a category and two resource keys (name, then information) in its attribute.
    /// </summary>
    public enum CustomerSpecificSettings : short
    {
        /// <summary>
        /// The only member filed under SignatureIncompatibility; all the others are SemanticCheck.
        /// </summary>
        [CustomerSpecificSettingsCategory(CustomerSpecificSettingsCategoryId.SignatureIncompatibility, "CustomerSpecificSettings_IndependentFromLanguageCulture_Name", "CustomerSpecificSettings_IndependentFromLanguageCulture_Information")]
        GetIndependentFromLanguageCulture = 1,
        [CustomerSpecificSettingsCategory(CustomerSpecificSettingsCategoryId.SemanticCheck, "CustomerSpecificSettings_AllowIdbOfUncalledFbAccess_Name", "CustomerSpecificSettings_AllowIdbOfUncalledFbAccess_Information")]
        AllowIdbOfUncalledFbAccess = 2,
        [CustomerSpecificSettingsCategory(CustomerSpecificSettingsCategoryId.SemanticCheck, "CustomerSpecificSettings_WriteAccessFromStandardBlockAsWarning_Name", "CustomerSpecificSettings_WriteAccessFromStandardBlockAsWarning_Information")]
        WriteAccessFromStandardBlockAsWarning = 3,
        /// <summary>
        /// Value 0 is declared out of sequence; reading the list top to bottom does not give the
        /// numbers in order.
        /// </summary>
        [CustomerSpecificSettingsCategory(CustomerSpecificSettingsCategoryId.SemanticCheck, "CustomerSpecificSettings_Rule8Index_Name", "CustomerSpecificSettings_Rule8Index_Information")]
        IgnoreIndexIdentsForRule8 = 0,
        [CustomerSpecificSettingsCategory(CustomerSpecificSettingsCategoryId.SemanticCheck, "CustomerSpecificSettings_AllowOutputVariableOnSetResetInstructionInFC_Name", "CustomerSpecificSettings_AllowOutputVariableOnSetResetInstructionInFC_Information")]
        AllowOutputVariableOnSetResetInstructionInFC = 4,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CultureInvariantC6SignatureBuilding = 5,
        DeactivateOriginChecks = 6,
        RtgUniquenessCheckInterlocking = 7,
        SetFailsafeEditorErrorToWarning = 8,
        SfcMergerR302 = 9,
        UseRosAccessForInChannel = 10,
        V10_COMPATIBILITY = 11,
    }

    /// <summary>
    /// No explicit values, so SemanticCheck = 0 and SignatureIncompatibility = 1. Inserting or
    /// reordering members shifts these numbers.
    /// </summary>
    public enum CustomerSpecificSettingsCategoryId
    {
        SemanticCheck,
        SignatureIncompatibility
    }
}
