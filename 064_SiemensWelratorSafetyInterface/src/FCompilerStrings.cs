/*
 * Gathers fixed string values, plus one 16-bit number, into nested static groups such as name
 * suffixes, macro names, instruction ids, feedback service ids and message ids. Callers read them
 * as FCompilerStrings.Group.Name, and nothing is created or held at runtime. C# copies const
 * values into the calling code when that code is compiled, so a changed value reaches callers only
 * after they are rebuilt. The outer class is internal, so even the public nested groups can be
 * seen only inside this assembly.
 */
namespace Siemens.Welrator.Safety.Interface
{
    /// String constants that are used by the F-Compiler.
    internal static class FCompilerStrings
    {
        /// <summary>
        /// The class is public but its fields are internal, and the enclosing class is internal, so
        /// all of them are reachable only within this assembly. The values form low/high pairs
        /// built from two pieces. "_C" joined with "_L" gives "_C_L", which is CodedparLow2, and
        /// "_C_" joined with "LOW" gives "_C_LOW", which is CodedparLow3. The high members follow
        /// the same pattern with "_H" and "HIGH".
        /// </summary>
        public static class CodedParamPostfixes
        {
            /// <summary>
            /// Every value from CodedparLow2 to CodedparHigh3 starts with this string, but none of
            /// them ends with it, so a suffix test for "_C" does not match those longer forms.
            /// </summary>
            internal const string Coded = "_C";
            /// <summary>
            /// Unlike the other postfixes this has no leading underscore, and == compares
            /// ordinally, so "low" or "Low" does not match it.
            /// </summary>
            internal const string StrucnameCodedparLow = "LOW";
            internal const string StrucnameCodedparHigh = "HIGH";
            /// <summary>
            /// A name ending in "_C_L" also ends in "_L". When suffixes are tested one after
            /// another, CodedparLow2 must be checked before this one, or every "_C_L" name is taken
            /// for the plain "_L" form. The same holds for "_C_H" and CodedparHigh.
            /// </summary>
            internal const string CodedparLow = "_L";
            internal const string CodedparHigh = "_H";
            internal const string CodedparLow2 = "_C_L";
            internal const string CodedparHigh2 = "_C_H";
            /// <summary>
            /// "_C_LOW" also ends in "LOW", so a suffix test with StrucnameCodedparLow matches this
            /// value too. Test this longer form first when the two must be told apart, and do the
            /// same for "_C_HIGH" and "HIGH".
            /// </summary>
            internal const string CodedparLow3 = "_C_LOW";
            internal const string CodedparHigh3 = "_C_HIGH";
        }

        /// <summary>
        /// Every value from MakroO to MakroTracerCorr ends in the same "_300400" suffix, while
        /// MakroPlz and MakroTabOperand carry none. Every value begins with "FC_" except
        /// MakroConvertReal and MakroConvertByte, which begin with "F1_".
        /// </summary>
        public static class CompileMakroNames
        {
            public const string MakroO = "FC_OR_B_300400";
            public const string MakroA = "FC_AND_B_300400";
            public const string MakroX = "FC_XOR_B_300400";
            public const string MakroNot = "FC_NOT_300400";
            public const string MakroOW = "FC_OR_W_300400";
            public const string MakroAW = "FC_AND_W_300400";
            public const string MakroXW = "FC_XOR_W_300400";
            /// <summary>
            /// MakroSR and MakroSRPart1 differ only in "CONNEC" against "UNCONNEC", and so do
            /// MakroRS and MakroRSPart1. A prefix test on "FC_SR_R_" or "FC_RS_S_" therefore
            /// matches both members of a pair.
            /// </summary>
            public const string MakroSR = "FC_SR_R_CONNEC_300400";
            public const string MakroRS = "FC_RS_S_CONNEC_300400";
            public const string MakroSRPart1 = "FC_SR_R_UNCONNEC_300400";
            public const string MakroRSPart1 = "FC_RS_S_UNCONNEC_300400";
            public const string MakroSCoil = "FC_S_300400";
            public const string MakroRCoil = "FC_R_300400";
            /// <summary>
            /// The prefix "FC_P_" matches both this value and MakroPosEdge ("FC_P_TRIG_300400").
            /// The prefix "FC_N_" matches both MakroNEdge and MakroNegEdge in the same way, so only
            /// an exact comparison separates them.
            /// </summary>
            public const string MakroPEdge = "FC_P_300400";
            public const string MakroNEdge = "FC_N_300400";
            public const string MakroPosEdge = "FC_P_TRIG_300400";
            public const string MakroNegEdge = "FC_N_TRIG_300400";
            public const string MakroMoveInt = "FC_MOVE_I_W_300400";
            public const string MakroMoveDInt = "FC_MOVE_DI_T_300400";
            public const string MakroEq = "FC_CMP_EQ_OV_I_300400";
            public const string MakroEqOv = "FC_CMP_EQ_OV_I_300400";
            /// <summary>
            /// The DInt comparison values differ from their Ov partners only by the "_OV" before
            /// "_DI", as in "FC_CMP_EQ_DI_300400" against "FC_CMP_EQ_OV_DI_300400". The Ne, Le, Lt,
            /// Ge and Gt groups below follow the same layout.
            /// </summary>
            public const string MakroEqDInt = "FC_CMP_EQ_DI_300400";
            public const string MakroEqOvDInt = "FC_CMP_EQ_OV_DI_300400";
            public const string MakroNe = "FC_CMP_NE_OV_I_300400";
            public const string MakroNeOv = "FC_CMP_NE_OV_I_300400";
            public const string MakroNeDInt = "FC_CMP_NE_DI_300400";
            public const string MakroNeOvDInt = "FC_CMP_NE_OV_DI_300400";
            public const string MakroLe = "FC_CMP_LE_OV_I_300400";
            public const string MakroLeOv = "FC_CMP_LE_OV_I_300400";
            public const string MakroLeDInt = "FC_CMP_LE_DI_300400";
            public const string MakroLeOvDInt = "FC_CMP_LE_OV_DI_300400";
            public const string MakroLt = "FC_CMP_LT_OV_I_300400";
            public const string MakroLtOv = "FC_CMP_LT_OV_I_300400";
            public const string MakroLtDInt = "FC_CMP_LT_DI_300400";
            public const string MakroLtOvDInt = "FC_CMP_LT_OV_DI_300400";
            public const string MakroGe = "FC_CMP_GE_OV_I_300400";
            public const string MakroGeOv = "FC_CMP_GE_OV_I_300400";
            public const string MakroGeDInt = "FC_CMP_GE_DI_300400";
            public const string MakroGeOvDInt = "FC_CMP_GE_OV_DI_300400";
            public const string MakroGt = "FC_CMP_GT_OV_I_300400";
            public const string MakroGtOv = "FC_CMP_GT_OV_I_300400";
            public const string MakroGtDInt = "FC_CMP_GT_DI_300400";
            public const string MakroGtOvDInt = "FC_CMP_GT_OV_DI_300400";
            public const string MakroConvertBool = "FC_CONV_BO_FBO_300400";
            public const string MakroConvertWord = "FC_CONV_I_FI_300400";
            public const string MakroConvertDWord = "FC_CONV_DI_FDI_300400";
            /// <summary>
            /// This value spells out "CONVERT" while the three above use "CONV". A prefix test on
            /// "FC_CONV" still matches all four, because "FC_CONVERT" begins with it.
            /// </summary>
            public const string MakroConvertInt2Dint = "FC_CONVERT_FI_FDI_300400";
            public const string MakroConvertReal = "F1_FF14_300400";
            public const string MakroConvertByte = "F1_FF15_300400";
            public const string MakroFlagOV = "FC_OV_300400";
            public const string MakroCoil = "FC_ASSIGN_ASSIGN_300400";
            public const string MakroOpenDB = "FC_OPN_300400";
            public const string MakroOpenDI = "FC_OPNI_300400";
            /// <summary>
            /// Five values begin with "FC_CALL_": this one, MakroCallFC, MakroCallCoil,
            /// MakroTracerCorr and MakroPlz. The prefix "FC_CALL_FC_" matches both MakroCallFC and
            /// MakroCallCoil, which differ only in "UNCOND" against "COND".
            /// </summary>
            public const string MakroCallFB = "FC_CALL_FB_UNCOND_300400";
            public const string MakroCallFC = "FC_CALL_FC_UNCOND_300400";
            public const string MakroCallCoil = "FC_CALL_FC_COND_300400";
            /// <summary>
            /// "FC_JMP" is a prefix of all three jump values, including MakroJumpNot
            /// ("FC_JMPN_300400"), so only a full comparison tells them apart.
            /// </summary>
            public const string MakroJump = "FC_JMP_COND_300400";
            public const string MakroJumpUncond = "FC_JMP_UNCOND_300400";
            public const string MakroJumpNot = "FC_JMPN_300400";
            public const string MakroReturn = "FC_RET_300400";
            public const string MakroTracerCorr = "FC_CALL_TRACER_300400";
            public const string MakroPlz = "FC_CALL_PLZ_FENGINEINTERNAL";
            public const string MakroTabOperand = "FC_TABOPERAND";
        }

        /// <summary>
        /// Holds one unsigned 16-bit constant, so its value lies between 0 and 65535. In C#,
        /// arithmetic or bitwise operators applied to ushort operands yield int, so results must be
        /// cast back to ushort where a 16-bit value is required.
        /// </summary>
        internal static class Encryption
        {
            internal const ushort KeyClassic = 43690;
        }

        /// <summary>
        /// The four ids differ in spelling, case and punctuation, and one of them contains a
        /// hyphen. Because == compares them ordinally, each must be passed exactly as written.
        /// </summary>
        public static class ErrorServiceIDs
        {
            public const string FeedbackFCompilerServiceId = "FeedbackFCompiler";
            public const string BlockInterfaceService = "FeedbackResource";
            public const string AcfFailsafeServiceId = "AcfFailsafe-Feedback";
            public const string OpcFeedback = "OpcFeedback";
        }

        /// <summary>
        /// Being const strings, these can serve directly as case labels in a switch over an
        /// instruction name. Most values equal their member names, but ReturnInstruction holds the
        /// lowercase "return", so neither nameof(ReturnInstruction) nor "Return" matches it.
        /// </summary>
        internal static class Instructions
        {
            internal const string A = "A";
            internal const string O = "O";
            internal const string X = "X";
            internal const string Sr = "Sr";
            internal const string Rs = "Rs";
            internal const string Move = "Move";
            internal const string Neg = "Neg";
            internal const string Add = "Add";
            internal const string Sub = "Sub";
            internal const string Mul = "Mul";
            internal const string Div = "Div";
            internal const string And = "And";
            internal const string Or = "Or";
            internal const string Xor = "Xor";
            internal const string Eq = "Eq";
            internal const string Ne = "Ne";
            internal const string Gt = "Gt";
            internal const string Lt = "Lt";
            internal const string Ge = "Ge";
            internal const string Le = "Le";
            internal const string PContact = "PContact";
            internal const string NContact = "NContact";
            internal const string PBox = "PBox";
            internal const string NBox = "NBox";
            /// <summary>
            /// "Contact" is contained in PContact and NContact, and "Coil" ends SCoil, RCoil and
            /// FcCoil. EndsWith or Contains tests against these two values therefore also match
            /// those longer forms.
            /// </summary>
            internal const string Contact = "Contact";
            internal const string Coil = "Coil";
            internal const string SCoil = "SCoil";
            internal const string RCoil = "RCoil";
            internal const string JumpNot = "JumpNot";
            internal const string ReturnInstruction = "return";
            internal const string OpenDB = "OpenDB";
            internal const string OpenDI = "OpenDI";
            internal const string FcCoil = "FcCoil";
            /// <summary>
            /// "CallBox" is contained in both polymorphic values below, so a Contains test matches
            /// three members. PolymorphicNoENOCallBoxGate does not start with
            /// PolymorphicCallBoxGate, so a StartsWith test keeps those two apart.
            /// </summary>
            internal const string CallBox = "CallBox";
            internal const string OvFlag = "OvFlag";
            /// <summary>
            /// Tab is a prefix of TabOperand, so StartsWith(Tab) is true for both.
            /// </summary>
            internal const string Tab = "Tab";
            internal const string TabOperand = "TabOperand";
            internal const string Nop = "Nop";
            internal const string PolymorphicCallBoxGate = "PolymorphicCallBoxGate";
            internal const string PolymorphicNoENOCallBoxGate = "PolymorphicNoENOCallBoxGate";
        }

        /// <summary>
        /// The values are uppercase identifier tokens, not sentences. Most start with "S7FCO_", but
        /// NoValidDataAccess, ErrAckGlDuplicate and ErrRemoveKhpForFBlock start with "SFCO_", and
        /// ErrBuildtree and WarnActionStoppedFaccess start with "S7F_". A filter on "S7FCO_" leaves
        /// those five out.
        /// </summary>
        public static class Messages
        {
            #region information
            public const string HintFailsageProgram = "S7FCO_HINT_FAILSAFE_PROGRAM";
            public const string ErrInternalFcompiler = "S7FCO_ERR_INTERNAL_FCOMPILER";
            public const string NoValivFprogDatatype = "S7FCO_NO_VALID_FPROG_DATA_TYPE";
            public const string NoValidDataAccess = "SFCO_ERR_NO_VALID_DATA_ACCESS";

            #endregion

            #region errors that occures inside compiler system library (trace and makro building)
            /// <summary>
            /// Despite its Err name this holds the COMPILE_OK token, the counterpart of
            /// ErrCompileNotOk below.
            /// </summary>
            public const string ErrCompileOk = "S7FCO_ERR_COMPILE_OK";
            public const string ErrNoValidOperand = "S7FCO_ERR_NO_VALID_OPERAND";
            public const string ErrNoValidBlockcall = "S7FCO_ERR_NO_VALID_BLOCK_CALL";
            public const string ErrCoNoComplist = "S7FCO_ERR_CO_NO_COMPLIST";
            public const string ErrCoBlkNotFound = "S7FCO_ERR_CO_BLK_NOT_FOUND";
            public const string ErrCoReservedBlk = "S7FCO_ERR_CO_RESERVED_BLK";
            public const string ErrCoMoveDtypDiff = "S7FCO_ERR_CO_MOVE_DTYP_DIFF";
            public const string ErrInvalidParamAddressing = "S7FCO_ERR_INVALID_PARAM_ADDRESSING";
            public const string ErrNoDirectPeripherieAllowed = "S7FCO_ERR_NO_DIRECT_PERIPHERIE_ACCESS_ALLOWED";
            public const string ErrNoReadOnPeripherieoutputAllowed = "S7FCO_ERR_NO_READ_ON_PERIPHERIEOUTPUT_ALLOWED";
            public const string ErrNoWriteOnPeripherieinputAllowed = "S7FCO_ERR_NO_WRITE_ON_PERIPHERIEINPUT_ALLOWED";
            public const string ErrNoValidFoperation = "S7FCO_ERR_NO_VALID_F_OPERATION";
            public const string ErrNoRetInMainSafetyAllowed = "S7FCO_ERR_NO_RET_IN_MAIN_SAFETY_ALLOWED";
            public const string ErrEnInputNotAllowed = "S7FCO_ERR_EN_INPUT_NOT_ALLOWED";
            public const string ErrEnoOutputNotAllowed = "S7FCO_ERR_ENO_OUTPUT_NOT_ALLOWED";
            public const string ErrNoncodedParamAccessNotAllowed = "S7FCO_ERR_NON_CODED_PARAM_ACCESS_NOT_ALLOWED";
            public const string ErrWriteDrvIdbOutputNotAllowed = "S7FCO_ERR_WRITE_DRVIDB_OUTPUT_NOT_ALLOWED";
            public const string ErrMemoryDatatypeOverlapping = "S7FCO_ERR_MEMORY_DATATYPE_OVERLAPPING";
            public const string ErrReadNotAllowedMarkerAlsoUsedWrite = "S7FCO_ERR_READ_NOT_ALLOWED_MARKER_ALSO_USED_WRITE";
            public const string ErrWriteNotAllowedMarkerAlsoUsedRead = "S7FCO_ERR_WRITE_NOT_ALLOWED_MARKER_ALSO_USED_READ";
            public const string ErrSendOrder = "S7FCO_ERR_SEND_ORDER";
            public const string ErrRcvOrder = "S7FCO_ERR_RCV_ORDER";
            public const string ErrInterfaceVariablenameTooLong = "S7FCO_ERR_INTERFACE_VARIABLE_NAME_TOO_LONG";
            public const string ErrInvalidDatatypeInBlkInterface = "S7FCO_ERR_INVALID_DATATYPE_IN_BLK_INTERFACE";
            public const string ErrFcommunicationblkCallOnlyInUpperProxyAllowed = "S7FCO_ERR_F_COMMUNICATION_BLK_CALL_ONLY_IN_UPPER_PROXY_ALLOWED";
            public const string ErrMaxCountAlgExceeded = "S7FCO_ERR_MAX_COUNT_ALG_EXCEEDED";
            public const string ErrInvalidDbAccess = "S7FCO_ERR_INVALID_DB_ACCESS";
            public const string ErrRdOrWrFdbIniEndAddrWrongType = "S7FCO_ERR_INI_END_ADDR_WRONG_TYPE";
            #endregion

            #region Errors that occure in FailSafeMake and EngineCompiler
            public const string HintCompile = "S7FCO_HINT_COMPILE";
            public const string HintFCompile = "S7FCO_HINT_FCOMPILE";
            public const string HintPostConsistencyCheck = "S7FCO_HINT_POST_CONSISTENCY_CHECK";
            /// <summary>
            /// This value is a prefix of HintConsistencyCheckAlg
            /// ("S7FCO_HINT_CONSISTENCY_CHECK_ALG"), so a StartsWith test on it also matches that
            /// member.
            /// </summary>
            public const string HintConsistencyCheck = "S7FCO_HINT_CONSISTENCY_CHECK";
            public const string ErrRecursionCall = "S7FCO_ERR_RECURSION_CALL";
            public const string ErrDbopnNoValidDbB = "S7FCO_ERR_DBOPN_NO_VALID_DB";
            public const string FblkNotUsedInFprogram = "S7FCO_F_BLOCK_NOT_USED_IN_FPROGRAM";
            public const string ErrNoFreeBlkNo = "S7FCO_ERR_NO_FREE_BLK_NO";
            /// <summary>
            /// "S7FCO_ERR_COMPILE" is a prefix of both ErrCompileOk and ErrCompileNotOk, so only an
            /// exact comparison keeps the three apart.
            /// </summary>
            public const string ErrCompile = "S7FCO_ERR_COMPILE";
            public const string ErrNoAlg = "S7FCO_ERR_NO_ALG";
            public const string ErrNoInterfaceForUpperFproxyAllowed = "S7FCO_ERR_NO_INTERFACE_FOR_UPPER_FPROXY_ALLOWED";
            public const string ErrNoStaticIdbParamAllowed = "S7FCO_ERR_NO_STATIC_IDB_PARAM_ACCESS_ALLOWED";
            public const string ErrBuildtree = "S7F_ERR_BUILDTREE";
            public const string ErrReadwriteParamCmdNotAllowedParamUsed = "S7FCO_ERR_READWRITE_PARAM_CMD_NOT_ALLOWED_PARAM_USED";
            public const string HintPreConsistencyCheck = "S7FCO_HINT_PRE_CONSISTENCY_CHECK";
            public const string ErrFlibBlkSymbolicNameChanged = "S7FCO_ERR_FLIB_BLK_SYMBOLIC_NAME_CHANGED";
            public const string ErrUserBreak = "S7FCO_ERR_USER_BREAK";
            public const string ErrCompileNotOk = "S7FCO_ERR_COMPILE_NOT_OK";
            public const string NoFcommunicationBlkInJumprangeAllowed = "S7FCO_NO_FCOMMUNICATION_BLK_IN_JUMPRANGE_ALLOWED";
            public const string NoJmplabelInOvCmdNetwork = "S7FCO_NO_JMPLABEL_IN_OV_CMD_NETWORK";
            public const string OvcmdOnlyAfterOvchangingCmd = "S7FCO_OV_CMD_ONLY_AFTER_OV_CHANGING_CMD";
            public const string NoFsendAfterRetCmd = "S7FCO_NO_FSEND_AFTER_RET_CMD";
            public const string ForbiddenDbAfterJmplabel = "S7FCO_FORBIDDEN_DB_ACCESS_AFTER_JMPLABEL";
            public const string ErrFmake = "S7FCO_ERR_FMAKE";
            public const string ErrProvideParamBg = "S7FCO_ERR_PROVIDE_PARAM_BG";
            public const string ErrFcommunicationIdbMultibleUsed = "S7FCO_ERR_FCOMMUNICATION_IDB_MULTIPLE_USED";
            public const string ErrInvalidFglobdbAccess = "S7FCO_ERR_INVALID_FGLOBDB_ACCESS";
            public const string ErrNonCodedOutparamNoFoperandsAllowed = "S7FCO_ERR_NON_CODED_OUTPARAM_NO_FOPERANDS_ALLOWED";
            public const string ErrInconsistenciesBetweenFglobdbAndHwcn = "S7FCO_ERR_INCONSISTENCIES_BETWEEN_FGLOBDB_AND_HWCONFIG";

            public const string ErrIdbOfUncalledFbAccessed = "S7FCO_ERR_IDB_OF_UNCALLED_FB_ACCESSED";
            public const string ErrBlkHasReservedAttributename = "S7FCO_ERR_BLK_HAS_RESERVED_ATTRIBUTENAME";
            public const string ErrFlibblkFormalparamMutBeConnected = "S7FCO_ERR_FLIB_BLK_FORMALPARAM_MUST_BE_CONNECTED";
            public const string ErrCopyBlksInvalidOperand = "S7FCO_ERR_COPYBLKS_INVALID_OPERAND";
            public const string ErrCopyBlksDifferentDbReferenced = "S7FCO_ERR_COPYBLKS_DIFFERENT_DB_REFERENCED";
            public const string ErrCopyBlksNoFdbReferenced = "S7FCO_ERR_COPYBLKS_NO_FDB_REFERENCED";
            public const string ErrCopyBlksAddrintIsGreaterThanEndint = "S7FCO_ERR_COPYBLKS_ADDRINT_IS_GREATER_THAN_ENDINT";
            public const string ErrCopyBlksNoContinousIntrangeInDb = "S7FCO_ERR_COPYBLKS_NO_CONTINOUS_INT_RANGE_IN_DB";
            public const string ErrLocalParamNotInitialised = "S7FCO_ERR_LOCAL_PARAM_NOT_INITIALISED";
            public const string ErrFcInparamWriteAccessNotAllowed = "S7FCO_ERR_FC_INPARAM_WRITEACCESS_NOT_ALLOWED";
            public const string ErrFcOoutparamReadAccessNotAllowed = "S7FCO_ERR_FC_OUTPARAM_READACCESS_NOT_ALLOWED";
            public const string ErrFcparamTeilqualNotAllowed = "S7FCO_ERR_FC_PARAM_TEILQUAL_NOT_ALLOWED";

            public const string ErrOnlyConstantConnectionAllowed = "S7FCO_ERR_ONLY_CONSTANT_CONNECTION_ALLOWED";
            public const string ErrParamConnectionToRcvBlkInInAndOut = "S7FCO_ERR_PARAM_CONNECTED_TO_RCV_BLK_IN_AND_OUT";
            public const string ErrFreceiveOoutparamMustNotBeConnected2FreceiveIn = "S7FCO_ERR_FRECEIVE_OUTPARAM_MUST_NOT_BE_CONNECTED_TO_FRECEIVE_IN";
            public const string ErrFackopParamConnectionotAllowed = "S7FCO_ERR_FACKOP_PARAM_CONNECTION_NOT_ALLOWED";
            public const string ErrAckGlDuplicate = "SFCO_ERR_ACK_GL_DUPLICATE";

            public const string ErrGlobdbSymboliknameChanged = "S7FCO_ERR_GLOBDB_SMBOLIKNAME_CHANGED";
            public const string WarnFcOoutparamNotInitialised = "S7FCO_WARN_FC_OUTPARAM_NOT_INITIALISED";

            public const string ErrIdbUsedInMultipleFAlgs = "S7FCO_ERR_IDB_USED_IN_MULTIPLE_FALGS";
            public const string ErrFbgAccessedInMultipleFalgs = "S7FCO_ERR_FBG_ACCESSED_IN_MULTIPLE_FALGS";
            public const string ErrFlibproxyProgrammingError = "S7FCO_ERR_FLIBPROXY_PROGRAMMING_ERROR";
            public const string ErrNoValidFdbParam = "S7FCO_ERR_NO_VALID_FDB_PARAM";
            public const string ErrCommunicationDbNoRead = "S7FCO_ERR_COMMUNICATION_DB_NO_READ";
            public const string ErrCommunicationDbNoWrite = "S7FCO_ERR_COMMUNICATION_DB_NO_WRITE";
            public const string HintConsistencyCheckAlg = "S7FCO_HINT_CONSISTENCY_CHECK_ALG";
            public const string ErrPbkdbNotAllowedDatatype = "S7FCO_ERR_PBK_DB_NOT_ALLOWED_DATATYPE";
            public const string ErrPbkdbWrongDeclarationOrder = "S7FCO_ERR_PBK_DB_WRONG_DECLARATION_ORDER";
            public const string ErrPbkdbBoolCountLimitExceeded = "S7FCO_ERR_PBK_DB_BOOL_COUNT_LIMIT_EXCEEDED";
            public const string ErrPbkdbBoolDeclarationCountNoMultipleOfWord = "S7FCO_ERR_PBK_DB_BOOL_DECLARATION_COUNT_NO_MULTIPLE_OF_WORD";
            public const string ErrPbkdb100ByteDeclarationLimitExceeded = "S7FCO_ERR_PBK_DB_100_BYTE_DECLARATION_LIMIT_EXCEEDED";
            public const string FlibblkCalledBlkDoesntExist = "S7FCO_FLIBBLK_CALLED_BLK_DOESNT_EXIST";
            public const string ErrPbkdbWrongFamilyAttribute = "S7FCO_ERR_PBK_DB_WRONG_FAMILY_ATTRIBUTE";
            public const string ErrCoBlkBuildfailed = "S7FCO_ERR_CO_BLK_BUILDFAILED";
            public const string ErrOnlyGlobalDbAllowedAsPbkcomDb = "S7FCO_ERR_ONLY_GLOBAL_DB_ALLOWED_AS_PBK_COM_DB";
            public const string ErrNoMuiltiinstBlkStaticDataAllowed = "S7FCO_ERR_NO_MULTIINST_BLK_STATIC_DATA_ACCESS_ALLOWED";
            public const string ErrIdbMultiinstParamsAccessNotAllowed = "S7FCO_ERR_IDB_MULTIINST_PARAMS_ACCESS_NOT_ALLOWED";
            public const string ErrFcomBlksMustntBeDeclaredMultiinst = "S7FCO_ERR_FCOM_BLKS_MUSTNT_BE_DECLARED_MULTIINST";
            public const string ErrUsendUrcvBlkMissingInContainer = "S7FCO_ERR_USEND_URCV_BLK_MISSING_IN_CONTAINER";
            public const string ErrNoNestedMultiinstBlkAllowed = "S7FCO_ERR_NO_NESTED_MULTIINST_BLK_ACCESS_ALLOWED";
            public const string WarnLocalParamPropablyNotInitialised = "S7FCO_WARN_LOCAL_PARAM_PROPABLY_NOT_INITIALISED";
            public const string ErrDbRangeUsedInMultipleFalgs = "S7FCO_ERR_DB_RANGE_USED_IN_MULTIPLE_FALGS";
            public const string ErrVariableUsedInMultipleRtgs = "S7FCO_ERR_VARIABLE_USED_IN_MULTIPLE_RTGS";
            public const string ErrComdbUsedInMultipleFalgs = "S7FCO_ERR_COM_DB_USED_IN_MULTIPLE_FALGS";
            public const string ErrReadNotAllowedStdandardparamsIsAlsoWritten = "S7FCO_ERR_READ_NOT_ALLOWED_STANDARDPARAM_IS_ALSO_WRITTEN";
            public const string ErrDbTooBig = "S7FCO_ERR_DB_TOO_BIG";
            #endregion

            #region from here on there are messages for tagging as warning
            /// <summary>
            /// The region around these members groups them only in the editor and gives them no
            /// severity. It holds ERR and INFO tokens as well as WARN ones, so a member's severity
            /// cannot be read from where it sits.
            /// </summary>
            public const string WarnFfbNotInValidRange = "S7FCO_WARN_FFB_NOT_IN_VALID_RANG";
            public const string WarnFfcNotInValidRange = "S7FCO_WARN_FFC_NOT_IN_VALID_RANG";
            public const string WarnFdbNotInValidRange = "S7FCO_WARN_FDB_NOT_IN_VALID_RANG";
            public const string ErrParamValueNotUnique = "S7FCO_ERR_PARAM_VALUE_NOT_UNIQUE";
            public const string ErrIdbNotUnique = "S7FCO_ERR_IDB_NOT_UNIQUE";
            public const string ErrBlockMissing = "S7FCO_ERR_BLOCK_MISSING";
            public const string ErrFbfcTooBig = "S7FCO_ERR_FBFC_TOO_BIG";
            public const string WarnQbadAddrNotsetInChannelmask = "S7FCO_WARN_QBAD_ADDR_NOT_SET_IN_CHANNELMASK";
            public const string ErrQbadaddrFromNonexistinChannel = "S7FCO_ERR_QBAD_ADDR_FOR_NONEXISTING_CHANNEL";
            public const string ErrDb64K = "S7FCO_ERR_DB_64K";
            public const string WarnOvbitopWithoutOvbitQuerry = "S7FCO_WARN_OVBIT_OP_WITHOUT_OVBIT_QUERRY";
            public const string WarnActionStoppedFaccess = "S7F_WARN_ACTION_STOPPED_FACCESS";
            public const string InfoCreateidbActvalChanged = "S7FCO_INFO_CREATEIDB_ACTVAL_CHANGED";
            public const string WarnLocalParamNotInitialisedBeforeJump = "S7FCO_WARN_LOCAL_PARAM_NOT_INITIALISED_BEFORE_JUMP";
            public const string WarnCrc7NotValid = "S7FCO_WARN_CRC7_NOT_VALID";
            public const string WarnCrc7NotFound = "S7FCO_WARN_CRC7_NOT_FOUND";
            public const string ErrModuleDataLengthExceedsMaximumLength = "S7FCO_ERR_MODULE_DATA_LENGTH_EXCEEDS_MAXIMUM_LENGTH";
            public const string ErrFblkReadsTaktmerker = "S7FCO_ERR_FBLK_READS_TAKTMERKER";
            public const string WarnNoFCheckForNotUsedBlocks = "S7FCO_WARN_BLOCK_NOT_USED_NO_FCHECK";
            /// <summary>
            /// This and WarnInvalidOperandInOut differ only in "ERR" against "WARN" inside the
            /// token, so the same condition can be reported at either level by choosing one member
            /// or the other.
            /// </summary>
            public const string ErrInvalidOperandInOut = "S7FCO_ERR_INVALID_OPERAND_INOUT";
            public const string WarnInvalidOperandInOut = "S7FCO_WARN_INVALID_OPERAND_INOUT";
            public const string WarnParamNotConnected = "S7FCO_WARN_PARAM_NOT_CONNECTED";
            public const string ErrDataTypeFormalAndActualNotEqual = "S7FCO_ERR_DATATYPE_FORMAL_ACTUAL_NOT_EQUAL";
            public const string WarnWrongLangCallingBlock = "S7FCO_WARN_WRONG_LANG_CALLING_BLOCK";
            public const string ErrMultipleSafetyMain = "S7FCO_ERR_MULTIPLE_SAFETYMAIN";
            public const string ErrDivRwAccess = "S7FCO_ERR_DIV_RW_ACCESS";
            public const string ErrRecompileNeededForUDT = "S7FCO_ERR_RECOMPILE_NEEDED_FOR_UDT";
            public const string ErrIncompatibleSafetySystem = "S7FCO_ERR_INCOMPATIBLE_SAFETY_SYSTEM";
            public const string ErrRemoveKhpForFBlock = "SFCO_ERR_REMOVE_KHP_FOR_FBLOCK";
            public const string ErrorStandardIdbLinkdeToSafetyFB = "S7FCO_ERR_STANDARD_IDB_LINKED_TO_SAFETY_FB";
            public const string ErrUnsupportedLibraryDisplayVersion = "S7FCO_ERR_UNSUPPORTED_LIBRARY_TYPE_DISPLAY_VERSION";

            #endregion
        }

        /// <summary>
        /// The three Safety values share one dotted prefix and differ only in the trailing "OV" or
        /// "CON". StartsWith(Safety) is therefore true for all three, and == is needed to tell them
        /// apart.
        /// </summary>
        internal static class PrivateCompilerSelector
        {
            internal const string Safety = "Siemens.Simatic.FPlus.FEngine";
            internal const string SafetyWithOVHandling = "Siemens.Simatic.FPlus.FEngineOV";
            internal const string SafetyAssignConnect = "Siemens.Simatic.FPlus.FEngineCON";
            internal const string Iecpl = "Siemens.Simatic.IECPL";
        }

        internal static class SignatureNames
        {
            internal const string PbkCrc = "PBKCRC";
        }

        public static class TemplateParameterCardinalities
        {
            /// <summary>
            /// Unlike most values here this one is all lowercase, and ordinal == comparison treats
            /// "F_USER_CARD" as a different string.
            /// </summary>
            public const string User = "f_user_card";
        }

        internal static class TraceInfo
        {
            /// <summary>
            /// Being a const string, this category can be passed as an attribute argument as well
            /// as at ordinary call sites.
            /// </summary>
            internal const string Category = "Siemens.Simatic.Safety.Compile";
        }

        internal static class VersionInfoNames
        {
            /// <summary>
            /// The value below is all uppercase while this one is mixed case, and == matches both
            /// case-sensitively.
            /// </summary>
            internal const string SafetyVersion = "Safety";
            internal const string Step7Version = "STEP7";
        }
    }
}
