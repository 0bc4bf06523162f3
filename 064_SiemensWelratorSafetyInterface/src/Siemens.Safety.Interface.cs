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
        UdtDefinition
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
        Error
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
        Call
    }

    public enum ModuleChangeState
    {
        Created,
        AboutToChange,
        Changed,
        AboutToDelete
    }

    public delegate void ModuleChangedEventHandler(object sender, ModuleChangedEventArgs e);

    public delegate void ModuleInfoChangedEventHandler(object sender, ModuleInfoChangedEventArgs e);

    [Flags]
    public enum NotificationReason
    {
        None = 0,
        CallerAdded = 1,
        CallerDeleted = 2
    }

    public enum OnlineEventPriority
    {
        High = 10,
        Normal = 100,
        Low = 1000
    }

    [Flags]
    public enum OnlineMultiEsSubscriptionStatus
    {
        Succeeded = 1,
        SubscriptionForSafetyModeChangeFailed = 2,
        SubscriptionForFailsafeProgamChangeFailed = 4
    }

    public enum OnlineSource
    {
        EsTree,
        OnlinePlc
    }

    public enum OnlineState
    {
        NotRelevant,
        Offline,
        Online
    }

    [Flags]
    public enum OnlineValueChanged
    {
        NothingChanged = 0,
        SafetyModeDeactivated = 1,
        FProgramChangedLocally = 2,
        FProgramChangedExternally = 4
    }

    public delegate void ProcessorBlockChangedHandler(object sender, ProcessingBlockAttributeChangedEventArgs e);

    public delegate void ProcessorBlockNameChangedHandler(object sender, ProcessingBlockNameChangedEventArgs e);

    public enum ProfisafeMode
    {
        V1,
        V2,
        V2XP
    }

    public enum PropagationExpectationType
    {
        FOBFirstCall,
        FOBSecondCall,
        PlainCall,
        CodedCall
    }

    public enum PropagationType
    {
        External,
        Internal,
        Call,
        Simple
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
        MainSafetyIDB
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
        Determination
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
        CpuInRunButNoLegitimaionToAccessCpu
    }

    public enum SafetySystemId
    {
        SafetySystem
    }

    public enum SafetySystemSignatureCallCardinalityRecognition
    {
        None,
        Singleton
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
        OpcUaConsumerResponseBlockPostCallDataWirings
    }

    public enum SystemElreViatemSignatureIdentificatorType
    {
        Constant,
        ModuleDriver,
        CoverBlock,
        QConvertBlock,
        ChannelDriverBlock,
        InstanceNameAndConstant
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
        FailSafeTypeLibraryEventRole = 7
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
        XPDynamicArray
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
        Propagation = 2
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
        FC_IF_END_PLAIN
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
        S71200G2
    }

    public enum PropagationUsageType
    {
        Propagation,
        Simulation,
        Correction,
        Elimination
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
