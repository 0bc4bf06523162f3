/*
 * Holds the failsafe syntax check message keys as string constants, with field names grouped by
 * the topic they name. The class is internal and static, so the keys are reachable only from this
 * assembly and never through an instance. Because they are const, each value is fixed at compile
 * time and can serve directly as a switch case label.
 */
namespace Siemens.Welrator.Safety.Editors.KopFup.Constants
{
    /// <summary>
    /// No two constants share a value, so a key alone identifies its constant; keep any new value
    /// distinct from the others.
    /// </summary>
    internal static class FailsafeSyntaxCheckMessages
    {
        public const string WarningSafetyBlockReadsTaktmerker = "S7FCO_ERR_FBLK_READS_TAKTMERKER";
        public const string WarningDatablockNotCompiled = "S7FCO_WARN_DATABLOCK_NOTCOMPILED";
        /// <summary>
        /// Write and read access to an array element have separate keys, so the two cases can be
        /// reported apart.
        /// </summary>
        public const string ErrorArrayElementWriteAccess = "S7FCO_ERR_ARRAY_ELEMENT_WRITE_ACCESS";
        public const string ErrorArrayElementReadAccess = "S7FCO_ERR_ARRAY_ELEMENT_READ_ACCESS";
        public const string ErrorInvalidIdParamAddressing = "S7FCO_ERR_INVALID_PARAM_ADDRESSING";
        public const string ErrorCommunicationMoveDatatypeDifferent = "S7FCO_ERR_CO_MOVE_DTYP_DIFF";
        /// <summary>
        /// The three multi-instance keys keep three cases apart: static data access, IDB parameter
        /// access and nested multi-instance block access.
        /// </summary>
        public const string ErrorNoMultiInstanceBlockStaticDataAllowed = "S7FCO_ERR_NO_MULTIINST_BLK_STATIC_DATA_ACCESS_ALLOWED";
        public const string ErrorNoMultiInstanceDataAllowed = "S7FCO_ERR_IDB_MULTIINST_PARAMS_ACCESS_NOT_ALLOWED";
        public const string ErrorNoNestedMultiInstanceBlockAllowed = "S7FCO_ERR_NO_NESTED_MULTIINST_BLK_ACCESS_ALLOWED";
        /// <summary>
        /// FC input-parameter writes and FC output-parameter reads have separate keys. The TEILQUAL
        /// FC parameter key further down belongs to the same topic.
        /// </summary>
        public const string ErrorFcInParamWriteAccessNotAllowed = "S7FCO_ERR_FC_INPARAM_WRITEACCESS_NOT_ALLOWED";
        public const string ErrorFcOutParameterReadAccessNotAllowed = "S7FCO_ERR_FC_OUTPARAM_READACCESS_NOT_ALLOWED";
        public const string ErrorNoWriteOnPeripherieInputAllowed = "S7FCO_ERR_NO_WRITE_ON_PERIPHERIEINPUT_ALLOWED";
        public const string ErrorNoReadOnPeripherieInputAllowed = "S7FCO_ERR_NO_READ_ON_PERIPHERIEOUTPUT_ALLOWED";
        /// <summary>
        /// EN and ENO have one key each, for the input side and the output side.
        /// </summary>
        public const string ErrorEnInputNotAllowed = "S7FCO_ERR_EN_INPUT_NOT_ALLOWED";
        public const string ErrorEnoOutputNotAllowed = "S7FCO_ERR_ENO_OUTPUT_NOT_ALLOWED";
        public const string ErrorSliceAccessNotAllowed = "S7FCO_ERR_SLICEACCESS_NOT_ALLOWED";
        public const string ErrorInvalidFGlobDBAccess = "S7FCO_ERR_INVALID_FGLOBDB_ACCESS";
        public const string ErrorNoDirectPeripherieAllowed = "S7FCO_ERR_NO_DIRECT_PERIPHERIE_ACCESS_ALLOWED";
        public const string ErrorReadWriteParamCommandNotAllowedParamUsed = "S7FCO_ERR_READWRITE_PARAM_CMD_NOT_ALLOWED_PARAM_USED";
        /// <summary>
        /// The same operand check exists as an error and as a warning. The two values differ only
        /// in the ERR or WARN segment, so the severity is chosen by picking the constant.
        /// </summary>
        public const string ErrorInvalidOperandInOut = "S7FCO_ERR_INVALID_OPERAND_INOUT";
        public const string WarningInvalidOperandInOut = "S7FCO_WARN_INVALID_OPERAND_INOUT";
        public const string ErrorFcParamTeilQualifiziertNotAllowed = "S7FCO_ERR_FC_PARAM_TEILQUAL_NOT_ALLOWED";
        public const string ErrorFAckOpParamConnectionNotAllowed = "S7FCO_ERR_FACKOP_PARAM_CONNECTION_NOT_ALLOWED";
        /// <summary>
        /// The Pbk DB keys, here and the two bool-count keys below, are all separate from the
        /// general invalid DB access key further down.
        /// </summary>
        public const string ErrorOnlyGlobalDbAllowedAsPbkComDb = "S7FCO_ERR_ONLY_GLOBAL_DB_ALLOWED_AS_PBK_COM_DB";
        public const string ErrorPbkDbNotAllowedDataType = "S7FCO_ERR_PBK_DB_NOT_ALLOWED_DATATYPE";
        public const string ErrorPbkDbWrongDeclarationOrder = "S7FCO_ERR_PBK_DB_WRONG_DECLARATION_ORDER";
        public const string ErrorReadNotAllowedMarkerAlsoUsedWrite = "S7FCO_ERR_READ_NOT_ALLOWED_MARKER_ALSO_USED_WRITE";
        public const string ErrorNoStaticIdbParamAllowed = "S7FCO_ERR_NO_STATIC_IDB_PARAM_ACCESS_ALLOWED";
        /// <summary>
        /// The limit case and the multiple-of-word case are distinct keys, so the two bool
        /// declaration checks report separately.
        /// </summary>
        public const string ErrorPbkDbBoolCountLimitExceeded = "S7FCO_ERR_PBK_DB_BOOL_COUNT_LIMIT_EXCEEDED";
        public const string ErrorPbkDbBoolDeclarationCountNoMultipleOfWord = "S7FCO_ERR_PBK_DB_BOOL_DECLARATION_COUNT_NO_MULTIPLE_OF_WORD";
        public const string ErrorInvalidDbAccess = "S7FCO_ERR_INVALID_DB_ACCESS";
        public const string ErrorInvalidSRCoilOperandAccess = "S7FCO_ERR_INVALID_SRCOIL_OPERAND_ACCESS";
        public const string WiringToWrongDataType = "SFCO_ERR_WIRING_TO_WRONG_DATATYPE";
        public const string ErrWiringWordInt = "S7FCO_ERR_WIRING_WORD_INT";
        public const string ErrNoncodedParamAccessNotAllowed = "S7FCO_ERR_NON_CODED_PARAM_ACCESS_NOT_ALLOWED";
        /// <summary>
        /// Several DpDpId keys follow: input access here, and further down the zero value and two
        /// connection rules. One connection rule allows failsafe or constant; the other requires
        /// failsafe when the F-communication is variable.
        /// </summary>
        public const string ErrDpDpIdInputAccessNotAllowed = "S7FCO_ERR_DPDPID_INPUT_ACCESS_NOT_ALLOWED";
        public const string ErrorCallsOfFSystemBlocksNotAllowed = "S7FCO_ERR_INVALID_CALL_OF_SYSTEMBLOCK";
        public const string ErrorInvalidSafetyProgramDataType = "S7FCO_NO_VALID_FPROG_DATA_TYPE";
        public const string ErrorNoReadAllowed = "S7FCO_ERR_NO_READ_ACCESS_ALLOWED";
        public const string ErrorDpDpIdZeroNotAllowed = "S7FCO_ERR_DPDPID_ZERO_NOT_ALLOWED";
        public const string ErrorDpDpIdConnectionOnlyAllowedWithFailsafeOrConstant = "S7FCO_ERR_DPDPID_CONNECTION_ONLY_ALLOWED_WITH_FAILSAFE_OR_CONSTANT";
        public const string ErrorDpDpIdConnectionOnlyAllowedWithFailsafeIfVariableFCommunication = "S7FCO_ERR_DPDPID_CONNECTION_ONLY_ALLOWED_WITH_FAILSAFE_IF_VARIABLE_FCOMMUNICATION";
        /// <summary>
        /// The constant-only connection key is distinct from the DpDpId connection keys above, so
        /// the two kinds of connection rule never share a message.
        /// </summary>
        public const string ErrorOnlyConstantConnectionAllowed = "S7FCO_ERR_ONLY_CONSTANT_CONNECTION_ALLOWED";
        /// <summary>
        /// Standard-to-F wiring has its own key, separate from the wrong-data-type and WORD/INT
        /// wiring keys above.
        /// </summary>
        public const string ErrorWiringStandardToF = "S7FCO_ERR_WIRING_STANDARD_TO_F";
    }
}
