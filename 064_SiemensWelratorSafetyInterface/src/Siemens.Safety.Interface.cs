using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Classifier;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Interface
{
    public interface ITypeInformation
    {
        Siemens.Welrator.PlcLanguages.BlockLogic.PlcScope PlcType { get; }

        bool Is1500HSystem { get; }

        bool IsPlus { get; }

        bool IsClassic { get; }

        string TargetFamily { get; }

        string Subtype { get; }

        Version FirmwareVersion { get; }

        bool HasFirmwareVersion { get; }

        bool IsVPlc { get; }
    }

    public interface IUserAction
    {
        void Do();
    }

    public interface IUserFunction<out T>
    {
        T Do();
    }

    public interface IVisualizationFormatter
    {
        void AddDisplayValue(string description, string value);

        void Begin(string parentValue);

        void Begin(IMemberDescriptionInfo memberDescriptionInfo);

        void Finish();
    }

    public interface IVisualizationFormatterConsumer
    {
        void ConsumeAndVisualize(IVisualizationFormatter visualizationFormatter);
    }

    public static class IdentManagerConstants
    {
        public static readonly Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentSearchMode DefaultIdentSearchMode;
    }

    public enum InterfaceMemberValueType
    {
        None,
        Section,
        MemberName,
        Position,
        DataType,
        StartValue,
        ComposedMember,
        CrcOfUdt,
        CrcOfMultiinstance,
        CrcOfStruct,
        CrcOfArray,
        CrcCompensationByte,
        ArrayLength,
        UdtDefinition,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ArrayMember = 14,
        ArrayWithCombinedType = 15,
        ArrayWithCombinedTypeArrayLength = 16,
        ArrayWithCombinedTypeDatas = 17,
        ArrayWithCombinedTypeInterfacePosition = 18,
        ArrayWithCombinedTypeSectionAsString = 19,
        Block = 20,
        BlockInterfaceMemberElement = 21,
        BlockInterfaceUdtMemberElement = 22,
        CoName = 23,
        CoType = 24,
        CoValue = 25,
        Compensation = 26,
        ConstantValue = 27,
        CrcRelevantName = 28,
        DataMember = 29,
        DataMemberStartDataComponents = 30,
        DataTypeName = 31,
        DefaultValue = 32,
        FullInterfaceMember = 33,
        IN_OUT = 34,
        IdentifierIndex = 35,
        IdentifierOwnSection = 36,
        InitialValue = 37,
        InstanceRelatedValue = 38,
        InterfaceMemberPartValue = 39,
        InterfacePosition = 40,
        InterfaceValue = 41,
        Interval = 42,
        MemberDescriptionElements = 43,
        MemberPosition = 44,
        MultiInstance = 45,
        Name = 46,
        Offset = 47,
        Padding = 48,
        Property = 49,
        Struct = 50,
        Type = 51,
        TypeInformation = 52,
        TypeName = 53,
        Udt = 54,
        UdtStartValueMemberName = 55,
        UdtStartValueMemberStartValue = 56,
        UdtStartValueMemberTypeName = 57,
        UdtStartValueNestedType = 58,
        UserDefinedType = 59,
        ValDataType = 60,
        Value = 61,
        // The V13 signature calculation (053) names None so (054's copy of MemberDescriptionInfo gives None for the empty info).
        Unknown = None,
    }

    public enum Level
    {
        None,
        Info,
        Success,
        Warning,
        Error,
        Debug
    }

    public enum LicensingResult
    {
        Licensed,
        NotLicensed,
        StopRunning,
        Error,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Aborted = 4,
        EditingGranted = 5,
        Granted = 6,
        InvalidLicense = 7,
        // 049's LicenseBase: the grant ran without a manager error or a stop request; IsGranted tells whether a licence was found.
        OK = 8,
    }

    public enum MemberTypeEnum
    {
        None,
        StandardWithCoded,
        StandardWithoutCoded,
        StandardToStore,
        Vke,
        Coded,
        Protection,
        ProtectionOnlyNewGlobalDataConcept,
        Call,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Bool = 9,
        DataMember = 10,
        Dint = 11,
        Enum = 12,
        ExternalInput = 13,
        ExternalOutput = 14,
        FCOver1v6Outbound = 15,
        IgnoreVariable = 16,
        InOutParameter = 17,
        Inoutvar = 18,
        Inputvar = 19,
        Int = 20,
        IsFailsafeReintegration = 21,
        IsModuleParameter = 22,
        IsNotInWCRC = 23,
        Method = 24,
        MultiInstanceFromSystemBlockFromID = 25,
        NotCoded = 26,
        OnlyFirstTool = 27,
        Parameter = 28,
        PlainCodedVariable = 29,
        PlainVariable = 30,
        STATIC = 31,
        Static = 32,
        StoreVariable = 33,
        SysBlockStandardId = 34,
        TEMP = 35,
        UdtByteArray = 36,
        UdtWithComponents = 37,
        Undefined = 38,
        Unknown = 39,
        Var_Input = 40,
        Var_Output = 41,
        Variable = 42,
        var_input = 43,
        var_local = 44,
        var_output = 45,
    }

    public enum ModuleChangeState
    {
        Created,
        AboutToChange,
        Changed,
        AboutToDelete,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AddedBecauseCpuRelated = 4,
        Adding = 5,
        BeforeChanged = 6,
        BeforeDeleted = 7,
        Deleting = 8,
        PostUpdate = 9,
        PreUpdate = 10,
        Removing = 11,
    }

    public delegate void ModuleChangedEventHandler(object sender, ModuleChangedEventArgs e);

    public delegate void ModuleInfoChangedEventHandler(object sender, ModuleInfoChangedEventArgs e);

    [Flags]
    public enum NotificationReason
    {
        None = 0,
        CallerAdded = 1,
        CallerDeleted = 2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CallerRemoved = 4,
        MainSafetyParentIdentified = 8,
        Undefined = 16,
    }

    public enum OnlineEventPriority
    {
        High = 10,
        Normal = 100,
        Low = 1000,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        EventHandled = 1001,
        HIGH = High,
        OperationResult = 1002,
        Undefined = 1003,
    }

    [Flags]
    public enum OnlineMultiEsSubscriptionStatus
    {
        Succeeded = 1,
        SubscriptionForSafetyModeChangeFailed = 2,
        SubscriptionForFailsafeProgamChangeFailed = 4,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        FProgChangeNotSupported = 8,
        GlobalError = 16,
        MultiEsUsabilityUnknown = 32,
        Ok = 64,
        SafetyModeChanged = 128,
    }

    public enum OnlineSource
    {
        EsTree,
        OnlinePlc,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CPU = 2,
        Device = 3,
        IsInOffline = 4,
    }

    public enum OnlineState
    {
        NotRelevant,
        Offline,
        Online,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AnyOnline = 3,
        Disconnected = 4,
        IsOnline = 5,
        NotOnline = 6,
        OfflineInit = 7,
        OnlineBusted = 8,
        OnlineOk = 9,
        UndefinedValue = 10,
    }

    [Flags]
    public enum OnlineValueChanged
    {
        NothingChanged = 0,
        SafetyModeDeactivated = 1,
        FProgramChangedLocally = 2,
        FProgramChangedExternally = 4,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AssignedInstances = 8,
        FProgramChanged = 16,
        Fsoftware = 32,
        MultiESChange = 64,
        MultiESCount = 128,
        None = 256,
        OnlineDataChanged = 512,
        OtherES = 1024,
        Runmode = 2048,
        SafetyModeChanged = 4096,
    }

    public delegate void ProcessorBlockChangedHandler(object sender, ProcessingBlockAttributeChangedEventArgs e);

    public delegate void ProcessorBlockNameChangedHandler(object sender, ProcessingBlockNameChangedEventArgs e);

    public enum ProfisafeMode
    {
        V1,
        V2,
        V2XP,
        // The names 069/070 compare a cover criteria's mode with: PROFIsafe V1 and V2, V2 in its legacy protocol, and V2
        // in the expanded protocol whose CRC takes the 32 bit seed (069 sets F_CRC_SEED for it, not for legacy).
        ProfisafeV1Mode = V1,
        ProfisafeV2Mode = V2,
        PROFIsafe_LegacyMode = V2,
        PROFIsafe_CRC_Seed32 = V2XP,
        // The F-compiler's (050) names: PROFIsafe V2; and the Z mode a cover may run in (a value after the highest).
        ProfisafeV2 = V2,
        ZMode = 3,
        // 070's module driver criteria name the modes by F_Par_Version and seed: version 0 is V1, version 1 without the
        // 32 bit seed V2, with it V2XP.
        Prof2_2_UDT93 = V1,
        Prof2_6_UDT103 = V2,
        Prof2_6_Seed_UDT103 = V2XP,
    }

    public enum PropagationExpectationType
    {
        FOBFirstCall,
        FOBSecondCall,
        PlainCall,
        CodedCall,
        // The F-compiler's (050) names of the F-OB calls, a plain call and a (coded) user block call.
        FobFirstCall = FOBFirstCall,
        FobSecondCall = FOBSecondCall,
        Plain = PlainCall,
        User = CodedCall,
    }

    public enum PropagationType
    {
        External,
        Internal,
        Call,
        Simple,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        BSignatureBypass = 4,
        CallMacro = 5,
    }

    public enum ProtectionVersionId
    {
        Undefined,
        V1,
        V2,
        NotSupported
    }

    public enum RangeType
    {
        FFB,
        FFC,
        FDB,
        [Obsolete("Use RangeType.MainSafetyFB instead of RangeType.MainSafety")]
        MainSafety,
        MainSafetyFB,
        MainSafetyFC,
        MainSafetyIDB,
        // 049's block ranges of the F-FB, F-FC and F-DB name these members so.
        Fb = FFB,
        Fc = FFC,
        Db = FDB,
        // 049's DefaultBlockRangesService.Calculate computes the six ranges under these names, in the order above (its
        // BlockRangeCalculatorFactory takes the last three as the main safety ranges).
        IncludingFMNoMainSafety = FFB,
        NotUpdated = FFC,
        NotUploaded = FDB,
        IncludingExistingFMMainSafetyG120 = MainSafetyFB,
        IncludingExistingFMMainSafety = MainSafetyFC,
        IncludingFMMainSafety = MainSafetyIDB,
    }

    public enum RelatedGateTypeEnum
    {
        None,
        InvertRLO,
        ConvertInput,
        Predecessor1,
        Predecessor2,
        Predecessor3,
        Successor1,
        Successor2,
        Successor3
    }

    public enum SafetyModeEventType
    {
        Unknown,
        Deactivation,
        OnlineDataChange,
        ConnectionStateChangeHighPrio,
        ConnectionStateChangedLowPrio,
        OperationModeChange,
        ThreadAbortion,
        Determination,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AllRtgsInactive = 8,
        CheckProgramConsistency = 9,
        ClearInactiveStateInformation = 10,
        Connected = 11,
        OnlineConnectionChanged = 12,
        OnlineStateChanged = 13,
        OnlineToOffline = 14,
        OperationModeChanged = 15,
        QueryOpSafetyModePost = 16,
        QueryOpSafetyModePre = 17,
        SafetyModeStateChanged = 18,
        StateChangedReported = 19,
        StateChangedToDeactivated = 20,
        UndefinedError = 21,
    }

    public enum SafetyModeState
    {
        Unknown,
        Offline,
        InDetermination,
        CpuStopped,
        NoActiveFPlc,
        NotActive,
        Active,
        NotCalled,
        CpuInRunNoSafetyProgram,
        NotCalledRtgs,
        ExecutionNotPossible,
        CpuInRunButNoLegitimaionToAccessCpu,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CpuInRunButNoLegitimationToAccessCpu = CpuInRunButNoLegitimaionToAccessCpu,
        Activated = 12,
        CpuInRunNoSafetyMode = 13,
        CpuNotRunning = 14,
        Deactivated = SafetyModeDisabled,
        ExecutionNotPossibleDueToMissingConfigurationData = 16,
        NoOnlineConnection = 17,
        NotCalledSinceRuntimegroupNotCalled = 18,
        Off = 19,
        OnlineDevicesHaveNoSafetyProgram = 20,
        PartialDeactivationInProcess = 21,
        RUN = 22,
        RUNWITHOUTFOUTPUTSANDSTATIONCHECK = 23,
        STOP = 24,
        SafetyModeActivated = 25,
        SafetyModeActive = 26,
        SafetyModeActive_DCActive = 27,
        SafetyModeDisabled = 28,
        SafetyModeInactive = 29,
        SafetyModeIsActive = 30,
        SafetyModeIsInactive = 31,
        SafetyModeStateActivated = 32,
        SafetyProgramNotActiveAccessError = 33,
        SafetyProgramNotActiveConfigurationError = 34,
        Stop = 35,
        Undefined = 36,
        Undetermined = 37,
    }

    public enum SafetySystemId
    {
        SafetySystem,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Core = 1,
        Simatic = 2,
        V20 = 3,
    }

    public enum SafetySystemSignatureCallCardinalityRecognition
    {
        None,
        Singleton,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Number = 2,
        Undefined = 3,
        Unique = 4,
    }

    [Serializable]
    [GeneratedCode("System.Xml", "2.0.50727.3082")]
    [XmlType(AnonymousType = true, Namespace = "http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase")]
    public enum SelectorBuildInTypeEnum
    {
        None,
        FCCall,
        Macro,
        Optimal,
        [XmlEnum("")]
        Item,
        [XmlEnum("")]
        Item1
    }

    [Serializable]
    [GeneratedCode("System.Xml", "2.0.50727.3082")]
    [XmlType(AnonymousType = true, Namespace = "http://www.siemens.com/Automation/2010/S7FP/Library/KnowledgeBase")]
    public enum SelectorNameEnum
    {
        None,
        TypeSelector,
        PrivateCompilerSelector
    }

    public enum SelectorTypeEnum
    {
        None,
        Coil_Assign,
        Coil_Connector,
        ConvertInput_Bool,
        ConvertInput_Int_Word,
        ConvertInput_Dint_Dword,
        ConvertInput_Int,
        ConvertInput_Word,
        ConvertInput_Dint,
        ConvertInput_F48INT,
        ConvertInput_Dword,
        ConvertInput_Time,
        SrcDataType_Bool,
        SrcDataType_Int,
        SrcDataType_Word,
        SrcDataType_DInt,
        SrcDataType_F48INT,
        SrcDataType_DWord,
        SrcDataType_Time,
        DstDataType_Int,
        DstDataType_Word,
        DstDataType_DInt,
        DstDataType_F48INT,
        DstDataType_DWord,
        FF_Connected,
        FF_Unconnected,
        Jmp_Absolute,
        Jmp_Conditional,
        PrivateCompiler,
        OV_False,
        OV_True,
        CorrectBSig_Word,
        CorrectBSig_Int,
        CorrectBSig_Dint,
        CorrectBSig_F48INT,
        Init_DSignatures,
        Inc_DSignatures,
        DriverConnect_SYS_MOVE,
        DriverConnect_OR_GEN,
        DriverConnect_BTB_INIT,
        DriverConnect_BTB_USE,
        DriverConnect_BTB_PROP,
        NOOPT_Int,
        NOOPT_DInt,
        NOOPT_LInt,
        PropagationInit,
        PropagationInitClose,
        PropagationInitP,
        Label,
        CorrectionBlockBegin,
        CorrectionBlockEnd,
        PlainRelatedBlockEnd,
        PropagationInitDI,
        PropagationInitLI,
        PropagationPropagateP,
        PropagationPropagateBool,
        PropagationPropagateInt,
        PropagationPropagateDint,
        PropagationPropagateWord,
        PropagationPropagateF48INT,
        PropagationPropagate2Dint,
        PropagationPropagateCall_Extern,
        PropagationPropagateCall_Intern,
        PropagationIf_P,
        PropagationIf_Dint,
        PropagationIf_Lint,
        PropagationLoop_P,
        PropagationLoop_Dint,
        PropagationLoop_Lint,
        PropagationCorrection_Loop,
        PropagationPropagateSum,
        PropagationGlobalSum,
        PropagationGlobalInit,
        PropagationGlobalCheckV,
        TracerMove_Int,
        TracerMove_Dint,
        TracerMove_DCorr,
        CorrectDCorr,
        Call_GlobalCall_CALL_START,
        Call_GlobalCall_CALL_INPUT,
        Call_GlobalCall_CALL_SEPERATOR,
        Call_GlobalCall_CALL_END,
        CorrectSigStatic_Int,
        CorrectSigStatic_Dint,
        F_PSV2_13_RCV,
        F_PSV2_13_SEND,
        F_PS_SEEDPASS_RCV,
        F_PS_SEEDPASS_SEND,
        F_PS_XP_RCV,
        F_PS_XP_SEND,
        F_PS_COMM_HOST,
        F_PS_COMM_DEVICE,
        OPC_UA_ServerMethodPre,
        OPC_UA_ServerMethodPost,
        OPC_UA_MethodCall,
        F_OPC_UA_PROVIDER,
        F_OPC_UA_CONSUMER,
        F_OPC_UA_CONSUMER_REQUEST,
        F_OPC_UA_CONSUMER_RESPONSE,
        PropagationGlobalCoverSum,
        PropagationClusterInitBool
    }

    public enum SystemElreViatemSignatureCodeGroup
    {
        Unknown,
        VirtualStart,
        BlockRoot,
        VirtualQConvertContainer,
        QConvertWirings,
        QConvert,
        VirtualChannelDriverContainer,
        ChannelDriver,
        ChannelWirings,
        ChannelSendWirings,
        PeripheryReceiveIdbPreCallWirings,
        PeripherySendIdbPreCallWirings,
        PeripheryReceiveIdb,
        VirtualPeripherySendIdbs,
        PeripherySendIdb,
        VirtualPeripherySendWirings,
        RcvCall,
        RcvInParams,
        RcvOutParams,
        CommunicationHostBlockPreCallWirings,
        CommunicationTelegramWirings,
        CommunicationHostBlockPostCallWirings,
        CommunicationDeviceBlockPreCallWirings,
        CommunicationDeviceBlockPostCallWirings,
        CommunicationCoverSendBlock,
        VirtualCommunicationCoverSendBlocks,
        CommunicationCoverReceiveBlock,
        VirtualCommunicationCoverReceiveBlocks,
        OpcUaProviderCoverBlocks,
        OpcUaProviderCoverBlock,
        OpcUaProviderBlockPreCallWirings,
        OpcUaProviderBlockPostCallWirings,
        OpcUaProviderTelegramWirings,
        OpcUaProviderCoverBlockPreCallWirings,
        OpcUaConsumerRequestCoverBlocks,
        OpcUaConsumerRequestCoverBlock,
        OpcUaConsumerRequestBlockPreCallWirings,
        OpcUaConsumerResponseCoverBlocks,
        OpcUaConsumerResponseCoverBlock,
        OpcUaConsumerResponseBlockPostCallWirings,
        OpcUaConsumerResponseBlockPreCallWirings,
        OpcUaConsumerResponseTelegramWirings,
        OpcUaConsumerResponseBlockPostCallDataWirings,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CommunicationNaturalNumberGroup = 43,
        CommunicationUserDataBlockGroup = 44,
        CommunicationUserDataBlockPropertyGroup = 45,
        CommunicationUserDataBlockReferenceGroup = 46,
        ConstantCrossReferenceGroup = 47,
        CrossReferenceGroup = 48,
        CyclicUDTStatusInfoInherenceGroup = 49,
        DynamicCom = 50,
        ExportToHmiReferenceGroup = 51,
        ExportToHmiReferenceUserGroup = 52,
        ExportToTiaOnlineReferenceGroup = 53,
        FBlockRootFoisFalses = 54,
        FBlockRootFoisTrues = 55,
        FBlockRootPoiFalses = 56,
        FBlockRootPoiTrues = 57,
        ImportFromPdmUserGroup = 58,
        InstanceDBCrossReferenceGroup = 59,
        InstanceDBCrossReferenceUserGroup = 60,
        InstanceDBPropertyGroup = 61,
        LocalVariableCrossReferenceGroup = 62,
        LocalVariableCrossReferenceUserGroup = 63,
        LocalVariableImplicitCrossReferenceGroup = 64,
        ParameterCrossReferenceGroup = 65,
        ParameterCrossReferenceUserGroup = 66,
        ParameterImplicitCrossReferenceGroup = 67,
        ParameterOutputDBGroup = 68,
        ParameterOutputDBPropertyGroup = 69,
        ParameterOutputDatablockGroup = 70,
        ParameterOutputDatablockPropertyGroup = 71,
        ParameterOutputGroup = 72,
        ParameterOutputParameterGroup = 73,
        ParameterOutputPropertyGroup = 74,
        ProgramSectionReferenceGroup = 75,
        ProgramSectionUserExplicitGroup = 76,
        ProgramSectionUserGroup = 77,
        ProgramSectionUserImplicitGroup = 78,
        ReferenceInputDBGroup = 79,
        ReferenceInputDBPropertyGroup = 80,
        ReferenceInputGroup = 81,
        ReferenceInputParameterGroup = 82,
        WpcProvData = 83,
        WpcProvDef = 84,
        WpcProvValidItemsDefFixed = 85,
    }

    public enum SystemElreViatemSignatureIdentificatorType
    {
        Constant,
        ModuleDriver,
        CoverBlock,
        QConvertBlock,
        ChannelDriverBlock,
        InstanceNameAndConstant,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        BlockVariable = 6,
        ChannelDriver = 7,
        ConstantKbDriven = 8,
        CoverFunction = 9,
        InstanceNameAndModuleId = 10,
        QConvert = 11,
    }

    public static class TiaCommandArguments
    {
        public const string RequiresInputValidation = "RequiresInputValidation";
        public const string ControllerTarget = "ControllerTarget";
        public const string Value = "Value";
        public const string Password = "Password";
        public const string NewPassword = "NewPassword";
        public const string CurrentPassword = "CurrentPassword";
        public const string RuntimegroupInfo = "RuntimegroupInfo";
        public const string DetailInfo = "DetailInfo";
        public const string DataBlock = "DataBlock";
        public const string FailsafeInfo = "FailsafeInfo";
        public const string RuntimegroupName = "RuntimegroupName";
        public const string IBlockInterrupt = "IBlockInterrupt";
        public const string BlockTypeInterrupt = "BlockTypeInterrupt";
        public const string NameInterrupt = "NameInterrupt";
        public const string NumberInterrupt = "NumberInterrupt";
        public const string NamePreProcessor = "NamePreProcessor";
        public const string NumberPreProcessor = "NumberPreProcessor";
        public const string NamePostProcessor = "NamePostProcessor";
        public const string NumberPostProcessor = "NumberPostProcessor";
        public const string IBlockMainSafety = "IBlockMainSafety";
        public const string BlockTypeMainSafety = "BlockTypeMainSafety";
        public const string NameMainSafety = "NameMainSafety";
        public const string NumberMainSafety = "NumberMainSafety";
        public const string IBlockIDB = "IBlockIDB";
        public const string NameIDB = "NameIDB";
        public const string NumberIDB = "NumberIDB";
        public const string CallingBlock = "CallingBlock";
        public const string IsRecreationDuringUpload = "IsRecreationDuringUpload";
        public const string IDB = "IDB";
        public const string MainSafetyBlock = "MainSafetyBlock";
        public const string PreProcessingBlock = "PreProcessingBlock";
        public const string PostProcessingBlock = "PostProcessingBlock";
        public const string CycleTime = "CycleTime";
        public const string MaxCycleTime = "MaxCycleTime";
        public const string WarnCycleTime = "WarnCycleTime";
        public const string OBSubType = "OBSubType";
        public const string OBType = "OBType";
        public const string CopyOBfromLibrary = "CopyOBfromLibrary";
        public const string ThrowOnError = "ThrowOnError";
        public const string Name = "Name";
        public const string Number = "Number";
        public const string HeaderVersion = "HeaderVersion";
        public const string DatablockType = "DatablockType";
        public const string CyclicInterruptCyclicTime = "CyclicTime";
        public const string PhaseShift = "PhaseShift";
        public const string Priority = "Priority";
        public const string AccessRights = "AccessRights";
        public const string RuntimegroupInfoObject = "RuntimegroupInfoObject";
        public const string CompileGroups = "CompileGroups";
        public const string LoadGroups = "LoadGroups";
        public const string HwSw = "HW,SW";
        public const string Fob = "ArgumentFob";
        public const string FobPhaseshift = "ArgumentFobPhaseshift";
        public const string FobPriority = "ArgumentFobPriority";
        public const string FobName = "ArgumentFobName";
        public const string FobNumber = "ArgumentFobNumber";
        public const string RtgSysinfo = "ArgumentRtgSysinfo";
        public const string RtgSysinfoName = "ArgumentRtgSysinfoName";
        public const string FRuntimegroup = "FRuntimegroup";
        public const string FCpu = "FCpu";
        public const string NetId = "NetId";
        public const string UId = "UId";
        public const string SerialNumber = "SerialNumber";
        public const string IsSecondSerialNumber = "IsSecondSerialNumber";
        public const string OptionalDisableCleanup = "OptionalDisableCleanup";
        public const string OverwriteBlock = "OverwriteBlock";
        public const string CommunicationName = "CommunicationName";
        public const string CommunicationTimeout = "CommunicationTimeout";
        public const string CommunicationGuid = "CommunicationGuid";
        public const string CreateNewGuid = "CreateNewGuid";
        public const string CommunicationDirection = "CommunicationDirection";
        public const string CommunicationUdtName = "CommunicationUdtName";
        public const string Communication = "Communication";
        public const string PasteCommunications = "PasteCommunications";
        public const string CommandArgumentKey = "Siemens.Welrator.HwConfiguration.DomainContext.CommandArgumentKey";
        public const string AccessProtectionFCommand = "AccessProtectionFCommand";
        public const string FormatterCache = "FormatterCache";
        public const string IndependentFormatter = "IndependentFormatter";
        public const string RightRoot = "RightRoot";
        public const string LeftRoot = "LeftRoot";
        public const string Selection = "Selection";
        public const string TypePostFix = "TypePostFix";
        public const string TypeObject = "TypeObject";
        public const string AccessProtectionFTagChanging = "AccessProtectionFTagChanging";
        public const string AccessProtectionFStdTagChanged = "AccessProtectionFStdTagChanged";
        public const string AccessProtectionFChangingRefId = "AccessProtectionFChangingRefId";
        public const string Parameters = "Parameters";
        public const string IsTransactionBoundary = "IsTransactionBoundary";
        public const string PropertyAdapter = "PropertyAdapter";
        public const string NewText = "newtext";
        public const string CommandObjects = "CommandObjects";
        public const string Initializer = "Initializer";
        public const string TagLogicalAdress = "Siemens.Automation.DomainServices.IBLTag.LogicalAddress";
        public const string TagLogicalAddressFromOpenness = "Siemens.Automation.DomainServices.IBLTag.LogicalAddressInternationalMnemonic";
        public const string BlockLanguage = "PlcLanguages.BlockLogic.Block.LanguageType";
        public const string TypeName = "Type";
        public const string ChangeNumberBehavior = "ChangeNumberBehavior";
        public const string FbLowerBound = "FbLowerBound";
        public const string FbUpperBound = "FbUpperBound";
        public const string FcLowerBound = "FcLowerBound";
        public const string FcUpperBound = "FcUpperBound";
        public const string DbLowerBound = "DbLowerBound";
        public const string DbUpperBound = "DbUpperBound";
        public const string SafetySystemVersion = "SafetySystemVersion";
        public const string SafetyModeCanBeDisabled = "SafetyModeCanBeDisabled";
        public const string ActivateFChangelog = "ActivateFChangelog";
        public const string LocalDataLength = "LocalDataLength";
    }

    public enum UserKnowHowProtectionClientInterfaceRole
    {
        CodedBlockRole = 6,
        FailSafeTypeLibraryEventRole = 7,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        COMPLETE_BLOCK_LOGIC = 8,
        Temporary = 9,
    }

    public delegate bool VerifyPasswordCallback(Siemens.Automation.ObjectFrame.ObjectId plcId, SecureString pwd);

    internal delegate bool VerifyPasswordWithContextCallback(IFailsafePasswordDialogContext protectionDialogContext, SecureString pwd);

    [Flags]
    public enum WiringContext
    {
        Always = 1,
        AlwaysFob = 3,
        FobFirstCall = 4,
        FobSecondCall = 8,
        FCoded = 16,
        FobAfterCtrl1 = 32,
        FobBeforeMainSafetyCoded = 64,
        F_PS_In_ = 128,
        F_PS_Out_ = 256,
        F_PS_INOUT_S_ = 512,
        F_PS_INOUT_R_ = 1024,
        FOB_F_PS_In_ = 2048,
        FOB_F_PS_Out_ = 4096,
        FOB_F_PS_INOUT_S_ = 8192,
        FOB_F_PS_INOUT_R_ = 16384,
        AckOpUser = 32768,
        AckOpSystem = 65536
    }

    public enum WiringRestrictionsEnum
    {
        NoRestriction,
        NeverWireToItself,
        WithNegativeBI,
        MustBeWiredWithInputOfUserGate,
        XPDynamicArray,
        // Restrictions 050's compiler names (free values): a global context element that must be connected globally, a
        // parameter wired with a constant, one only global data may be wired to.
        MustBeGloballyConnected = 5,
        Constant = 6,
        OnlyGlobalWiringAllowed = 7,
    }
}

namespace Siemens.Welrator.Safety.Interface.BlockInterface
{
    public interface IBlockInterfaceFactory
    {
        FOM.IFDataMember CreateFDataMember(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember memberNavigatorBase, Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck syntaxChecker);

        FOM.IFDataMember CreateFDataMember(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember parent, FOM.IInterface @interface, Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck m_SyntaxChecker);

        CompileInterface.ICompileInterfaceMember CreateCompileInterfaceMember(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member, Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheck syntaxChecker);

        IDataMemberConverter CreateDataMemberConverter();

        KnowHow.ModuleAddressMapping.IFailsafeAddress CreateFailsafeAddress(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange operandRange, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section, int byteAdd, int bitAdd);
    }

    public interface IDataMemberConverter
    {
        string GetStringValue(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType, object value);
    }
}

namespace Siemens.Welrator.Safety.Interface.Classifier
{
    public static class DomainPropertyId
    {
        public const string FHackIgnoreTemplateParameterCheckForInstances = "FHACK_IgnoreTemplateParameterCheckForInstances";
        public const string CompilerSelector = "CompilerSelector";
        public const string IsBlockNameReadOnly = "IsBlockNameReadOnly";
        public const string FailsafeSystemObject = "IsFailsafeSystemObject";
        public const string FailsafeCapable = "IsFailsafeCapable";
        public const string IxrorioNeoSafetyPlc = "IxrorioNeoSafetyPlc";
        public const string IsBlockNumberReadOnly = "IsBlockNumberReadOnly";
        public const string FailsafeLanguage = "IsFailsafeLanguage";
        public const string CanBecomeLibraryType = "CanBecomeLibraryType";
        public const string IsOptimizedAccessReadOnly = "IsOptimizedAccessReadOnly";
        public const string FailsafeCompliant = "FailsafeCompliant";
        public const string IsIfrNecessary = "IsIfrNecessary";
        public const string PlcSupported = "PlcSupported";
        public const string WorkMemoryReducingFactor = "WorkMemoryReducingFactor";
        public const string Callees = "Callees";
        public const string HiddenFromUser = "IsHiddenFromUser";
        public const string FolderWithFContent = "FolderWithFContent";
        public const string CodedFBlock = "CodedFBlock";
        public const string ImageFBlock = "ImageFBlock";
        public const string IsSupervisionAvailable = "IsSupervisionAvailable";
        public const string HmiRelevant = "HmiRelevantFBlock";
        public const string XRefDataBaseSynchronizationSuppression = "XRefDataBaseSynchronizationSuppression";
        public const string SystemKHP = "SystemKHP";
        public const string UpdateDB = "UpdateDB";
        public const string FailsafeIntent = "HasFailsafeIntent";
        public const string KnowHowProtectionLevel = "KHProtectionLevel";
        public const string BlockToExport = "IsBlockToExport";
        public const string MultiUserEditable = "Siemens.Welrator.PlcLanguages.MultiUserEditable";
        public const string IsSafetySubtype = "IsSafetySubtype";
        public const string IsSafetySystemIOBlock = "IsSafetySystemIOBlock";
        public const string IsCodedBlockInLibraryContext = "IsCodedBlockInLibraryContext";
        public const string OpnsExportImportIsAllowed = "OpnsExportImportIsAllowed";
        public const string RenamedCodedPartName = "RenamedCodedPartName";
        public const string RelevantForCertification = "IsRelevantForCertification";
        public const string NotUserCallableSystemBlock = "NotUserCallableSystemBlock";
        public const string DependingBlock = "DependingBlock";
        public const string DependingBlockTypelib = "DependingBlockTypelib";
        public const string ShallBeExcludedFromCopy = "ShallBeExcludedFromCopy";
        public const string IsTypeLibElementWithCoded = "IsTypeLibElementWithCoded";
    }

    public interface IFailsafeClassifierCache
    {
        IDisposable Activate();

        void Deactivate();
    }

    public interface IFailsafeClassifierFactory
    {
        ISafetyCpuClassifier GetSafetyCpuClassifier();
    }
}

namespace Siemens.Welrator.Safety.Interface.CodeGeneration
{
    public interface ICodeBlockCleaner
    {
        void DeleteCode(FOM.IFCodeBlock codeBlock);
    }

    internal interface ICompiledMacro
    {
        void Print(StringBuilder stringBuilder, IDictionary<string, string> operandReplacements);
    }

    public interface ICompilerMacroInformation : ICompilerMacroTargetInformation
    {
        Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType GateType { get; }

        bool HasGateType { get; }

        bool EnoIsEnabled { get; }

        Trees.Coded.FGateType FGateType { get; }

        MacroLookupIds LookupId { get; }

        MacroSelectorIds SelectorId { get; }

        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass SourceType { get; }

        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass DestinationType { get; }
    }

    public interface ICompilerMacroPropagation : KnowHow.IPropagationBase
    {
        ICompilerMacroInformation GetMacroInformation(PropagationUsageType propagationUsageType, ICompilerMacroTargetInformation target);
    }

    public interface ICompilerMacroTargetInformation
    {
        FOM.IFCpu FCpu { get; }

        PlcType TargetType { get; }

        MacroSafetySystemVersion SafetySystemVersion { get; }
    }

    internal interface IMacroCodeGenerator
    {
        FailsafeLibrary.IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroInformation macroInformation);

        ICompilerMacroTargetInformation GetTargetInfo(FOM.IFCpu fCpu);
    }

    public interface IMacroInformationService
    {
        HashSet<GateDataTypeData> GetEnoEnabledMacros();

        bool EnoIsEnabled(GateDataTypeData gateType);
    }

    [Flags]
    internal enum MacroFlags
    {
        Default = 0,
        Gate = 1,
        Propagation = 2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        LogicBoxAttributeDirectional = 4,
        LogicBoxAttributeGate = 8,
        None = 16,
        PropagationMacro = 32,
        TargetCodeUnknown = 64,
    }

    public enum MacroLookupIds
    {
        A,
        Abs,
        Add,
        and,
        BSIG_CORR,
        CallBox,
        CLUSTERPROPAGATION,
        Coil,
        Contact,
        CONV,
        Convert,
        CorrectionBlockBegin,
        CorrectionBlockEnd,
        D_CORR,
        DInc,
        DInit,
        Div,
        DSIG_LOOP,
        Eq,
        FC_MOVE_PLAIN,
        FC_UMOVE_BLOCK_PLAIN,
        FcCallEnd,
        FcCallInput,
        FcCallSeparator,
        Ge,
        Gt,
        JL_GLOBAL_CORRECTION,
        Joker,
        Jump,
        JumpNot,
        Label,
        Le,
        LoopEndCorrection,
        Lt,
        Move,
        Mul,
        NBox,
        NContact,
        Ne,
        Neg,
        Not,
        O,
        or,
        P_GLOBAL_CHKV,
        P_GLOBAL_INIT,
        P_GLOBAL_INIT_CLOSE,
        P_GLOBAL_PSM,
        P_GLOBAL_SUM,
        P_INIT,
        PBox,
        PContact,
        PlainRelatedBlockEnd,
        PolymorphicCallBoxGate,
        PROPAGATION_COMPENSATION,
        PROPAGATION_ELIMINATION,
        PROPAGATION_INIT,
        PROPAGATION_PROPAGATION,
        RCoil,
        Return,
        Rs,
        SCoil,
        Sr,
        STAT_CORR,
        Sub,
        TabOperand,
        TR_MOVE,
        X,
        xor,
        AI_CORR,
        ReadFromFpi,
        WriteToFpi,
        COM_CONVERT_CODED,
        COM_CONVERT_PLAIN,
        SEL,
        ConvertPlain,
        FC_IF_START_PLAIN,
        FC_IF_END_PLAIN,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ADD_LOOP_D = 77,
        BCorrMove = 78,
        BJumpCheckToDataSet = 79,
        BlockD = 80,
        BrivobexAssign = 81,
        CALLCHECK_EXTERNAL_PROPAGATION = 82,
        CORR_B_COND_MACRO = 83,
        CORR_DINIT_MACRO = 84,
        CodedSplitOrConcat = 85,
        ComConverter = 86,
        DCorr = D_CORR,
        DSigCorr = 87,
        DecD = 88,
        Endp = 89,
        ExpectationPropagationMacroId = 90,
        FBreakIteration = 91,
        FClusterInit = 92,
        FCommunication = 93,
        FModBlockEnd = 94,
        FModGateDCorrBSignatureFinalization = 95,
        FModNewBlock = 96,
        FOB_CHKMacro = 97,
        FPropagation = 98,
        FcorrAdd = 99,
        FgetCorrByLoadDAndGetCorrEnd = 100,
        FgetCorrectionBlockBegin = 101,
        FgetCorrectionBlockEnd = 102,
        Flx = 103,
        FlxInternal = 104,
        InitPropagationMacroId = 105,
        LabelD = 106,
        MoveParams = 107,
        OpCondJump = 108,
        OpJump = 109,
        OpStore = 110,
        OpTempAssignment = 111,
        OpTrAdd = 112,
        PGSUMMacro = 113,
        PlainAdd = 114,
        PlainAssign = 115,
        PlainSub = 116,
        Reference = 117,
        Safety = 118,
        Seperator = 119,
        StartingTimestampToTracerTemp = 120,
        StdMove = 121,
        T_Move = 122,
        T_Move_Cr_S_Static = 123,
        T_Move_NegBi = 124,
        T_Move_PlainSTD = 125,
        T_ReadFromFpi = 126,
        T_Read_From_TwoDWords = 127,
        T_WriteToFPI_Const_Complex = 128,
        Tracer = 129,
        User64 = 130,
        ValLoopDCorr = 131,
        // The macros 050's global propagation inserts (values after the last, found in the macro sources by name).
        GlobalPropagationGlobalInitAnd = 132,
        PlainMove = 133,
        MOVE5 = 134,
        PgSumCover = 135,
    }

    public enum MacroSelectorIds
    {
        Undefined,
        Absolute,
        Call,
        Callcheck,
        Cluster,
        CON,
        Conditional,
        DCorr,
        Normal,
        // Selectors the coded compiler's instruction makers and signature elements name (implicit values).
        Addition,
        And,
        Backward,
        BrivobexAssign,
        DCorrect,
        DL,
        Default,
        DestAndSourceWired,
        E,
        Forward,
        InitAnd,
        InitCListImpl,
        LeftServedOrEnoWired,
        NoSelector,
        NoSelectorNeeded,
        None,
        NotInSafeObjectsNotAssigned,
        NotSpecified,
        PlainAdd,
        SourceWired
    }

    public enum PlcType
    {
        S71500,
        S71200,
        S71200G2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        WinAC = 3,
        _1500 = 4,
        _1500_TF = 5,
    }

    public enum PropagationUsageType
    {
        Propagation,
        Simulation,
        Correction,
        Elimination,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CorrectionMacro = 4,
        PropagationElimination = 5,
        PropagationSimulation = 6,
    }
}

namespace Siemens.Welrator.Safety.Interface.Common
{
    internal interface IBlCommonFactory
    {
        Idents.IIdentWrapper CreateFailsafeIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident);

        bool TryCreateFailsafeIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, out Idents.IIdentWrapper identWrapper);

        Idents.IAccessObjectWrapper CreateAccessObjectWrapper(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAccessObject accessObject);
    }

    public interface ICrc64
    {
        ulong Calculate(byte[] data);

        ulong Calculate(byte[] data, long offset, long count, ulong startValue);
    }
}
