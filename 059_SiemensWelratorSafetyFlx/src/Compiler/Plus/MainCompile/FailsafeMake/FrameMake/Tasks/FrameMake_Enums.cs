/*
 * Defines the enums the frame-making tasks use as symbolic keys: array-container and PROFIsafe
 * constraints, blocks, conditions, DSL functions, RIO constraints, safety system versions and
 * scope functions. Values without an initializer count up from the member before them, starting at
 * 0. Where later members carry explicit numbers, those numbers continue the sequence without gaps.
 * ModuleDriver and TimeConsuming hold sets of Block members.
 */
using Siemens.Welrator.Safety.Interface.Attributes;

namespace Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    [CrcCheck(0xB5561438)]
    public enum ArrayContainerStrategyConstraint
    {
        Profisafe,
        Opc,
        OpcOutput,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        OpcDataAreaInput = 3,
        /// <summary>
        /// OpcDataAreaOutput is 4, and OpcOutput above is implicitly 2.
        /// </summary>
        OpcDataAreaOutput = 4,
        /// <summary>
        /// ProfiSafe equals Profisafe (0), so comparisons cannot tell them apart. Both cannot serve
        /// as case labels in one switch, because that is a compile error for a duplicate label.
        /// </summary>
        ProfiSafe = Profisafe,
    }

    [CrcCheck(0xCA93EA47)]
    public enum Block
    {
        /// <summary>
        /// Undefined is 0 and therefore default(Block), the value an unassigned Block field holds.
        /// Every later member is numbered by position, so inserting one before the end renumbers
        /// all members after it.
        /// </summary>
        Undefined,
        FG1oo2DI,
        FG2H_EN,
        FGACK_GL,
        FGACK_OP,
        FGCTD,
        FGCTU,
        FGCTUD,
        FGESTOP1,
        FGFDBACK,
        FGMUT_P,
        FGSCA_I,
        FGSFDOOR,
        FGTOF,
        FGTON,
        FGTP,
        /// <summary>
        /// Spelled exactly as CodedProtectionId.ReadFromArrayDIntBlockNameCoded and
        /// ReadFromArrayIntBlockNameCoded, so Enum.Parse on those strings yields these members.
        /// </summary>
        FIRD_ARRAY_DI,
        FIRD_ARRAY_I,
        FORMULA,
        F_1oo2DI,
        F_2H_EN,
        F_8BOOL_INPUT,
        F_8BOOL_INPUT_NC,
        F_8BOOL_OUTPUT,
        F_8BOOL_OUTPUT_NC,
        F_ACK_GL,
        F_ACK_GL_C,
        F_ACK_OP,
        F_ACK_OP_C,
        F_BO_W,
        F_CTD,
        F_CTRL_1,
        F_CTRL_1_OTHER_RTG,
        F_CTRL_2,
        F_CTRL_BASEID,
        F_CTRL_D,
        F_CTRL_RT,
        F_CTRL_SM,
        F_CTU,
        F_CTUD,
        F_DINT_INPUT,
        F_DINT_OUTPUT,
        F_ESTOP1,
        F_ET_LI,
        F_FDBACK,
        F_GLOBAL_CORRECTION_FC,
        F_INT_INPUT,
        F_INT_INPUT_NC,
        F_INT_OUTPUT,
        F_MODULE_DRIVER_RECEIVE,
        F_MUT_P,
        F_PSV2_13_RCV,
        F_PSV2_13_SEND,
        F_PS_COMM_DEVICE,
        F_PS_COMM_HOST,
        F_PS_COM_RCV_,
        F_PS_COM_SEND_,
        F_PS_INOUT_R_,
        F_PS_INOUT_S_,
        F_PS_IN_,
        F_PS_OUT_,
        F_PS_SEEDPASS_RCV,
        F_PS_SEEDPASS_SEND,
        F_PS_XP_RCV,
        F_PS_XP_SEND,
        F_Q_ANALOG,
        F_RCVDP,
        F_RD_ARRAY_DI,
        F_RD_ARRAY_I,
        F_SCA_D,
        F_SCA_I,
        F_SENDDP,
        F_SFDOOR,
        F_SHL_W,
        F_SHR_W,
        F_TOF,
        F_TON,
        F_TP,
        F_W_BO,
        Fob,
        MainSafety,
        MainSafetyCoded,
        PostProcessor,
        PreProcessor,
        SystemAckOp,
        SystemAckOpCoded,
        F_OPC_UA_PROVIDER,
        F_OPC_UA_PROVIDER_,
        OPC_UA_MethodCall,
        OPC_UA_MethodCall_Instance,
        OPC_UA_ServerMethodPre,
        OPC_UA_ServerMethodPre_Instance,
        OPC_UA_ServerMethodPost,
        OPC_UA_ServerMethodPost_Instance,
        UAMethod_InParameters,
        UAMethod_OutParameters,
        F_OPC_UA_DIAGNOSTIC_PROVIDER_INSTANCE,
        F_OPC_UA_DIAGNOSTIC_PROVIDER_,
        OpcDiag_In_ReadSafetyDataInput,
        OpcDiag_In_ReadSafetyDataOutput,
        INPUT_SIGNALS,
        OUTPUT_SIGNALS,
        F_OPC_UA_CONSUMER_RESPONSE,
        F_OPC_RESPONSE_,
        F_OPC_UA_CONSUMER_REQUEST,
        F_OPC_REQUEST_,
        RESPONSE_SPDU,
        REQUEST_SPDU,
        /// <summary>
        /// METHOD_SIGNALS is 108: counting from Undefined at 0, it is the 109th member.
        /// </summary>
        METHOD_SIGNALS,
        // The blocks 050's frame make tasks (F-OB and cover interface mappers, foreach/call/condition supplies, wiring
        // algorithms) name that this copy lacked (values follow the last one).
        AcknowledgeableSafetyModuleChannel,
        /// <summary>
        /// ComRcvCover is 110, one past AcknowledgeableSafetyModuleChannel at 109. Counting on the
        /// same way, TSupplyT is 251.
        /// </summary>
        ComRcvCover,
        ComSendCover,
        Connect_Error,
        Connect_ErrorDB,
        Connect_FailSafeOutput,
        Connect_FailSafeOutputDB,
        Connect_Stop,
        Connect_StopDB,
        Control_1,
        Control_1_FCPU,
        Control_2,
        Control_D,
        CoverActToMst,
        CoverErrToMst,
        Cover_LSM,
        FAckG,
        FAckGl,
        FAckGlCoded,
        FAckOpCoded,
        FAckOpPlain,
        FAckop,
        FAckopDfBoolInputs,
        FAnalogInputBlockFst,
        FAnalogInputBlockSst,
        FAnalogOutputBlockFst,
        FAnalogOutputBlockSst,
        FAnalogOutputsModuleFst,
        FAnalogOutputsModuleSst,
        FArg4DOModuleFst,
        FArg4DOModuleSst,
        FCommunicationModulePls,
        FCompStatisticsFstPls,
        FCompStatisticsSstPls,
        FControl1,
        FControl2,
        FControlBaseId,
        FControlD,
        FControlRtClassic,
        FCtrlSm,
        FDICompStatisticsFstPls,
        FDICompStatisticsSstPls,
        FDModPls,
        FDModUnDoAcValsWrite,
        FDOCompStatisticsFstPls,
        FDOCompStatisticsSstPls,
        FDigInputFreqMeasEval,
        FDigInputFreqMeasModule,
        FDigValue2AnalogValueController,
        FDigValueToAnalogValueController,
        FDigitalInputsModuleFst,
        FDigitalInputsModuleSst,
        FDigitalOutputBlockFst,
        FDigitalOutputBlockSst,
        FDigitalOutputsModuleFst,
        FDigitalOutputsModuleSst,
        FEtLICommonCoded,
        FFilterFMea1,
        FForcing,
        FGlobalCorrectionBlock,
        FIn_Q_MSTInst,
        FIn_Q_MonInst,
        FLimit,
        FLocationProcess,
        FMainSafetyClassic,
        FMixinReceive_MSTInst,
        FMixinReceive_MonInst,
        FMixinSend_MSTInst,
        FMixinSend_MonInst,
        FMixin_DF_In_MSTInst,
        FMixin_DF_In_MonInst,
        FMixin_MSTInst,
        FMixin_MonInst,
        FMixin_Separation_MSTInst,
        FMixin_Separation_MonInst,
        FModPls,
        FOutMain,
        FOut_F_MSTInst,
        FOut_F_MonInst,
        FOut_In_F_MSTInst,
        FOut_In_F_MonInst,
        FOut_In_Q_MSTInst,
        FOut_In_Q_MonInst,
        FProcess,
        FReceiveRel_MSTInst,
        FReceiveRel_MonInst,
        FSendProcessSafetyData,
        FSendRel_MSTInst,
        FSendRel_MonInst,
        FShortCircutTestDOs,
        FTCycTimeMonUserPgm,
        FTGAPTest,
        FTReadEshFMK,
        FTimeControllerFst,
        FTimeControllerSst,
        FTimerTestDI,
        FTimerTestDIs,
        FTimerTestDigs,
        FTpcDrvIn,
        FTpcDrvIn8,
        FTpcDrvInOv,
        FTpcDrvInOv8,
        FTpcDrvLss,
        FTpcDrvLssF,
        FTpcDrvNet,
        FTpcDrvNetF,
        FTpcDrvOut,
        FobGroup,
        FormulaCoded,
        FrameLogic_CtrlBaseId,
        FrameLogic_CtrlDiag,
        FrameLogic_CtrlDiagCoordinator,
        FrameLogic_CtrlRt,
        FrameLogic_CtrlSm,
        FrameLogic_FEtLI,
        FrameLogic_FIn_MSTInst,
        FrameLogic_FIn_MonInst,
        FrameLogic_FOut_MSTInst,
        FrameLogic_FOut_MonInst,
        FrameLogic_SystemAckDb,
        FrameLogic_SystemAckOp,
        GAckOp,
        InOutInCover,
        InOutOutCover,
        InputCover,
        OutputCover,
        Processline_LSM,
        RcvCovers_MSTInst,
        RcvCovers_MonInst,
        RcvDp,
        SAFETY_COMMUNICATION_COVER_SCHEMA_ProcessInputsTx,
        SAFETY_COMMUNICATION_COVER_SCHEMA_ProcessOutputsTx,
        SendCovers_MSTInst,
        SendCovers_MonInst,
        SendDp,
        TCheckEdges,
        TCheckUp,
        TEstop,
        TFullTest,
        TMasterControl,
        TStart,
        TSupplyF,
        TSupplyT,
        // The OPC UA parts' supply keys and cover instructions (067: consumer request/response wiring, the
        // request/response cover PLC types, the provider and diagnostics cover calls; values follow the last one).
        ConsumerRequestIn,
        /// <summary>
        /// ConsumerResponseIn is 253, after ConsumerRequestIn at 252. The last member,
        /// CoverDiagnosticsGenerationMakeFrameCall, is 257.
        /// </summary>
        ConsumerResponseIn,
        FSafetyOpcUaRequestCoverPlcType,
        FSafetyOpcUaResponseCoverPlcType,
        CoverGenerationMakeFrameCall,
        CoverDiagnosticsGenerationMakeFrameCall,
    }

    [CrcCheck(0x8E6C0225)]
    public enum Condition
    {
        /// <summary>
        /// exists is 0 and so the default. Enum.Parse without ignoreCase needs the lowercase
        /// spelling of exists and multipleRtgGroups exactly.
        /// </summary>
        exists,
        SafetyModeCanBeDisabled,
        multipleRtgGroups,
        disabledSafetyModeTimeout,
        useXp123,
        supportBaseId
    }

    [CrcCheck(0x9CDBA450)]
    public enum DslFunc
    {
        /// <summary>
        /// FromMultiCoded is 0, and FromOpcRequestToCover ends the implicit run at 20.
        /// </summary>
        FromMultiCoded,
        FromMultiCodedXP,
        FromMultiPlain,
        FromMultiPlainXP,
        FromOneQualifierConverterCoded,
        FromOneQualifierConverterPlain,
        FromProcessImageQualifier,
        FromProcessImageValue,
        FromTwoDWordsToOneLWordPlain,
        FromOpcUaProviderSafetyDataMapping,
        FromOpcUaProviderSafetyDataMappingCoded,
        FromOpcUaProviderInputSignalsMapping,
        FromOpcUaProviderInputSignalsMappingCoded,
        FromOpcUaProviderIDMapping,
        FromOpcUaProviderIDMappingCoded,
        FromOpcUaProviderBaseIDMapping,
        FromOpcUaProviderNonSafetyDataMapping,
        ToOpcUaProviderOutputSignalsMapping,
        FromOpcResponseToRequest,
        FromOpcRequestToResponse,     
        FromOpcRequestToCover,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ComplementaryFromOtherComplementaryFunc = 21,
        /// <summary>
        /// The explicit values from 21 to 31 continue right after FromOpcRequestToCover, so no two
        /// DslFunc members share a value.
        /// </summary>
        FromComplementaryFunc = 22,
        FromMultiFunc = 23,
        FromMultiXPFunc = 24,
        FromPADFunc = 25,
        FromPADXPFunc = 26,
        FromProcessImage = 27,
        FromTwoDWordsToOneLWord = 28,
        OPC_CONSUMER_REQ_DIAG_WIRE = 29,
        OPC_CONSUMER_REQ_WIRE = 30,
        OPC_CONSUMER_RESP_WIRE = 31,
    }

    [CrcCheck(0x0C7F6698)]
    public enum ProfisafeConstraint
    {
        /// <summary>
        /// None is 0 and therefore default(ProfisafeConstraint). ReplicatedOnCpu follows
        /// NotPROFIsafe2LP at 3.
        /// </summary>
        None,
        NotPROFIsafe2XP,
        NotPROFIsafe2LP,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ReplicatedOnCpu = 3,
    }

    [CrcCheck(0xE02080DB)]
    public enum RioConstraint
    {
        /// <summary>
        /// AlwaysWireMode is 0, so default(RioConstraint) is AlwaysWireMode, not None. The seven
        /// implicit members run from 0 to 6.
        /// </summary>
        AlwaysWireMode,

        SiemensQualifierAndChannelPassivationMode,

        RioOrSiemensQualifierSupportedMode,

        RioMode,

        NoRioMode,

        NoQualifierSupportedMode,

        ModuleIsInSiemensQualifierModeAndNotChannelPassivationMode,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AlwaysOne = 7,
        CompactFlx = 8,
        FReadModeDisabled = 9,
        FReadModeEnabled = 10,
        /// <summary>
        /// None is 11 here, so a check for "no constraint" must compare with RioConstraint.None,
        /// not with 0 or default.
        /// </summary>
        None = 11,
        RioDisabled = 12,
        RioEnabled = 13,
        SiemensQualifierEnabled = 14,
    }

    [CrcCheck(0x6B04653D)]
    public enum SafetySystemVersion
    {
        /// <summary>
        /// V1_6 is 0 and V2_8 is 9. Numeric order follows declaration order.
        /// </summary>
        V1_6,
        V2_0,
        V2_1,
        V2_2,
        V2_3,
        V2_4,
        V2_5,
        V2_6,
        V2_7,
        V2_8,        
        /// <summary>
        /// minimum is 10 and infinity is 11. A numeric comparison therefore ranks minimum above
        /// V2_8, and only infinity ranks higher.
        /// </summary>
        minimum,
        infinity
    }

    [CrcCheck(0x7CC88DF3)]
    public enum ScopeFunc
    {
        /// <summary>
        /// None is 0 and the default. SubValueCoded is 3, and the explicit members follow from 4 to
        /// 6.
        /// </summary>
        None,
        Coded,
        SubValue,
        SubValueCoded,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ElementCoded = 4,
        ElementValue = 5,
        Value = 6,
    }

    /// <summary>
    /// The frame's data blocks; 050's wiring algorithm factory names the type (by a using alias) and no member yet.
    /// </summary>
    public enum DataBlock
    {
    }
}
