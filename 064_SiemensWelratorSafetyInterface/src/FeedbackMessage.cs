/*
 * Names feedback messages as members of one int-backed enum. All but one member is tagged through
 * FeedbackMessageMetaAttribute with a message key string and a group string. The group strings are
 * FeedbackFCompiler, FeedbackSafetyTia, FeedbackBlocklogic, FeedbackResource, OpcFeedback,
 * FeedbackFLoadService and AcfFailsafe-Feedback. The type holds no logic: a member brings only its
 * name, its integer value and its attribute arguments. The first 543 members take implicit values
 * 0 to 542 from their position, and the remaining 266 state values 543 to 808, so the 809 values
 * form one gapless range. Up to ErrBaseIdAttributeAlreadySet, a member's place in the list is part
 * of its value.
 */
namespace Siemens.Welrator.Safety.Interface
{
	/// <summary>
	/// With no base type clause the enum is backed by int, and default(FeedbackMessage) is 0. That
	/// value is ErrNoValidBlockCall, so a field that is never assigned reads as that message, not
	/// as an empty one. Any int can be cast to this type, but only 0 through 808 match a member.
	/// Enum.IsDefined is true for exactly that range, and a cast of 809 prints as "809" through
	/// ToString. Each key is a string literal in the attribute, so it does not follow a rename of
	/// the member, and a new key leaves the member and its value alone.
	/// </summary>
	public enum FeedbackMessage
	{
		/// <summary>
		/// ErrNoValidBlockCall has value 0 because it is first and has no initializer. Each member
		/// below it adds one: WarnNoValidBlockCall is 1, ErrBuildtree 2, and so on down to
		/// ErrBaseIdAttributeAlreadySet at 542. Inserting a member anywhere in that run moves every
		/// later implicit member up by one, and deleting one moves them down by one. Any value kept
		/// or compared as a plain integer would then name a different message, while the explicit
		/// block from 543 keeps its numbers.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_VALID_BLOCK_CALL", "FeedbackFCompiler")]
		ErrNoValidBlockCall,
		/// <summary>
		/// WarnNoValidBlockCall is 1, next to ErrNoValidBlockCall at 0. Their keys share the tail
		/// NO_VALID_BLOCK_CALL and differ in the ERR or WARN segment and in the S7FCO_ prefix, yet
		/// they remain two members with two keys. The same shape recurs further down, for example
		/// ErrParamValueNotUnique at 186 and WarnParamValueNotUnique at 361. Matching on a key tail
		/// alone therefore cannot tell such pairs apart; the full key, prefix and segment included,
		/// has to be compared.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_WARN_NO_VALID_BLOCK_CALL", "FeedbackFCompiler")]
		WarnNoValidBlockCall,
		/// <summary>
		/// ErrBuildtree, value 2, has a key starting S7F_ rather than S7FCO_, yet it sits in
		/// FeedbackFCompiler like its neighbours. The key prefix does not decide the group:
		/// S7F_ERR_OPENNESS_PLC_IS_NOT_OFFLINE, much further down, belongs to FeedbackSafetyTia. A
		/// group can only be read from the second attribute argument, never inferred from the
		/// first.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7F_ERR_BUILDTREE", "FeedbackFCompiler")]
		ErrBuildtree,
		[FeedbackMessageMetaAttribute("S7F_ERR_CANNOT_CKECK_TESTMODE", "FeedbackFCompiler")]
		ErrCannotCkeckTestmode,
		[FeedbackMessageMetaAttribute("S7F_ERR_CCPU_V52_INCOMPATIBLE", "FeedbackFCompiler")]
		ErrCcpuV52Incompatible,
		[FeedbackMessageMetaAttribute("S7F_ERR_DB_TEILQUAL_DTYP", "FeedbackFCompiler")]
		ErrDbTeilqualDtyp,
		[FeedbackMessageMetaAttribute("S7F_ERR_FCOMP_CMP_MMC", "FeedbackFCompiler")]
		ErrFcompCmpMmc,
		/// <summary>
		/// UdUpdateLibblk, value 7, shows that member prefixes copy the key's own segments rather
		/// than follow a fixed scheme. Besides Err and Warn, names begin with Ud, Hint, Info, Ok, Q
		/// or with no such word. The other Ud members, UdDriverSelectionOldConfig through
		/// UdRewireKeepBlksymbolsByRenamingAktion and UdVerschangeSigchange, sit together at 280 to
		/// 285, far from this one at 7.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7F_UD_UPDATE_LIBBLK", "FeedbackFCompiler")]
		UdUpdateLibblk,
		[FeedbackMessageMetaAttribute("S7F_WARN_ACTION_STOPPED_FACCESS", "FeedbackFCompiler")]
		WarnActionStoppedFaccess,
		[FeedbackMessageMetaAttribute("S7F_WARN_ACTION_STOPPED_FACCESS_CONTINUE", "FeedbackFCompiler")]
		WarnActionStoppedFaccessContinue,
		[FeedbackMessageMetaAttribute("S7F_WARN_DB_TEILQUAL", "FeedbackFCompiler")]
		WarnDbTeilqual,
		[FeedbackMessageMetaAttribute("S7F_WARN_FMAKE", "FeedbackFCompiler")]
		WarnFmake,
		[FeedbackMessageMetaAttribute("S7F_WARN_LOCDATAINALGDB", "FeedbackFCompiler")]
		WarnLocdatainalgdb,
		[FeedbackMessageMetaAttribute("S7F_WARN_OBJECT_LOCKED", "FeedbackFCompiler")]
		WarnObjectLocked,
		/// <summary>
		/// BlkDoesntExistInLib, value 14, opens a stretch of keys with no ERR or WARN segment:
		/// ChangeCpuModeToStart (15), CreateIdb (16) and DuDelblocksOnDwnld (17). Each name keeps
		/// the words that follow S7FCO_ in its key, so the absence of an Err or Warn prefix only
		/// mirrors the key text and adds no meaning of its own.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_BLK_DOESNT_EXIST_IN_LIB", "FeedbackFCompiler")]
		BlkDoesntExistInLib,
		[FeedbackMessageMetaAttribute("S7FCO_CHANGE_CPU_MODE_TO_START", "FeedbackFCompiler")]
		ChangeCpuModeToStart,
		[FeedbackMessageMetaAttribute("S7FCO_CREATE_IDB", "FeedbackFCompiler")]
		CreateIdb,
		[FeedbackMessageMetaAttribute("S7FCO_DU_DELBLOCKS_ON_DWNLD", "FeedbackFCompiler")]
		DuDelblocksOnDwnld,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ACCESS_BLK", "FeedbackFCompiler")]
		ErrAccessBlk,
		/// <summary>
		/// ErrAccessFdbFromStandard is 19. The same key tail, ACCESS_FDB_FROM_STANDARD, appears
		/// with INFO in InfoAccessFdbFromStandard (258) and with OK in OkAccessFdbFromStandard
		/// (271). So three members far apart in value share one wording and differ only in the
		/// segment after S7FCO_. The neighbours ErrAccessFfbFromStandard (20) and
		/// ErrAccessFoutFromStandard (21) have no INFO or OK counterpart.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ACCESS_FDB_FROM_STANDARD", "FeedbackFCompiler")]
		ErrAccessFdbFromStandard,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ACCESS_FFB_FROM_STANDARD", "FeedbackFCompiler")]
		ErrAccessFfbFromStandard,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ACCESS_FOUT_FROM_STANDARD", "FeedbackFCompiler")]
		ErrAccessFoutFromStandard,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ACCESS_NO_RIGHTS_NOT_FUSER", "FeedbackFCompiler")]
		ErrAccessNoRightsNotFuser,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ALG_ERRORONREADBACK", "FeedbackFCompiler")]
		ErrAlgErroronreadback,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_BLK_HAS_RESERVED_ATTRIBUTENAME", "FeedbackFCompiler")]
		ErrBlkHasReservedAttributename,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_BLOCK_MISSING", "FeedbackFCompiler")]
		ErrBlockMissing,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_BOUNDSCHECK_READHWCONFIGVALUES_FAILED", "FeedbackFCompiler")]
		ErrBoundscheckReadhwconfigvaluesFailed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CANNOT_ACTIVATE_TESTMODE", "FeedbackFCompiler")]
		ErrCannotActivateTestmode,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CBC_CODOOBGENWARNING", "FeedbackFCompiler")]
		ErrCbcCodoobgenwarning,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CO_BLK_BUILDFAILED", "FeedbackFCompiler")]
		ErrCoBlkBuildfailed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CO_BLK_NOT_FOUND", "FeedbackFCompiler")]
		ErrCoBlkNotFound,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CO_MOVE_DTYP_DIFF", "FeedbackFCompiler")]
		ErrCoMoveDtypDiff,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CO_NO_COMPLIST", "FeedbackFCompiler")]
		ErrCoNoComplist,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CO_NO_COMPPAR", "FeedbackFCompiler")]
		ErrCoNoComppar,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CO_NO_FLIB", "FeedbackFCompiler")]
		ErrCoNoFlib,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CO_OPEN_PARSFILE", "FeedbackFCompiler")]
		ErrCoOpenParsfile,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CO_RESERVED_BLK", "FeedbackFCompiler")]
		ErrCoReservedBlk,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CODED_64K", "FeedbackFCompiler")]
		ErrCoded64k,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COM_DB_USED_IN_MULTIPLE_FALGS", "FeedbackFCompiler")]
		ErrComDbUsedInMultipleFalgs,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COMMUNICATION_DB_NO_READ", "FeedbackFCompiler")]
		ErrCommunicationDbNoRead,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COMMUNICATION_DB_NO_WRITE", "FeedbackFCompiler")]
		ErrCommunicationDbNoWrite,
		/// <summary>
		/// ErrCompile (41), ErrCompileNotOk (42) and ErrCompileOk (43) all carry the Err prefix
		/// because each key holds the ERR segment, even the one ending in OK. A member's name alone
		/// does not say whether it reports a failure. The enum records nothing about severity
		/// beyond the text of the key.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COMPILE", "FeedbackFCompiler")]
		ErrCompile,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COMPILE_NOT_OK", "FeedbackFCompiler")]
		ErrCompileNotOk,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COMPILE_OK", "FeedbackFCompiler")]
		ErrCompileOk,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COPYBLKS_ADDRINT_IS_GREATER_THAN_ENDINT", "FeedbackFCompiler")]
		ErrCopyblksAddrintIsGreaterThanEndint,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COPYBLKS_DIFFERENT_DB_REFERENCED", "FeedbackFCompiler")]
		ErrCopyblksDifferentDbReferenced,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COPYBLKS_INVALID_OPERAND", "FeedbackFCompiler")]
		ErrCopyblksInvalidOperand,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COPYBLKS_NO_CONTINOUS_INT_RANGE_IN_DB", "FeedbackFCompiler")]
		ErrCopyblksNoContinousIntRangeInDb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COPYBLKS_NO_FDB_REFERENCED", "FeedbackFCompiler")]
		ErrCopyblksNoFdbReferenced,
		/// <summary>
		/// ErrCopyblksNoTeilqualAllowed, value 49, drops the ACCESS segment that its key
		/// S7FCO_ERR_COPYBLKS_NO_TEILQUAL_ACCESS_ALLOWED contains. ErrNoDirectPeripherieAllowed at
		/// 143 drops ACCESS in the same way. Names are not a mechanical conversion of keys, so a
		/// key must be taken from the attribute and cannot be rebuilt from the member name.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COPYBLKS_NO_TEILQUAL_ACCESS_ALLOWED", "FeedbackFCompiler")]
		ErrCopyblksNoTeilqualAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DB_64K", "FeedbackFCompiler")]
		ErrDb64k,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DB_RANGE_USED_IN_MULTIPLE_FALGS", "FeedbackFCompiler")]
		ErrDbRangeUsedInMultipleFalgs,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DB_TOO_BIG", "FeedbackFCompiler")]
		ErrDbTooBig,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DBOPN_NO_VALID_DB", "FeedbackFCompiler")]
		ErrDbopnNoValidDb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DIFFERENT_FLIB_VERSION", "FeedbackFCompiler")]
		ErrDifferentFlibVersion,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_CODOOBWARNING", "FeedbackFCompiler")]
		ErrDownloadCodoobwarning,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_CPU_NOT_IN_STOP", "FeedbackFCompiler")]
		ErrDownloadCpuNotInStop,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_DLG_NO_STOP_POSSIBLE", "FeedbackFCompiler")]
		ErrDownloadDlgNoStopPossible,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_DLG_WARN_MSG", "FeedbackFCompiler")]
		ErrDownloadDlgWarnMsg,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_GETCURRENT_CPUMODE_FAILED", "FeedbackFCompiler")]
		ErrDownloadGetcurrentCpumodeFailed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_NODLG_WARN_MSG", "FeedbackFCompiler")]
		ErrDownloadNodlgWarnMsg,
		/// <summary>
		/// ErrDownloadNotAllAlgsCalledNostd (61) and the download members after it, through
		/// ErrDownloadStep7TestmodeActiveNostd (70), end in NOSTD. ErrNoDownloadNotAllAlgsCalledStd
		/// at 149 ends in STD instead. They are distinct members with distinct keys, not aliases of
		/// one another.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_NOT_ALL_ALGS_CALLED_NOSTD", "FeedbackFCompiler")]
		ErrDownloadNotAllAlgsCalledNostd,
		/// <summary>
		/// ErrDownloadOk, value 62, sits among download members worded as failures rather than next
		/// to ErrCompileOk at 43. The implicit run follows no sort order, so neighbouring members
		/// need not be related. Their closeness in value says nothing about what their keys mean.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_OK", "FeedbackFCompiler")]
		ErrDownloadOk,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_STEP7_NO_OFFL_BLOCK_NOSTD", "FeedbackFCompiler")]
		ErrDownloadStep7NoOfflBlockNostd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_STEP7_NO_OFFL_GLOBDB_NOSTD", "FeedbackFCompiler")]
		ErrDownloadStep7NoOfflGlobdbNostd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_STEP7_NO_ONL_GLOBDB_NOSTD", "FeedbackFCompiler")]
		ErrDownloadStep7NoOnlGlobdbNostd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_STEP7_NO_PWD_NOSTD", "FeedbackFCompiler")]
		ErrDownloadStep7NoPwdNostd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_STEP7_NO_TESTMODE_NOSTD", "FeedbackFCompiler")]
		ErrDownloadStep7NoTestmodeNostd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_STEP7_NOT_DEACTIVATE_TESTMODE_NOSTD", "FeedbackFCompiler")]
		ErrDownloadStep7NotDeactivateTestmodeNostd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_STEP7_PWD_NOT_EQUAL_NOSTD", "FeedbackFCompiler")]
		ErrDownloadStep7PwdNotEqualNostd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DOWNLOAD_STEP7_TESTMODE_ACTIVE_NOSTD", "FeedbackFCompiler")]
		ErrDownloadStep7TestmodeActiveNostd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_EN_INPUT_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrEnInputNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ENO_OUTPUT_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrEnoOutputNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CONVERTER_ONLY_ALLOWED_WITH_ENO", "FeedbackFCompiler")]
		ErrConverterOnlyAllowedWithEno,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_F_COMMUNICATION_BLK_CALL_ONLY_IN_UPPER_PROXY_ALLOWED", "FeedbackFCompiler")]
		ErrFCommunicationBlkCallOnlyInUpperProxyAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FACKOP_PARAM_CONNECTION_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrFackopParamConnectionNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FALGDLG_NO_FCALL_FOUND", "FeedbackFCompiler")]
		ErrFalgdlgNoFcallFound,
		/// <summary>
		/// ErrFalseOldPwd (77), ErrFalsePwd (78), ErrFalsePwdInput (79) and ErrFalseRetypePwd (80)
		/// each have a key of their own. They are separate from ErrNoNewPwd (168) and
		/// ErrOpenblkNoValidPwd (183). They are also separate from the explicit password members
		/// AnOfflineProgramPwdIsAlreadySet (547), NoOfflineProgramPwdIsSet (743) and
		/// WrongOfflineProgramPwd (805), so similar wording never means a shared value.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FALSE_OLD_PWD", "FeedbackFCompiler")]
		ErrFalseOldPwd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FALSE_PWD", "FeedbackFCompiler")]
		ErrFalsePwd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FALSE_PWD_INPUT", "FeedbackFCompiler")]
		ErrFalsePwdInput,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FALSE_RETYPE_PWD", "FeedbackFCompiler")]
		ErrFalseRetypePwd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FBFC_TOO_BIG", "FeedbackFCompiler")]
		ErrFbfcTooBig,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FBG_ACCESSED_IN_MULTIPLE_FALGS", "FeedbackFCompiler")]
		ErrFbgAccessedInMultipleFalgs,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FBLK_READS_TAKTMERKER", "FeedbackFCompiler")]
		ErrFblkReadsTaktmerker,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FBLK_READS_CLOCKMARKER_IN_BLOCK", "FeedbackFCompiler")]
		ErrFblkReadsClockMarkerInBlock,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FC_INPARAM_WRITEACCESS_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrFcInparamWriteaccessNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FC_IS_NO_F_CALL", "FeedbackFCompiler")]
		ErrFcIsNoFCall,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FC_OUTPARAM_NOT_INITIALISED", "FeedbackFCompiler")]
		ErrFcOutparamNotInitialised,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FC_OUTPARAM_READACCESS_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrFcOutparamReadaccessNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FC_PARAM_TEILQUAL_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrFcParamTeilqualNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FCOM_BLK_INCOMAPTIBLE_WITH_CPU", "FeedbackFCompiler")]
		ErrFcomBlkIncomaptibleWithCpu,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FCOM_BLKS_MUSTNT_BE_DECLARED_MULTIINST", "FeedbackFCompiler")]
		ErrFcomBlksMustntBeDeclaredMultiinst,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FCOMMUNICATION_IDB_MULTIPLE_USED", "FeedbackFCompiler")]
		ErrFcommunicationIdbMultipleUsed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FCPUCOMMUNICATION_INAPPROPRIATE_DATA_TYPE_ASSIGNMENT", "FeedbackFCompiler")]
		ErrFcpucommunicationInappropriateDataTypeAssignment,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FLIB_BLK_FORMALPARAM_MUST_BE_CONNECTED", "FeedbackFCompiler")]
		ErrFlibBlkFormalparamMustBeConnected,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FLIB_BLK_SYMBOLIC_NAME_CHANGED", "FeedbackFCompiler")]
		ErrFlibBlkSymbolicNameChanged,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FLIBBLK_NOT_COMAPTIBLE_WITH_FCTRL2", "FeedbackFCompiler")]
		ErrFlibblkNotComaptibleWithFctrl2,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FLIBPROXY_PROGRAMMING_ERROR", "FeedbackFCompiler")]
		ErrFlibproxyProgrammingError,
		/// <summary>
		/// ErrFmake, value 98, has the key S7FCO_ERR_FMAKE. WarnFmake (11) uses S7F_WARN_FMAKE and
		/// HintFmake (251) uses S7FCO_HINT_FMAKE. The three share the FMAKE tail but not one
		/// prefix, so any lookup that built keys from a single fixed prefix would miss WarnFmake.
		/// ErrFmakeFromFile (99) and ErrFromMake (109) are separate members again.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FMAKE", "FeedbackFCompiler")]
		ErrFmake,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FMAKE_FROM_FILE", "FeedbackFCompiler")]
		ErrFmakeFromFile,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FPROG_COMPILE_IS_CONSISTENT", "FeedbackFCompiler")]
		ErrFprogCompileIsConsistent,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FPROG_DOWNLOAD_400_LOAD_SDBS", "FeedbackFCompiler")]
		ErrFprogDownload400LoadSdbs,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FPROG_DOWNLOAD_400_LOAD_STANDARD_BLKS", "FeedbackFCompiler")]
		ErrFprogDownload400LoadStandardBlks,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FPROG_DOWNLOAD_FPROG_CHANGED", "FeedbackFCompiler")]
		ErrFprogDownloadFprogChanged,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FPROG_DOWNLOAD_LOAD_STANDARD_BLKS", "FeedbackFCompiler")]
		ErrFprogDownloadLoadStandardBlks,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FPROG_DOWNLOAD_NO_CPU", "FeedbackFCompiler")]
		ErrFprogDownloadNoCpu,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FPROG_DOWNLOAD_NOT_CONSISTENT", "FeedbackFCompiler")]
		ErrFprogDownloadNotConsistent,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FPROG_SHOULD_DOWNLOAD", "FeedbackFCompiler")]
		ErrFprogShouldDownload,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FRECEIVE_OUTPARAM_MUST_NOT_BE_CONNECTED_TO_FRECEIVE_IN", "FeedbackFCompiler")]
		ErrFreceiveOutparamMustNotBeConnectedToFreceiveIn,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FROM_MAKE", "FeedbackFCompiler")]
		ErrFromMake,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_GLOB_DB_INCONSISTENT", "FeedbackFCompiler")]
		ErrGlobDbInconsistent,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_GLOBDB_SMBOLIKNAME_CHANGED", "FeedbackFCompiler")]
		ErrGlobdbSmboliknameChanged,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_HWC_NEC_BG_ATTR_NOT_VALID", "FeedbackFCompiler")]
		ErrHwcNecBgAttrNotValid,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_HWCONFIG_NECESSARY_ATTRIBUTE_NOT_AVAILABLE", "FeedbackFCompiler")]
		ErrHwconfigNecessaryAttributeNotAvailable,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_IDB_MULTIINST_PARAMS_ACCESS_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrIdbMultiinstParamsAccessNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_IDB_OF_UNCALLED_FB_ACCESSED", "FeedbackFCompiler")]
		ErrIdbOfUncalledFbAccessed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_IDB_USED_IN_MULTIPLE_FALGS", "FeedbackFCompiler")]
		ErrIdbUsedInMultipleFalgs,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INCONSISTENCIES_BETWEEN_FGLOBDB_AND_HWCONFIG", "FeedbackFCompiler")]
		ErrInconsistenciesBetweenFglobdbAndHwconfig,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INFODLG_NO_OFFLINE_PROG", "FeedbackFCompiler")]
		ErrInfodlgNoOfflineProg,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INFODLG_NO_ONLINE_PROG", "FeedbackFCompiler")]
		ErrInfodlgNoOnlineProg,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INOUT_PARAM_CONNECTED_WITH_IN_OR_OUT_PARAM", "FeedbackFCompiler")]
		ErrInoutParamConnectedWithInOrOutParam,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INTERFACE_VARIABLE_NAME_TOO_LONG", "FeedbackFCompiler")]
		ErrInterfaceVariableNameTooLong,
		/// <summary>
		/// ErrInternalDataError (122), ErrInternalDataErrorRecompile (123), ErrInternalStructSize
		/// (124) and ErrInternalFcompiler (125) use FeedbackFCompiler keys. ErrInternalError at 398
		/// uses the bare key InternalError under FeedbackSafetyTia. The members share the word
		/// Internal but nothing else: keys, groups and values are all different.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INTERNAL_DATA_ERROR", "FeedbackFCompiler")]
		ErrInternalDataError,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INTERNAL_DATA_ERROR_RECOMPILE", "FeedbackFCompiler")]
		ErrInternalDataErrorRecompile,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INTERNAL_STRUCT_SIZE", "FeedbackFCompiler")]
		ErrInternalStructSize,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INTERNAL_FCOMPILER", "FeedbackFCompiler")]
		ErrInternalFcompiler,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INVALID_DATATYPE_IN_BLK_INTERFACE", "FeedbackFCompiler")]
		ErrInvalidDatatypeInBlkInterface,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INVALID_DB_ACCESS", "FeedbackFCompiler")]
		ErrInvalidDbAccess,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_IMPOSSIBLE_DB_ACCESS", "FeedbackFCompiler")]
		ErrImpossibleDbAccess,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INVALID_INTERFACE_VARIABLE_NAME", "FeedbackFCompiler")]
		ErrInvalidInterfaceVariableName,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INVALID_FGLOBDB_ACCESS", "FeedbackFCompiler")]
		ErrInvalidFglobdbAccess,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INVALID_PARAM_ADDRESSING", "FeedbackFCompiler")]
		ErrInvalidParamAddressing,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_LIB_BLOCK_OPEN_READONLY", "FeedbackFCompiler")]
		ErrLibBlockOpenReadonly,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_LOCAL_PARAM_NOT_INITIALISED", "FeedbackFCompiler")]
		ErrLocalParamNotInitialised,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_LOCALSIZE", "FeedbackFCompiler")]
		ErrLocalsize,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_LOCALSIZE_BLK", "FeedbackFCompiler")]
		ErrLocalsizeBlk,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MAX_COUNT_ALG_EXCEEDED", "FeedbackFCompiler")]
		ErrMaxCountAlgExceeded,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MEMORY_DATATYPE_OVERLAPPING", "FeedbackFCompiler")]
		ErrMemoryDatatypeOverlapping,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MULTIPLE_FLIBS", "FeedbackFCompiler")]
		ErrMultipleFlibs,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MULTIPLE_FOREIGN_FLIBS", "FeedbackFCompiler")]
		ErrMultipleForeignFlibs,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MULTIPLE_GLOB_DB", "FeedbackFCompiler")]
		ErrMultipleGlobDb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NEWALG_NOPOSSIBLEFPB", "FeedbackFCompiler")]
		ErrNewalgNopossiblefpb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_ALG", "FeedbackFCompiler")]
		ErrNoAlg,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DIRECT_PERIPHERIE_ACCESS_ALLOWED", "FeedbackFCompiler")]
		ErrNoDirectPeripherieAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_FBLK_GENERAL", "FeedbackFCompiler")]
		ErrNoDownloadFblkGeneral,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_NO_OFFL_BLOCK", "FeedbackFCompiler")]
		ErrNoDownloadNoOfflBlock,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_NO_ONL_GLOBDB", "FeedbackFCompiler")]
		ErrNoDownloadNoOnlGlobdb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_NO_PWD", "FeedbackFCompiler")]
		ErrNoDownloadNoPwd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_NO_TESTMODE", "FeedbackFCompiler")]
		ErrNoDownloadNoTestmode,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_NOT_ALL_ALGS_CALLED_STD", "FeedbackFCompiler")]
		ErrNoDownloadNotAllAlgsCalledStd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_PERM_SAFETY", "FeedbackFCompiler")]
		ErrNoDownloadPermSafety,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_PWD_NOT_EQUAL", "FeedbackFCompiler")]
		ErrNoDownloadPwdNotEqual,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_TESTMODE_ACTIVE", "FeedbackFCompiler")]
		ErrNoDownloadTestmodeActive,
		/// <summary>
		/// ErrNoDownloadTestmodeActiveQuestion (153) follows ErrNoDownloadTestmodeActive (152). Two
		/// lines below, ErrNoDownloadTestmodeNotToDeactivate2 (155) follows the same name without
		/// the trailing 2 (154). That 2 is part of both the name and the key, so it is text, not an
		/// index or a value, and the two members stay independent.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_TESTMODE_ACTIVE_QUESTION", "FeedbackFCompiler")]
		ErrNoDownloadTestmodeActiveQuestion,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_TESTMODE_NOT_TO_DEACTIVATE", "FeedbackFCompiler")]
		ErrNoDownloadTestmodeNotToDeactivate,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DOWNLOAD_TESTMODE_NOT_TO_DEACTIVATE_2", "FeedbackFCompiler")]
		ErrNoDownloadTestmodeNotToDeactivate2,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_F_PERIPHERIE_BG_IDB", "FeedbackFCompiler")]
		ErrNoFPeripherieBgIdb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_FORCE", "FeedbackFCompiler")]
		ErrNoForce,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_FREE_BLK_NO", "FeedbackFCompiler")]
		ErrNoFreeBlkNo,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_GLOB_DB", "FeedbackFCompiler")]
		ErrNoGlobDb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_INTERFACE_FOR_UPPER_FPROXY_ALLOWED", "FeedbackFCompiler")]
		ErrNoInterfaceForUpperFproxyAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_INTERFACE_FOR_UPPER_FPROXY_ALLOWED_WARNING", "FeedbackFCompiler")]
		ErrNoInterfaceForUpperFproxyAllowedWarning,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_MAX_CYCLETIME", "FeedbackFCompiler")]
		ErrNoMaxCycletime,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_MULTIINST_BLK_STATIC_DATA_ACCESS_ALLOWED", "FeedbackFCompiler")]
		ErrNoMultiinstBlkStaticDataAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_NESTED_MULTIINST_BLK_ACCESS_ALLOWED", "FeedbackFCompiler")]
		ErrNoNestedMultiinstBlkAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_NEW_PWD", "FeedbackFCompiler")]
		ErrNoNewPwd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_ONL_GLOB_DB", "FeedbackFCompiler")]
		ErrNoOnlGlobDb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_PERIPHERIE_CHANNEL_COMPLIANCE", "FeedbackFCompiler")]
		ErrNoPeripherieChannelCompliance,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MIXED_UDT_ACCESS", "FeedbackFCompiler")]
		ErrMixedUdtAccess,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_READ_ON_PERIPHERIEOUTPUT_ALLOWED", "FeedbackFCompiler")]
		ErrNoReadOnPeripherieoutputAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_STATIC_IDB_PARAM_ACCESS_ALLOWED", "FeedbackFCompiler")]
		ErrNoStaticIdbParamAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_VALID_F_OPERATION", "FeedbackFCompiler")]
		ErrNoValidFOperation,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_VALID_FDB_PARAM", "FeedbackFCompiler")]
		ErrNoValidFdbParam,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_VALID_FGLOBDB", "FeedbackFCompiler")]
		ErrNoValidFglobdb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_VALID_OPERAND", "FeedbackFCompiler")]
		ErrNoValidOperand,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_WRITE_ON_PERIPHERIEINPUT_ALLOWED", "FeedbackFCompiler")]
		ErrNoWriteOnPeripherieinputAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NOACTION_WITHSAFEMODE", "FeedbackFCompiler")]
		ErrNoactionWithsafemode,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NON_CODED_OUTPARAM_NO_FOPERANDS_ALLOWED", "FeedbackFCompiler")]
		ErrNonCodedOutparamNoFoperandsAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NON_CODED_PARAM_ACCESS_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrNonCodedParamAccessNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_OFFLINE_PROG_NOT_AVAILABLE", "FeedbackFCompiler")]
		ErrOfflineProgNotAvailable,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ONLINE_BLOCK_OPEN_READONLY", "FeedbackFCompiler")]
		ErrOnlineBlockOpenReadonly,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ONLY_CONSTANT_CONNECTION_ALLOWED", "FeedbackFCompiler")]
		ErrOnlyConstantConnectionAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ONLY_GLOBAL_DB_ALLOWED_AS_PBK_COM_DB", "FeedbackFCompiler")]
		ErrOnlyGlobalDbAllowedAsPbkComDb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_OPENBLK_NO_VALID_PWD", "FeedbackFCompiler")]
		ErrOpenblkNoValidPwd,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_OTHER_ACTION_IN_PROGRESS", "FeedbackFCompiler")]
		ErrOtherActionInProgress,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PARAM_CONNECTED_TO_RCV_BLK_IN_AND_OUT", "FeedbackFCompiler")]
		ErrParamConnectedToRcvBlkInAndOut,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PARAM_VALUE_NOT_UNIQUE", "FeedbackFCompiler")]
		ErrParamValueNotUnique,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PBK_DB_100_BYTE_DECLARATION_LIMIT_EXCEEDED", "FeedbackFCompiler")]
		ErrPbkDb100ByteDeclarationLimitExceeded,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PBK_DB_BOOL_COUNT_LIMIT_EXCEEDED", "FeedbackFCompiler")]
		ErrPbkDbBoolCountLimitExceeded,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PBK_DB_BOOL_DECLARATION_COUNT_NO_MULTIPLE_OF_WORD", "FeedbackFCompiler")]
		ErrPbkDbBoolDeclarationCountNoMultipleOfWord,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PBK_DB_NOT_ALLOWED_DATATYPE", "FeedbackFCompiler")]
		ErrPbkDbNotAllowedDatatype,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PBK_DB_WRONG_DECLARATION_ORDER", "FeedbackFCompiler")]
		ErrPbkDbWrongDeclarationOrder,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PBK_DB_WRONG_FAMILY_ATTRIBUTE", "FeedbackFCompiler")]
		ErrPbkDbWrongFamilyAttribute,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PKB_VERB_NF", "FeedbackFCompiler")]
		ErrPkbVerbNf,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PRINTFPROG_FPROGINCONSISTENT", "FeedbackFCompiler")]
		ErrPrintfprogFproginconsistent,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PRINTFPROG_TOOMUCHFCALLS", "FeedbackFCompiler")]
		ErrPrintfprogToomuchfcalls,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PRINTFPROG_TOOMUCHVALIDFCALLS", "FeedbackFCompiler")]
		ErrPrintfprogToomuchvalidfcalls,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PROG_NO_F_BLOCKS", "FeedbackFCompiler")]
		ErrProgNoFBlocks,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PROG_NOT_UNDER_CPU", "FeedbackFCompiler")]
		ErrProgNotUnderCpu,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PROVIDE_PARAM_BG", "FeedbackFCompiler")]
		ErrProvideParamBg,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_QBAD_ADDR_FOR_NONEXISTING_CHANNEL", "FeedbackFCompiler")]
		ErrQbadAddrForNonexistingChannel,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_READ_NOT_ALLOWED_MARKER_ALSO_USED_WRITE", "FeedbackFCompiler")]
		ErrReadNotAllowedMarkerAlsoUsedWrite,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_READ_NOT_ALLOWED_STANDARDPARAM_IS_ALSO_WRITTEN", "FeedbackFCompiler")]
		ErrReadNotAllowedStandardparamIsAlsoWritten,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_READWRITE_INHERITED_DB_PARAM_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrReadwriteInheritedDbParamNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_READWRITE_PARAM_CMD_NOT_ALLOWED_PARAM_USED", "FeedbackFCompiler")]
		ErrReadwriteParamCmdNotAllowedParamUsed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_RECURSION_CALL", "FeedbackFCompiler")]
		ErrRecursionCall,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_REGFILE", "FeedbackFCompiler")]
		ErrRegfile,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_SAVE_HWCONFIG", "FeedbackFCompiler")]
		ErrSaveHwconfig,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_SELECT_FAILSAFE_CPU", "FeedbackFCompiler")]
		ErrSelectFailsafeCpu,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_START_PRINT_JOB", "FeedbackFCompiler")]
		ErrStartPrintJob,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_STARTUP_FAILED", "FeedbackFCompiler")]
		ErrStartupFailed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TESTMODE_ACTIVATED", "FeedbackFCompiler")]
		ErrTestmodeActivated,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TESTMODE_ALREADY_ACTIVE", "FeedbackFCompiler")]
		ErrTestmodeAlreadyActive,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TESTMODE_FALSE_CPU_MODE", "FeedbackFCompiler")]
		ErrTestmodeFalseCpuMode,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TESTMODE_MUST_BE_ACTIVATED", "FeedbackFCompiler")]
		ErrTestmodeMustBeActivated,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TESTMODE_NO_ONLINE_RESOURCE", "FeedbackFCompiler")]
		ErrTestmodeNoOnlineResource,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_BREAK_WARNING", "FeedbackFCompiler")]
		ErrTisBreakWarning,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_F_PERIPHERIE_BG_IDB_NO_F", "FeedbackFCompiler")]
		ErrTisFPeripherieBgIdbNoF,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_FALSE_CHANNEL_STRUC", "FeedbackFCompiler")]
		ErrTisFalseChannelStruc,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_MODE_STOP", "FeedbackFCompiler")]
		ErrTisModeStop,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_MODIFY_PERM_FLAG", "FeedbackFCompiler")]
		ErrTisModifyPermFlag,
		/// <summary>
		/// ErrTisNoFPeripherieBgIdb (221) and ErrTisNoForce (222) repeat the wording of
		/// ErrNoFPeripherieBgIdb (156) and ErrNoForce (157), with a TIS segment added to the key.
		/// Every key differs, so the two sets never stand for each other. The ErrTis members run as
		/// one block from ErrTisBreakWarning at 218 to ErrTisSafemodeBreakpoint at 227.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_NO_F_PERIPHERIE_BG_IDB", "FeedbackFCompiler")]
		ErrTisNoFPeripherieBgIdb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_NO_FORCE", "FeedbackFCompiler")]
		ErrTisNoForce,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_NO_MODIFY_PERM_SAFETY_ACTIVE", "FeedbackFCompiler")]
		ErrTisNoModifyPermSafetyActive,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_NO_OFFLPROG", "FeedbackFCompiler")]
		ErrTisNoOfflprog,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_ORDER_NOTVALID", "FeedbackFCompiler")]
		ErrTisOrderNotvalid,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_SAFEMODE_ACTIVE", "FeedbackFCompiler")]
		ErrTisSafemodeActive,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TIS_SAFEMODE_BREAKPOINT", "FeedbackFCompiler")]
		ErrTisSafemodeBreakpoint,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TOO_MUCH_NETWORK", "FeedbackFCompiler")]
		ErrTooMuchNetwork,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_USED_SPECIAL_LIB_NOT_COMPATIBLE_WITH_DASFETYLIB", "FeedbackFCompiler")]
		ErrUsedSpecialLibNotCompatibleWithDasfetylib,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_USEND_URCV_BLK_MISSING_IN_CONTAINER", "FeedbackFCompiler")]
		ErrUsendUrcvBlkMissingInContainer,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_USER_BREAK", "FeedbackFCompiler")]
		ErrUserBreak,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_USERFLIB_CONTAINS_INVALID_BLOCKS", "FeedbackFCompiler")]
		ErrUserflibContainsInvalidBlocks,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_WRITE_NOT_ALLOWED_MARKER_ALSO_USED_READ", "FeedbackFCompiler")]
		ErrWriteNotAllowedMarkerAlsoUsedRead,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_WRITE_NOT_ALLOWED_STANDARDPARAM_IS_ALSO_READ_IN_FPART", "FeedbackFCompiler")]
		ErrWriteNotAllowedStandardparamIsAlsoReadInFpart,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_WRONG_DRIVER_CHOSEN", "FeedbackFCompiler")]
		ErrWrongDriverChosen,
		[FeedbackMessageMetaAttribute("S7FCO_ERROR_PRINT_JOB_FAILED", "FeedbackFCompiler")]
		ErrorPrintJobFailed,
		[FeedbackMessageMetaAttribute("S7FCO_F_BLOCK_NOT_USED_IN_FPROGRAM", "FeedbackFCompiler")]
		FBlockNotUsedInFprogram,
		/// <summary>
		/// BlockWithHardwareSignatureGenerationRelelvanceDiffers, value 238, has the key
		/// S7FCO_WITH_HW_SIGNATURE_DIFFERS, which is shorter than the name and shares only some of
		/// its words. UsedIdbHasUnusedFb (239) below likewise carries a long key under a short
		/// name. Renaming either member leaves the key literal untouched, and editing the key
		/// leaves the member and its value untouched.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_WITH_HW_SIGNATURE_DIFFERS", "FeedbackFCompiler")]
		BlockWithHardwareSignatureGenerationRelelvanceDiffers,
		[FeedbackMessageMetaAttribute("S7FCO_IDB_ACCESSED_BUT_BELONGING_FB_NOT_USED_IN_F_PROGRAM", "FeedbackFCompiler")]
		UsedIdbHasUnusedFb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_F_UNLOCKED_BLOCK_NOT_USED_IN_FPROGRAM", "FeedbackFCompiler")]
		FUnlockedBlockNotCalledInFProgram,
		[FeedbackMessageMetaAttribute("S7FCO_FLIB_DONT_COMPLY_WITH_FCOMPILER_VERSION", "FeedbackFCompiler")]
		FlibDontComplyWithFcompilerVersion,
		[FeedbackMessageMetaAttribute("S7FCO_FLIBBLK_CALLED_BLK_DOESNT_EXIST", "FeedbackFCompiler")]
		FlibblkCalledBlkDoesntExist,
		[FeedbackMessageMetaAttribute("S7FCO_FORBIDDEN_DB_ACCESS_AFTER_JMPLABEL", "FeedbackFCompiler")]
		ForbiddenDbAfterJmplabel,
		/// <summary>
		/// HintAlgCheckParam opens a contiguous run of Hint members from 244 to
		/// HintPreCompileAddinCall at 257. Hint members also appear later: HintFailsafeProgram,
		/// HintFcompile and HintPostConsistencyCheck at 315 to 317, HintInternalMessage and
		/// HintEmptyMessage at 330 and 331, and HintIdbRecreated at 362. The Hint members therefore
		/// do not form one value range, and testing a value against 244 to 257 would not find them
		/// all.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_HINT_ALG_CHECK_PARAM", "FeedbackFCompiler")]
		HintAlgCheckParam,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_COMPILE", "FeedbackFCompiler")]
		HintCompile,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_COMPILE_ALG", "FeedbackFCompiler")]
		HintCompileAlg,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_CONSISTENCY_CHECK", "FeedbackFCompiler")]
		HintConsistencyCheck,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_CONSISTENCY_CHECK_ALG", "FeedbackFCompiler")]
		HintConsistencyCheckAlg,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_DOWNLOAD", "FeedbackFCompiler")]
		HintDownload,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_DOWNLOAD_ALG", "FeedbackFCompiler")]
		HintDownloadAlg,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_FMAKE", "FeedbackFCompiler")]
		HintFmake,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_FPROG_DOWNLOAD_SUCCESS", "FeedbackFCompiler")]
		HintFprogDownloadSuccess,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_PRE_COMPILE", "FeedbackFCompiler")]
		HintPreCompile,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_PRE_CONSISTENCY_CHECK", "FeedbackFCompiler")]
		HintPreConsistencyCheck,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_PRE_INIT_COMPILE", "FeedbackFCompiler")]
		HintPreInitCompile,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_PRE_SWEEP_BST_CONT", "FeedbackFCompiler")]
		HintPreSweepBstCont,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_PRE_COMPILE_ADDIN_CALL", "FeedbackFCompiler")]
		HintPreCompileAddinCall,
		[FeedbackMessageMetaAttribute("S7FCO_INFO_ACCESS_FDB_FROM_STANDARD", "FeedbackFCompiler")]
		InfoAccessFdbFromStandard,
		[FeedbackMessageMetaAttribute("S7FCO_INFO_BLOCK_WILL_BE_LOADED", "FeedbackFCompiler")]
		InfoBlockWillBeLoaded,
		[FeedbackMessageMetaAttribute("S7FCO_INFO_CREATEIDB_ACTVAL_CHANGED", "FeedbackFCompiler")]
		InfoCreateidbActvalChanged,
		[FeedbackMessageMetaAttribute("S7FCO_INFO_CREATEIDB_DRIVER", "FeedbackFCompiler")]
		InfoCreateidbDriver,
		[FeedbackMessageMetaAttribute("S7FCO_INFO_CREATEIDB_TIMESTAMP", "FeedbackFCompiler")]
		InfoCreateidbTimestamp,
		[FeedbackMessageMetaAttribute("S7FCO_INFO_CREATEIDB_UPLOAD", "FeedbackFCompiler")]
		InfoCreateidbUpload,
		[FeedbackMessageMetaAttribute("S7FCO_INFO_GEN_WITHOUT_XREF", "FeedbackFCompiler")]
		InfoGenWithoutXref,
		[FeedbackMessageMetaAttribute("S7FCO_LIBBLK_RENAMED", "FeedbackFCompiler")]
		LibblkRenamed,
		[FeedbackMessageMetaAttribute("S7FCO_MACRO_FILE_NOT_COMPATIBLE_WITH_FCOMP_VERSION", "FeedbackFCompiler")]
		MacroFileNotCompatibleWithFcompVersion,
		[FeedbackMessageMetaAttribute("S7FCO_NO_FCOMMUNICATION_BLK_IN_JUMPRANGE_ALLOWED", "FeedbackFCompiler")]
		NoFcommunicationBlkInJumprangeAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_NO_FSEND_AFTER_RET_CMD", "FeedbackFCompiler")]
		NoFsendAfterRetCmd,
		[FeedbackMessageMetaAttribute("S7FCO_NO_JMPLABEL_IN_OV_CMD_NETWORK", "FeedbackFCompiler")]
		NoJmplabelInOvCmdNetwork,
		[FeedbackMessageMetaAttribute("S7FCO_NO_VALID_FPROG_DATA_TYPE", "FeedbackFCompiler")]
		NoValidFprogDataType,
		[FeedbackMessageMetaAttribute("S7FCO_OK_ACCESS_FDB_FROM_STANDARD", "FeedbackFCompiler")]
		OkAccessFdbFromStandard,
		[FeedbackMessageMetaAttribute("S7FCO_OV_CMD_ONLY_AFTER_OV_CHANGING_CMD", "FeedbackFCompiler")]
		OvCmdOnlyAfterOvChangingCmd,
		[FeedbackMessageMetaAttribute("S7FCO_PRINT_VERSION_FAILED", "FeedbackFCompiler")]
		PrintVersionFailed,
		/// <summary>
		/// QAlgDelalg opens the five Q members at 274 to 278, ending with QUpdatIdb.
		/// ResDllNotLoadable at 279 and the Ud run at 280 to 285 follow them. Like every prefix in
		/// the implicit run, Q comes from the key text (S7FCO_Q_...). Only the position in the list
		/// sets the value, so these ranges hold only while nothing above them is inserted or
		/// removed.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_Q_ALG_DELALG", "FeedbackFCompiler")]
		QAlgDelalg,
		[FeedbackMessageMetaAttribute("S7FCO_Q_DOWNLOAD_STEP7_STDBLOCKS", "FeedbackFCompiler")]
		QDownloadStep7Stdblocks,
		[FeedbackMessageMetaAttribute("S7FCO_Q_PRINTFPROG_ERRRECOMPILE", "FeedbackFCompiler")]
		QPrintfprogErrrecompile,
		[FeedbackMessageMetaAttribute("S7FCO_Q_PRINTFPROG_NOVALIDFCALL", "FeedbackFCompiler")]
		QPrintfprogNovalidfcall,
		[FeedbackMessageMetaAttribute("S7FCO_Q_UPDAT_IDB", "FeedbackFCompiler")]
		QUpdatIdb,
		[FeedbackMessageMetaAttribute("S7FCO_RES_DLL_NOT_LOADABLE", "FeedbackFCompiler")]
		ResDllNotLoadable,
		[FeedbackMessageMetaAttribute("S7FCO_UD_DRIVER_SELECTION_OLD_CONFIG", "FeedbackFCompiler")]
		UdDriverSelectionOldConfig,
		[FeedbackMessageMetaAttribute("S7FCO_UD_FACCESS_STDBLK", "FeedbackFCompiler")]
		UdFaccessStdblk,
		[FeedbackMessageMetaAttribute("S7FCO_UD_IMPORT_LIBBLK", "FeedbackFCompiler")]
		UdImportLibblk,
		[FeedbackMessageMetaAttribute("S7FCO_UD_PRINT_SYM_CHANGED", "FeedbackFCompiler")]
		UdPrintSymChanged,
		[FeedbackMessageMetaAttribute("S7FCO_UD_REWIRE_KEEP_BLKSYMBOLS_BY_RENAMING_AKTION", "FeedbackFCompiler")]
		UdRewireKeepBlksymbolsByRenamingAktion,
		[FeedbackMessageMetaAttribute("S7FCO_UD_VERSCHANGE_SIGCHANGE", "FeedbackFCompiler")]
		UdVerschangeSigchange,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_CHANNEL_NOT_SET_IN_CHANNELMASK", "FeedbackFCompiler")]
		WarnChannelNotSetInChannelmask,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_COMCONNECT_DELETED", "FeedbackFCompiler")]
		WarnComconnectDeleted,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_CRC7_NOT_FOUND", "FeedbackFCompiler")]
		WarnCrc7NotFound,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_CRC7_NOT_VALID", "FeedbackFCompiler")]
		WarnCrc7NotValid,
		/// <summary>
		/// ErrModuleDataLengthExceedsMaximumLength (290) and
		/// ErrModuleDataLengthExceedsMaximumLengthWithModuleNavigation (291) differ by a key suffix
		/// in mixed case, _With_ModuleNavigation, unlike the upper-case keys around them. .NET
		/// string equality is ordinal and case-sensitive by default, so an upper-cased spelling of
		/// that suffix would be a different string.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MODULE_DATA_LENGTH_EXCEEDS_MAXIMUM_LENGTH", "FeedbackFCompiler")]
		ErrModuleDataLengthExceedsMaximumLength,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MODULE_DATA_LENGTH_EXCEEDS_MAXIMUM_LENGTH_With_ModuleNavigation", "FeedbackFCompiler")]
		ErrModuleDataLengthExceedsMaximumLengthWithModuleNavigation,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_DOWNLOAD_STDCOMBLKS_NOTLOADED", "FeedbackFCompiler")]
		WarnDownloadStdcomblksNotloaded,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_DRVIDB_ACCESS_QBAD_IN_BGMODE", "FeedbackFCompiler")]
		WarnDrvidbAccessQbadInBgmode,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_FDB_NOT_IN_VALID_RANG", "FeedbackFCompiler")]
		WarnFdbNotInValidRang,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_FFB_NOT_IN_VALID_RANG", "FeedbackFCompiler")]
		WarnFfbNotInValidRang,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_FFC_NOT_IN_VALID_RANG", "FeedbackFCompiler")]
		WarnFfcNotInValidRang,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_LOCAL_PARAM_NOT_INITIALISED_BEFORE_JUMP", "FeedbackFCompiler")]
		WarnLocalParamNotInitialisedBeforeJump,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_LOCAL_PARAM_PROPABLY_NOT_INITIALISED", "FeedbackFCompiler")]
		WarnLocalParamPropablyNotInitialised,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_LOGGING_FAILED", "FeedbackFCompiler")]
		WarnLoggingFailed,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_MULTIPLE_BLOCK", "FeedbackFCompiler")]
		WarnMultipleBlock,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_MULTIPLE_DRIVER_MODULES", "FeedbackFCompiler")]
		WarnMultipleDriverModules,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_MULTIUSE_SAME_INSTANCE", "FeedbackFCompiler")]
		WarnMultiuseSameInstance,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_NO_BG_REINTEGRATION", "FeedbackFCompiler")]
		WarnNoBgReintegration,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_OVBIT_OP_WITHOUT_OVBIT_QUERRY", "FeedbackFCompiler")]
		WarnOvbitOpWithoutOvbitQuerry,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_PERMSAFETY_ACTICE_NO_TESTMODE", "FeedbackFCompiler")]
		WarnPermsafetyActiceNoTestmode,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_PROG_CONSISTENT_NO_COMPILE", "FeedbackFCompiler")]
		WarnProgConsistentNoCompile,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_QBAD_ADDR_NOT_SET_IN_CHANNELMASK", "FeedbackFCompiler")]
		WarnQbadAddrNotSetInChannelmask,
		/// <summary>
		/// ErrIdbNotUnique, value 308, stands between WarnProgConsistentNoCompile (306),
		/// WarnQbadAddrNotSetInChannelmask (307) and WarnBlockNotUsedNoFcheck (309). Err and Warn
		/// members interleave throughout the implicit run, from 0 and 1 onward. The values do not
		/// split into an error range and a warning range, so a threshold test on the integer cannot
		/// separate them.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_IDB_NOT_UNIQUE", "FeedbackFCompiler")]
		ErrIdbNotUnique,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_BLOCK_NOT_USED_NO_FCHECK", "FeedbackFCompiler")]
		WarnBlockNotUsedNoFcheck,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INVALID_OPERAND_INOUT", "FeedbackFCompiler")]
		ErrInvalidOperandInout,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_INVALID_OPERAND_INOUT", "FeedbackFCompiler")]
		WarnInvalidOperandInout,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_DATABLOCK_NOTCOMPILED", "FeedbackFCompiler")]
		WarnDatablockNotcompiled,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_PARAM_NOT_CONNECTED", "FeedbackFCompiler")]
		WarnParamNotConnected,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DATATYPE_FORMAL_ACTUAL_NOT_EQUAL", "FeedbackFCompiler")]
		ErrDatatypeFormalActualNotEqual,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_FAILSAFE_PROGRAM", "FeedbackFCompiler")]
		HintFailsafeProgram,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_FCOMPILE", "FeedbackFCompiler")]
		HintFcompile,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_POST_CONSISTENCY_CHECK", "FeedbackFCompiler")]
		HintPostConsistencyCheck,
		[FeedbackMessageMetaAttribute("S7FCO_INFO_NETWORK_LOCATION", "FeedbackFCompiler")]
		InfoNetworkLocation,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_WRONG_LANG_CALLING_BLOCK", "FeedbackFCompiler")]
		WarnWrongLangCallingBlock,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MULTIPLE_SAFETYMAIN", "FeedbackFCompiler")]
		ErrMultipleSafetymain,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_STRUCTURE_ALLOWED", "FeedbackFCompiler")]
		ErrNoStructureAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_UDT_ALLOWED", "FeedbackFCompiler")]
		ErrNoUdtAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NOT_ALLOWED_DATA_ACCESS_AREA", "FeedbackFCompiler")]
		ErrNotAllowedDataArea,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_DIRECT_TIMER_COUNTER_ACCESS_ALLOWED", "FeedbackFCompiler")]
		ErrNoDirectTimerCounterAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_VARIABLE_USED_IN_MULTIPLE_RTGS", "FeedbackFCompiler")]
		ErrVariableUsedInMultipleRtgs,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ACCESS_TO_SYSTEM_DB", "FeedbackFCompiler")]
		ErrAccessToSystemDb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CALLED_BLOCK_USED_IN_MULTIPLE_RTGS", "FeedbackFCompiler")]
		ErrCalledBlockUsedInMultipleRtgs,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_STL_NETWORKS_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrStlNetworksNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DIV_RW_ACCESS", "FeedbackFCompiler")]
		ErrDivRwAccess,
		/// <summary>
		/// HintInternalMessage (330) and HintEmptyMessage (331) are ordinary members with keys of
		/// their own. Nothing in the enum marks either as a placeholder or as a no-message value.
		/// The zero value, which any unassigned field of this type holds, belongs to
		/// ErrNoValidBlockCall and not to HintEmptyMessage.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_HINT_INTERNAL_MESSAGE", "FeedbackFCompiler")]
		HintInternalMessage,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_EMPTY_MESSAGE", "FeedbackFCompiler")]
		HintEmptyMessage,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_SEMANTIC_CHECK_BLOCK_OK", "FeedbackFCompiler")]
		HintSemanticCheckBlockOk,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INVALID_SRCOIL_OPERAND_ACCESS", "FeedbackFCompiler")]
		ErrInvalidSrcoilOperandAccess,
		/// <summary>
		/// ErrNoMainSafety, value 334, has the first key in the enum with the prefix SFCO_ rather
		/// than S7FCO_. The two spellings then mix within FeedbackFCompiler:
		/// InfoProgConsistentNoCompile at 339 returns to S7FCO_ right after the SFCO_ members at
		/// 334 to 338. The prefix is part of the key string and must be kept exactly as written.
		/// </summary>
		[FeedbackMessageMetaAttribute("SFCO_ERR_NO_MAIN_SAFETY", "FeedbackFCompiler")]
		ErrNoMainSafety,
		[FeedbackMessageMetaAttribute("SFCO_ERR_RTG_HAS_NO_VALID_FOB", "FeedbackFCompiler")]
		ErrRtgHasNoValidFob,
		[FeedbackMessageMetaAttribute("SFCO_ERR_NO_MAIN_SAFETY_IDB", "FeedbackFCompiler")]
		ErrNoMainSafetyIdb,
		[FeedbackMessageMetaAttribute("SFCO_ERR_RTG_HAS_NOT_ALLOWED_FOB_SYNCH_CYCLE", "FeedbackFCompiler")]
		ErrRtgSynchCycleFobNotAllowed,
		[FeedbackMessageMetaAttribute("SFCO_ERR_WIRING_TO_WRONG_DATATYPE", "FeedbackFCompiler")]
		ErrWiringToWrongDatatype,
		/// <summary>
		/// InfoProgConsistentNoCompile (339) and WarnProgConsistentNoCompile (306) share the key
		/// tail PROG_CONSISTENT_NO_COMPILE with INFO and WARN segments. Likewise
		/// ErrChannelNotSetInChannelmask (355) pairs with WarnChannelNotSetInChannelmask (286), and
		/// ErrLocalParamNotInitialisedBeforeJump (369) with WarnLocalParamNotInitialisedBeforeJump
		/// (297). In each of these pairs the Warn member has the lower value, while
		/// ErrNoValidBlockCall at 0 sits below its Warn twin at 1. Value order is therefore no
		/// guide to which member is an error.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_INFO_PROG_CONSISTENT_NO_COMPILE", "FeedbackFCompiler")]
		InfoProgConsistentNoCompile,
		[FeedbackMessageMetaAttribute("SFCO_HINT_FMODULE_NOT_USED", "FeedbackFCompiler")]
		HintFmoduleNotUsed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_VALID_WIRING", "FeedbackFCompiler")]
		ErrNoValidWiring,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_WIRING_WORD_INT", "FeedbackFCompiler")]
		ErrWiringWordInt,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_WIRING_STANDARD_TO_F", "FeedbackFCompiler")]
		ErrWiringStandardToF,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ACCESS_TO_NONE_CODED_IDB_PARAM", "FeedbackFCompiler")]
		ErrAccessToNoneCodedIdbParam,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_SYSTEM_NUMBER_RANGE_IS_FULL", "FeedbackFCompiler")]
		ErrSystemNumberRangeIsFull,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_SYSTEM_NUMBER_RANGE_FOR_MODULES_IS_FULL", "FeedbackFCompiler")]
		ErrSystemNumberRangeForModulesIsFull,
		[FeedbackMessageMetaAttribute("S7FCO_NO_VALID_FPLUS_DATA_TYPE", "FeedbackFCompiler")]
		NoValidFplusDataType,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ACCESS_MODIFIER_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrAccessModifierNotAllowed,
		[FeedbackMessageMetaAttribute("SFCO_WARN_FMODULE_NOT_REINTEGRATED", "FeedbackFCompiler")]
		WarnFmoduleNotReintegrated,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_READ_ACCESS_ALLOWED", "FeedbackFCompiler")]
		ErrNoReadAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_RCV_ORDER", "FeedbackFCompiler")]
		ErrRcvOrder,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_SEND_ORDER", "FeedbackFCompiler")]
		ErrSendOrder,
		[FeedbackMessageMetaAttribute("SFCO_ERR_EXPLICIT_COMMBLOCK_CALLER_MUST_ONLY_CALLED_ONCE", "FeedbackFCompiler")]
		ErrExplicitCommBlockCallerBlockMustOnlyCalledOnce,
		[FeedbackMessageMetaAttribute("SFCO_ERR_RCV_OUT_WIRED_TO_PARAM_USED_IN", "FeedbackFCompiler")]
		ErrRcvOutWiredToParamUsedIn,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CHANNEL_NOT_SET_IN_CHANNELMASK", "FeedbackFCompiler")]
		ErrChannelNotSetInChannelmask,
		[FeedbackMessageMetaAttribute("SFCO_ERR_ACK_GL_DUPLICATE", "FeedbackFCompiler")]
		ErrAckGlDuplicate,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MAX_CALL_LEVEL_REACHED", "FeedbackFCompiler")]
		ErrMaxCallLevelReached,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PARAM_OUT_OF_RANGE", "FeedbackFCompiler")]
		ErrParamOutOfRange,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_IDB_RECREATED", "FeedbackFCompiler")]
		HintIdbRecreated,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CONNECT_ONLY_TO_F_PARAM", "FeedbackFCompiler")]
		ErrConnectOnlyToFParam,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_PARAM_VALUE_NOT_UNIQUE", "FeedbackFCompiler")]
		WarnParamValueNotUnique,
		[FeedbackMessageMetaAttribute("SFCO_ERR_FACKOP_IN_NOT_UNIQUE", "FeedbackFCompiler")]
		ErrFackopInNotUnique,
		[FeedbackMessageMetaAttribute("SFCO_ERR_FACKOP_IN_NOT_WIRED", "FeedbackFCompiler")]
		ErrFackopInNotWired,
		[FeedbackMessageMetaAttribute("SFCO_ERR_JUMP_BACK_IN_TO_BACK_JUMP", "FeedbackFCompiler")]
		ErrJumpBackInToBackJump,
		[FeedbackMessageMetaAttribute("SFCO_ERR_JUMP_BACK_OUT_OF_BACK_JUMP", "FeedbackFCompiler")]
		ErrJumpBackOutOfBackJump,
		[FeedbackMessageMetaAttribute("SFCO_ERR_JUMP_BACK_WITHIN_BACK_JUMP", "FeedbackFCompiler")]
		ErrJumpBackWithinBackJump,
		[FeedbackMessageMetaAttribute("SFCO_ERR_JUMP_FORWARD2_OUT_OF_BACK_JUMP", "FeedbackFCompiler")]
		ErrJumpForward2OutOfBackJump,
		[FeedbackMessageMetaAttribute("SFCO_ERR_JUMP_FORWARD_INTO_BACK_JUMP", "FeedbackFCompiler")]
		ErrJumpForwardIntoBackJump,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_LOCAL_PARAM_NOT_INITIALISED_BEFORE_JUMP", "FeedbackFCompiler")]
		ErrLocalParamNotInitialisedBeforeJump,
		/// <summary>
		/// ErrBlockEmpty, value 370, uses the key S7FCO_ERR_BLOCK_EMPTY. The explicit block holds
		/// EMPTY_BLOCK (602) and MainSafetyBlockMustNotBeEmpty (728) with their own keys. All three
		/// stay separate members, so code that handles one of them by value does not see the
		/// others.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_BLOCK_EMPTY", "FeedbackFCompiler")]
		ErrBlockEmpty,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_PARAM_NOT_CONNECTED", "FeedbackFCompiler")]
		ErrParamNotConnected,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MULTI_ROOT_NETWORK", "FeedbackFCompiler")]
		ErrMultiRootNetwork,
		[FeedbackMessageMetaAttribute("SFCO_ERR_COMM_BLOCK_NOT_IN_MAIN_SAFETY", "FeedbackFCompiler")]
		ErrCommBlockNotInMainSafety,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ACK_GL_INTERFACE", "FeedbackFCompiler")]
		ErrAckGlInterface,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ACK_GL_CALLED_MULTIBLE", "FeedbackFCompiler")]
		ErrAckGlCalledMultible,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_OPERAND_MISSING", "FeedbackFCompiler")]
		ErrOperandMissing,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_BAD_INSTRUCTION_IN_NETWORK", "FeedbackFCompiler")]
		ErrBadInstructionInNetwork,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_BAD_INVISIBLE_INSTRUCTION_NOT_FOUND_IN_PROFILE", "FeedbackFCompiler")]
		ErrBadInvisibleInstructionNotFoundInProfile,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_MAX_LOCAL_DATA_FOR_BLOCK", "FeedbackFCompiler")]
		WarnMaxLocalDataForBlock,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_TOTAL_LOCAL_DATA_FOR_ALL_BLOCKS", "FeedbackFCompiler")]
		WarnTotalLocalDataForAllBlocks,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_MAX_CALL_LEVEL", "FeedbackFCompiler")]
		WarnMaxCallLevel,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_RECOMPILE_NEEDED_FOR_UDT", "FeedbackFCompiler")]
		ErrRecompileNeededForUdt,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DATA_TYPE_FOR_F_PERIPHERY_TAG", "FeedbackFCompiler")]
		ErrDataTypeForFPeripheryTag,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_DATA_TYPE_FOR_UDT_F_PERIPHERY_TAG", "FeedbackFCompiler")]
		WarnDataTypeForUdtFPeripheryTag,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_OPERAND_USED_IN_PRIOPATH", "FeedbackFCompiler")]
		ErrOperandUsedInPriopath,
		[FeedbackMessageMetaAttribute("SFCO_ERR_NO_VALID_DATA_ACCESS", "FeedbackFCompiler")]
		ErrNoValidDataAccess,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DRIVER_IDB_ACCESS_IN_WRONG_RTG", "FeedbackFCompiler")]
		ErrDriverIdbAccessInWrongRtg,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_UNSUPPORTED_UNLOCKED_TYPED_FPLUS_USER_BLOCK", "FeedbackFCompiler")]
		ErrUnsupportedUnlockedTypedFplusUserBlock,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_SLICEACCESS_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrSliceaccessNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_COMPATIBILITYMODE_FORBIDDEN", "FeedbackFCompiler")]
		ErrCompatibilitymodeForbidden,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INCOMPATIBLE_DISPLAYVERSION", "FeedbackFCompiler")]
		ErrIncompatibleDisplayversion,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INCOMPATIBLE_SAFETY_SYSTEM", "FeedbackFCompiler")]
		ErrIncompatibleSafetySystem,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_GLOBAL_PARAM_INVALID_CALL_STRUCTURE", "FeedbackFCompiler")]
		ErrGlobalParamInvalidCallStructure,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_FC_OUTPARAM_NOT_INITIALISED", "FeedbackFCompiler")]
		WarnFcOutparamNotInitialised,
		/// <summary>
		/// ErrSafetyCallerCycletime (395), WarnSafetyCallerCycletime (396) and
		/// WarnSafetyWarnVsMaxcycletime (397) are the last three FeedbackFCompiler members before
		/// the groups start to vary. Other cycle time wording appears in ErrNoMaxCycletime (162),
		/// ErrorMaxCycleTimeExceeded (495) and the explicit RTG_ members at 766 to 770. Every one
		/// of them has a distinct key.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_SAFETY_CALLER_CYCLETIME", "FeedbackFCompiler")]
		ErrSafetyCallerCycletime,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_SAFETY_CALLER_CYCLETIME", "FeedbackFCompiler")]
		WarnSafetyCallerCycletime,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_SAFETY_WARN_VS_MAXCYCLETIME", "FeedbackFCompiler")]
		WarnSafetyWarnVsMaxcycletime,
		/// <summary>
		/// ErrInternalError, value 398, is the first member outside FeedbackFCompiler: every member
		/// from 0 to 397 names that group. From here on the group changes from member to member.
		/// Its key, InternalError, has none of the prefixes and none of the upper case used by the
		/// keys before it.
		/// </summary>
		[FeedbackMessageMetaAttribute("InternalError", "FeedbackSafetyTia")]
		ErrInternalError,
		/// <summary>
		/// ErrOpennessImportChecks, value 399, is the one member declared with
		/// FeedbackMessageResourceAttribute rather than FeedbackMessageMetaAttribute. That
		/// attribute takes a single argument, here the member's own name, and no group string. Any
		/// walk over the members that expects a key and a group on each one meets this member as
		/// the exception.
		/// </summary>
		[FeedbackMessageResourceAttribute("ErrOpennessImportChecks")]
		ErrOpennessImportChecks,
		/// <summary>
		/// ModifyingFailsafeByOpennessNotSupported, value 400, uses a plain camel-case key in
		/// FeedbackSafetyTia, as ErrInternalError does just above. The same group also holds keys
		/// shaped S7FGS_, NT_S7F_ and S7F_, plus SafetySettingsNoValidVersion. No single key shape
		/// identifies FeedbackSafetyTia, and the group string must be read from each attribute.
		/// </summary>
		[FeedbackMessageMetaAttribute("ModifyingFailsafeByOpennessNotSupported", "FeedbackSafetyTia")]
		ModifyingFailsafeByOpennessNotSupported,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_UDT_PARAM_CALL_BY_REF_DUPLICATE", "FeedbackFCompiler")]
		ErrUdtParamCallByRefDuplicate,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_SAFETY_SYSTEM_IS_INCOMPATIBLE_TO_MODULE", "FeedbackFCompiler")]
		ErrSafetySystemIsIncompatibleToModule,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_STANDARD_MULTI_INSTANCE_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrStandardMultiInstanceNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_WRITE_DRVIDB_OUTPUT_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrWriteDrvIdbOutputNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_WRITE_COMIDB_OUTPUT_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrWriteComIdbOutputNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INSTANCE_MEMBER_AS_PARAMETER_TO_ITSELF", "FeedbackFCompiler")]
		ErrInstanceMemberAsParameterToItself,
		[FeedbackMessageMetaAttribute("S7FCO_HINT_BLOCK_UPDATED", "FeedbackFCompiler")]
		HintBlockUpdated,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ESSENTIAL_LIB_ELEMENT_NOT_FOUND", "FeedbackFCompiler")]
		ErrEssentialLibraryElementNotFound,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INCOMPATIBLE_SAFETY_SYSTEM_FOR_S7COM", "FeedbackFCompiler")]
		ErrIncompatibleSafetySystemForS7Com,
		[FeedbackMessageMetaAttribute("SFCO_ERR_REMOVE_KHP_FOR_FBLOCK", "FeedbackFCompiler")]
		ErrRemoveKhpForFBlock,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_OPERAND_INCONSISTENT", "FeedbackFCompiler")]
		ErrOperandInconsistent,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_VALID_F_TYPE", "FeedbackFCompiler")]
		ErrInvalidFType,
		/// <summary>
		/// ErrBlockNoLongerExists, value 413, is the first member in FeedbackBlocklogic, a group
		/// whose keys all begin with BL_. Its name does not echo its key. In contrast,
		/// BL_CALL_UPDATE_NOT_POSSIBLE (435) and BL_CALL_CHANGED (436) are named exactly like their
		/// keys, so both naming styles live side by side in the group.
		/// </summary>
		[FeedbackMessageMetaAttribute("BL_PARSE_11BF", "FeedbackBlocklogic")]
		ErrBlockNoLongerExists,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_KHP_PROGRAMM_INCONSISTENT", "FeedbackFCompiler")]
		ErrKHPProgramInconsistent,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_KHP_BLOCK_NOT_USED", "FeedbackFCompiler")]
		ErrKHPBlockNotUsed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_KHP_BLOCK_USES_NVTS", "FeedbackFCompiler")]
		ErrKHPBlockUsesNvts,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_UNUSED_BLOCK_CANNOT_BE_TYPED", "FeedbackFCompiler")]
		ErrUnusedBlockCannotBeTyped,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TYPELIB_CALLS_OLD_ELEMENT", "FeedbackFCompiler")]
		ErrTypeLibCallsOldElement,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_KHP_WITH_TYPE_LIBRARY_NOT_SUPPORTED", "FeedbackFCompiler")]
		ErrKHPWithTypeLibraryNotSupported,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TYPED_KHP_BLOCK_CALLS_NOT_PROTECTED_BLOCKS", "FeedbackFCompiler")]
		ErrTypedKhpBlockCallsNotProtectecdBlocks,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_KHP_BLOCK_CONTAINS_INVALID_REFERENCE", "FeedbackFCompiler")]
		ErrKhpBlockContainsInvalidReference,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CODED_OF_KHP_BLOCK_CONTAINS_INVALID_REFERENCE", "FeedbackFCompiler")]
		ErrCodedOfKhpBlockContainsInvalidReference,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_KHP_ALLOW_UNPROTECT", "FeedbackFCompiler")]
		WarnKHPAllowUnprotect,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FAILSAFE_ARRAYINDEX_READ_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrFailsafeArrayIndexReadNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_FAILSAFE_ARRAYINDEX_WRITE_CAN_LEAD_TO_FSTOP", "FeedbackFCompiler")]
		WarnFailsafeArrayIndexWriteCanLeadToFStop,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_GLOBALACCESS_TO_CALLERINSTANCE_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrGlobalAccessToCallerInstanceNotAllowed,
		/// <summary>
		/// ErrCompileNotPossibleDueToKhpUnprotectNeeded, value 427, has a FeedbackBlocklogic key.
		/// Its neighbour ErrCompileNotPossibleDueToKhpRemoveNeeded (428) has a FeedbackFCompiler
		/// key, and ErrCompileNotPossibleDueToIncompatibleLibInstructionInKhp (429) does too.
		/// Members with parallel names can still belong to different groups, so the group cannot be
		/// guessed from a name pattern.
		/// </summary>
		[FeedbackMessageMetaAttribute("BL_COMPILE_NOT_POSSIBLE_KHP2", "FeedbackBlocklogic")]
		ErrCompileNotPossibleDueToKhpUnprotectNeeded,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_KHP_BLOCK_KHP_MUST_BE_REMOVED", "FeedbackFCompiler")]
		ErrCompileNotPossibleDueToKhpRemoveNeeded,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INCOMPATIBLE_LIB_INSTRUCTION_IN_KHP_BLOCK", "FeedbackFCompiler")]
		ErrCompileNotPossibleDueToIncompatibleLibInstructionInKhp,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_UNSUPPORTED_LIBRARY_TYPE_DISPLAY_VERSION", "FeedbackFCompiler")]
		ErrCompileUnsupportedLibraryTypeDisplayVersion,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MAX_MI_FC_CHAIN_NESTING_LEVEL_REACHED", "FeedbackFCompiler")]
		ErrMaxMultiInstanceAndFcChainNestingLevelReached,
		[FeedbackMessageMetaAttribute("S7FCO_UNSUPPORTED_PROGRAM_DATA", "FeedbackFCompiler")]
		ErrUnsupportedProgramData,
		[FeedbackMessageMetaAttribute("S7FCO_WARN_REQUEST_HWID_OF_IDEVICE", "FeedbackFCompiler")]
		WarnRequestHwIdOfiDevice,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CROSS_PROJECT_IDEVICE_V14", "FeedbackFCompiler")]
		MsgErrorCrossProjectIDeviceWithV14Detected,
		[FeedbackMessageMetaAttribute("BL_CALL_UPDATE_NOT_POSSIBLE", "FeedbackBlocklogic")]
		BL_CALL_UPDATE_NOT_POSSIBLE,
		[FeedbackMessageMetaAttribute("BL_CALL_CHANGED", "FeedbackBlocklogic")]
		BL_CALL_CHANGED,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NO_RET_IN_MAIN_SAFETY_ALLOWED", "FeedbackFCompiler")]
		ErrNoRetInMainSafetyAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TYPED_KHP_BLOCK_UNLOCKED_BUT_NOT_IN_EDIT_MODE", "FeedbackFCompiler")]
		ErrTypedKhpBlockIsUnlockedButNotInEditMode,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MAXIMUM_STRUCTED_TYPE_EXCEEDS_COUNT", "FeedbackFCompiler")]
		ErrMaximumStructuredTypeExceedsCount,
		/// <summary>
		/// BL_MsgNoOfStructsExceedsLimit, value 440, has a BL_ name prefix but sits in
		/// FeedbackResource, and its key MsgNoOfStructsExceedsLimit lacks that prefix.
		/// MsgTypeNotAllowed (461) is the only other FeedbackResource member.
		/// ErrMaximumStructuredTypeExceedsCount just above at 439 is a separate FeedbackFCompiler
		/// message.
		/// </summary>
		[FeedbackMessageMetaAttribute("MsgNoOfStructsExceedsLimit", "FeedbackResource")]
		BL_MsgNoOfStructsExceedsLimit,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INI_END_ADDR_WRONG_TYPE", "FeedbackFCompiler")]
		ErrIniEndAddrWrongType,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CORRUPTED_UNLOCKED_BLOCK", "FeedbackFCompiler")]
		ErrCorruptedUnlockedBlock,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CORRUPTED_UNLOCKED_TYPED_BLOCK", "FeedbackFCompiler")]
		ErrCorruptedUnlockedTypeBlock,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_SAFETY_SYSTEM_INCOMPATIBLE_TO_LIBRARY_VERSION", "FeedbackFCompiler")]
		ErrSafetySystemIncompatibleToLibraryVersion,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INVALID_FMODULE", "FeedbackFCompiler")]
		ErrInvalidFModule,
		[FeedbackMessageMetaAttribute("BL_OB_WITHOUT_IO_SYSTEM", "FeedbackBlocklogic")]
		ErrOBWithoutIoSystem,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ARRAY_ELEMENT_READ_ACCESS", "FeedbackFCompiler")]
		ErrArrayElementReadAccess,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_ARRAY_ELEMENT_WRITE_ACCESS", "FeedbackFCompiler")]
		ErrArrayElementWriteAccess,
		/// <summary>
		/// ErrNoValidBlockItfType (449) and ErrInvalidBlockItfType (454) both carry the key
		/// S7FGS_ERR_NO_VALID_BLOCK_ITF_TYPE in FeedbackSafetyTia. The mapping from member to key
		/// is therefore not one-to-one: going from that key back to a member has two candidates. A
		/// Dictionary keyed by key string would throw on Add of the second entry, or keep only the
		/// last one through its indexer.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FGS_ERR_NO_VALID_BLOCK_ITF_TYPE", "FeedbackSafetyTia")]
		ErrNoValidBlockItfType,
		[FeedbackMessageMetaAttribute("S7FGS_ERR_NO_VALID_UDT_TYPE", "FeedbackSafetyTia")]
		ErrNoValidUdtType,
		[FeedbackMessageMetaAttribute("SFCO_ERR_BAD_F_PIP", "FeedbackFCompiler")]
		ErrBadFPip,
		/// <summary>
		/// Bl_DuplicateAddressInProgram (452) spells its prefix Bl_, while
		/// BL_ReadAccessToOutputTagPermitted (453) spells it BL_. C# identifiers are
		/// case-sensitive, and Enum.Parse without ignoreCase treats the two spellings as different.
		/// Names passed as text must match the declaration exactly, case included.
		/// </summary>
		[FeedbackMessageMetaAttribute("BL_DOWNLOAD_DUPLICATE_ADDRESS", "FeedbackBlocklogic")]
		Bl_DuplicateAddressInProgram,
		[FeedbackMessageMetaAttribute("BL_CHECK_104A", "FeedbackBlocklogic")]
		BL_ReadAccessToOutputTagPermitted,
		[FeedbackMessageMetaAttribute("S7FGS_ERR_NO_VALID_BLOCK_ITF_TYPE", "FeedbackSafetyTia")]
		ErrInvalidBlockItfType,
		[FeedbackMessageMetaAttribute("S7FGS_ERR_NO_VALID_ARRAY_LIMITS", "FeedbackSafetyTia")]
		ErrInvalidArrayLimit,
		[FeedbackMessageMetaAttribute("S7FGS_ERR_ARRAYS_ALLOWED_SECTIONS", "FeedbackSafetyTia")]
		ErrArrayAllowedSections,
		/// <summary>
		/// Bl_TagNotDefined (457) and the member named BL_PARSE_10F6 (535) both carry the key
		/// BL_PARSE_10F6 in FeedbackBlocklogic. That makes a second shared key, besides the
		/// S7FGS_ERR_NO_VALID_BLOCK_ITF_TYPE pair. Enum.Parse of the text BL_PARSE_10F6 yields 535,
		/// the member that bears the name, never 457, because parsing goes by name and not by key.
		/// </summary>
		[FeedbackMessageMetaAttribute("BL_PARSE_10F6", "FeedbackBlocklogic")]
		Bl_TagNotDefined,
		/// <summary>
		/// BL_FullyQualifiedAccessToFBlockFromStandardBlock (458), its Error variant (459) and
		/// BL_FullyQualifiedAccessToFIOFromStandardBlock (460) each take a BL_CHECK_ key of their
		/// own. The two names that differ only by the Error suffix are therefore distinct messages
		/// with distinct keys, and their consecutive values carry no link between them.
		/// </summary>
		[FeedbackMessageMetaAttribute("BL_CHECK_102C", "FeedbackBlocklogic")]
		BL_FullyQualifiedAccessToFBlockFromStandardBlock,
		[FeedbackMessageMetaAttribute("BL_CHECK_10CB", "FeedbackBlocklogic")]
		BL_FullyQualifiedAccessToFBlockFromStandardBlockError,
		[FeedbackMessageMetaAttribute("BL_CHECK_102D", "FeedbackBlocklogic")]
		BL_FullyQualifiedAccessToFIOFromStandardBlock,
		[FeedbackMessageMetaAttribute("MsgTypeNotAllowed", "FeedbackResource")]
		MsgTypeNotAllowed,
		[FeedbackMessageMetaAttribute("BL_OBJECT_NOT_SUPPORTED_IN_PLC", "FeedbackBlocklogic")]
		BlockNotSupportedOnPlc,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FMODULE_NAME_INVALID", "FeedbackFCompiler")]
		ErrFModuleNameInvalid,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FMODULE_NAME_NOT_UNIQUE", "FeedbackFCompiler")]
		ErrFModuleNameNotUnique,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FMODULE_COLLISION", "FeedbackFCompiler")]
		ErrFModuleCollision,
		/// <summary>
		/// WarningUnsupportedBaseIdFModule (466) and ErrorUnsupportedBaseIdSsv (467) spell out
		/// Warning and Error where most members use Warn and Err, as do
		/// ErrorCallsOfFSystemBlocksNotAllowed (483) and ErrorCpuInStandardMode (484). The explicit
		/// block adds BaseIdNotSupportedByChosenSsv (555) and BaseIdNotSupportedByFModule (556)
		/// under different keys. A search by prefix or by wording would need every one of these
		/// spellings.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_WARN_UNSUPPORTED_BASEID_FMODULE", "FeedbackFCompiler")]
		WarningUnsupportedBaseIdFModule,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_UNSUPPORTED_BASEID_SSV", "FeedbackFCompiler")]
		ErrorUnsupportedBaseIdSsv,
		[FeedbackMessageMetaAttribute("S7FGS_ERR_ARRAYTYPE_ALLOWED_SECTIONS", "FeedbackSafetyTia")]
		ErrArrayTypeAllowedSections,
		/// <summary>
		/// ErrorFCommunicationUdtNotDefined (469) through ErrorFCommunicationNotSupported (472),
		/// WarnFCommunicationNotUsed (473), WarnFCommunicationNotReintegrated (474) and
		/// ErrFCommunicationUsedInMultipleRuntimegroups (480) are the implicit FCommunication
		/// members. The explicit FCommunication members at 630 to 635 have keys named like
		/// themselves, so each wording exists twice, under different keys and values.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FCOM_UDT_NOT_DEFINED", "FeedbackFCompiler")]
		ErrorFCommunicationUdtNotDefined,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FCOM_UDT_LENGTH_NOT_COMPLIANT", "FeedbackFCompiler")]
		ErrorFCommunicationUdtLengthNotCompliant,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FCOM_INVALID_INSTANCE", "FeedbackFCompiler")]
		ErrorFCommunicationInstanceWithoutFCommunication,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FCOM_NOT_SUPPORTED", "FeedbackFCompiler")]
		ErrorFCommunicationNotSupported,
		[FeedbackMessageMetaAttribute("SFCO_WARN_FCOMMUNICATION_NOT_USED", "FeedbackFCompiler")]
		WarnFCommunicationNotUsed,
		[FeedbackMessageMetaAttribute("SFCO_WARN_FCOMMUNICATION_NOT_REINTEGRATED", "FeedbackFCompiler")]
		WarnFCommunicationNotReintegrated,
		/// <summary>
		/// ErrDpdpidConnectionOnlyAllowedWithFailsafeOrConstant (475),
		/// ErrDpdpidInputAccessNotAllowed (476) and
		/// ErrDpdpidConnectionOnlyAllowedWithFailsafeIfVariableFCommunication (477) write Dpdpid.
		/// ErrDpDpIdZeroNotAllowed (478) writes DpDpId. The explicit DP_DP_ID members at 593, 594,
		/// 629, 801 and 803 use yet another spelling. Each is a separate name with its own key, and
		/// none parses as another under case-sensitive matching.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DPDPID_CONNECTION_ONLY_ALLOWED_WITH_FAILSAFE_OR_CONSTANT", "FeedbackFCompiler")]
		ErrDpdpidConnectionOnlyAllowedWithFailsafeOrConstant,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DPDPID_INPUT_ACCESS_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrDpdpidInputAccessNotAllowed,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DPDPID_CONNECTION_ONLY_ALLOWED_WITH_FAILSAFE_IF_VARIABLE_FCOMMUNICATION", "FeedbackFCompiler")]
		ErrDpdpidConnectionOnlyAllowedWithFailsafeIfVariableFCommunication,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_DPDPID_ZERO_NOT_ALLOWED", "FeedbackFCompiler")]
		ErrDpDpIdZeroNotAllowed,
		[FeedbackMessageMetaAttribute("SFCO_WARN_SYNC_FIO_ACCESS_WITHOUT_PIP_ASSIGNED_TO_FOB", "FeedbackFCompiler")]
		WarnSynchronousFioAccessWithoutPipAssignedToFob,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FCOMMUNICATION_USED_IN_MULTIPLE_RUNTIMEGROUPS", "FeedbackFCompiler")]
		ErrFCommunicationUsedInMultipleRuntimegroups,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INVALID_INTERFACE_FOR_PRE_POST_PROCESSOR", "FeedbackFCompiler")]
		ErrInvalidBlockInterfaceForPrePostProcessor,
		[FeedbackMessageMetaAttribute("BL_CHECK_1047", "FeedbackBlocklogic")]
		BL_MaxLengthExceeded,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INVALID_CALL_OF_SYSTEMBLOCK", "FeedbackFCompiler")]
		ErrorCallsOfFSystemBlocksNotAllowed,
		/// <summary>
		/// ErrorCpuInStandardMode, value 484, is the only member in the group AcfFailsafe-Feedback,
		/// the one group string that contains a hyphen. Its key starts with CC_, as does
		/// CC_INCONSISTENT_DEFINED_VALUES___2 at 565, which sits in FeedbackFCompiler. A CC_ key
		/// prefix therefore does not select this group either.
		/// </summary>
		[FeedbackMessageMetaAttribute("CC_ERROR_CPU_IN_STANDARD_MODE", "AcfFailsafe-Feedback")]
		ErrorCpuInStandardMode,
		[FeedbackMessageMetaAttribute("S7FCO_INFO_COMMENT_OF_SYSTEM_BLOCK_OUTDATED", "FeedbackFCompiler")]
		InfoCommentsOfSystemBlockOutdated,
		[FeedbackMessageMetaAttribute("NoPermissionToModifySaftyProgram", "FeedbackSafetyTia")]
		NoPermissionToModifySaftyProgram,
		[FeedbackMessageMetaAttribute("EuchnerPermissionToModifySafetyProgramGranted", "FeedbackSafetyTia")]
		EuchnerPermissionToModifySafetyProgramGranted,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_TOO_MUCH_GLOBAL_DATA_CORR", "FeedbackFCompiler")]
		ErrGlobalDataCorrectionsExceedLimit,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_STANDARD_IDB_LINKED_TO_SAFETY_FB", "FeedbackFCompiler")]
		ErrorStandardIdbLinkdeToSafetyFB,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_UNCALLED_NESTED_MULTIINSTANCE", "FeedbackFCompiler")]
		ErrorUncalledNestedMultiInstance,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_WRONG_MAINSAFETY_CALL", "FeedbackFCompiler")]
		ErrorWrongMainSafetyCall,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_EXPLICIT_COMMBLOCK_CALLER_USED_IN_MULTIPLE_RUNTIMEGROUPS", "FeedbackFCompiler")]
		ErrExplicitCommBlockCallerBlockUsedInMultipleRuntimegroups,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_STANDARD_FB_LINKED_TO_SAFETY_IDB", "FeedbackFCompiler")]
		ErrorStandardFBLinkedToSafetyIdb,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CTRL_ACCESS_FROM_WRONG_RTG", "FeedbackFCompiler")]
		ErrorAccessCtrlFromWrongRtg,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MAX_CYCLE_TIME_EXCEEDED", "FeedbackFCompiler")]
		ErrorMaxCycleTimeExceeded,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_MAX_INTERRUPT_INTERVAL_EXCEEDED", "FeedbackFCompiler")]
		ErrMaxInterruptIntervalExceeded,
		[FeedbackMessageMetaAttribute("SFCO_WARN_FAST_COMMISSIONING_DOES_NOT_CREATE_F_SYSTEM_BLOCKS", "FeedbackFCompiler")]
		WarnFastCommissioningDoesNotCreateFSystemBlocks,
		/// <summary>
		/// SaePrintingError (498) through ErrSaeFunctionNotAvailableWithUmac (508) use NT_S7F_ keys
		/// in FeedbackSafetyTia, except ErrSaeInvalidSafetySystemVersion (500), whose key is
		/// SafetySettingsNoValidVersion. The explicit block repeats similar wording under
		/// FeedbackFCompiler keys: PrintingError at 763, FunctionNotAvailableWithUmac at 684 and
		/// InvalidSerialNumberAfterConversion at 704. These stay separate members with separate
		/// values.
		/// </summary>
		[FeedbackMessageMetaAttribute("NT_S7F_SAE_PRINTING_ERROR", "FeedbackSafetyTia")]
		SaePrintingError,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_SAE_SERIAL_NUMBER_INVALID", "FeedbackSafetyTia")]
		ErrSaeInvalidSerialNumber,
		[FeedbackMessageMetaAttribute("SafetySettingsNoValidVersion", "FeedbackSafetyTia")]
		ErrSaeInvalidSafetySystemVersion,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_SAE_WRONG_PASSWORD", "FeedbackSafetyTia")]
		ErrWrongSaePassword,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_SAE_PASSWORD_TOO_LONG", "FeedbackSafetyTia")]
		ErrSaePasswordTooLong,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_SAE_PASSWORD_ALREADY_SET", "FeedbackSafetyTia")]
		ErrSaePasswordAlreadySet,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_SAE_PASSWORD_NOT_SET", "FeedbackSafetyTia")]
		ErrSaePasswordNotSet,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_SAFETY_LICENSE_MISSING", "FeedbackSafetyTia")]
		ErrMissingSafetyLicense,
		[FeedbackMessageMetaAttribute("S7F_ERR_OPENNESS_PLC_IS_NOT_OFFLINE", "FeedbackSafetyTia")]
		ErrOpennessPlcIsNotOffline,
		[FeedbackMessageMetaAttribute("S7F_ERR_OPENNESS_FCAPABILITY_DEACTIVATED", "FeedbackSafetyTia")]
		ErrOpennessFCapabilityDeactivated,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_FUNCTION_NOT_AVAILABLE_WITH_UMAC", "FeedbackSafetyTia")]
		ErrSaeFunctionNotAvailableWithUmac,
		/// <summary>
		/// ErrFastCommCheckMissingFobRef (509) through ErrFastCommCheckTypeLibraryNotSupported
		/// (515), ErrFastCommissioningIsActive (519) to ErrNewFastCommAccessForbidden (523) and the
		/// two module access checks at 533 and 534 form the implicit fast commissioning messages.
		/// They are broken up by unrelated members at 516 to 518 and 524 to 532. No single value
		/// range covers them, and their keys differ from the explicit FastCommissioning members at
		/// 667 to 677.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FASTCOMM_MISSING_FOB_REF", "FeedbackFCompiler")]
		ErrFastCommCheckMissingFobRef,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FASTCOMM_MISSING_USERBLOCK_REF", "FeedbackFCompiler")]
		ErrFastCommCheckMissingUserBlockRef,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FASTCOMM_MISSING_FOB_MODULE_REF", "FeedbackFCompiler")]
		ErrFastCommCheckMissingFobModuleRef,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FASTCOMM_CHANGE_MODULE_CONFIG", "FeedbackFCompiler")]
		ErrFastCommCheckChangeModuleConfig,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FASTCOMM_CHANGE_FCPU_CONFIG", "FeedbackFCompiler")]
		ErrFastCommCheckChangeFCpuConfig,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FASTCOMM_CHANGE_DISPLAYVERSION", "FeedbackFCompiler")]
		ErrFastCommCheckChangeDisplayversion,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FASTCOMM_TYPE_LIBRARY", "FeedbackFCompiler")]
		ErrFastCommCheckTypeLibraryNotSupported,
		/// <summary>
		/// ErrDownloadOpennessLoadForbidden, value 516, is the only FeedbackFLoadService member.
		/// Its key, S7FLS_ERR_Download_OpennessLoadForbidden, mixes cases, so its spelling has to
		/// be kept exactly. F_OPENNESS_LOAD_FORBIDDEN at 657 carries similar wording under
		/// FeedbackFCompiler and is a different member with a different key.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FLS_ERR_Download_OpennessLoadForbidden", "FeedbackFLoadService")]
		ErrDownloadOpennessLoadForbidden,
		/// <summary>
		/// ErrWrongBlockNumerManagementMode (517) and WrongBlockNumbersManagementMode (804) are
		/// spelled differently and hold different keys in different groups, FeedbackSafetyTia and
		/// FeedbackFCompiler. Enum.Parse of one name never yields the other, and a switch on one
		/// value does not catch the other.
		/// </summary>
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_WRONG_BLOCK_NUMBER_MANAGEMENT_MODE", "FeedbackSafetyTia")]
		ErrWrongBlockNumerManagementMode,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_INVALID_BLOCK_RANGE", "FeedbackSafetyTia")]
		ErrInvalidBlockRange,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_FAST_COMMISSIONING_IS_ACTIVE", "FeedbackSafetyTia")]
		ErrFastCommissioningIsActive,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FAST_COMMISSIONING_FORBIDDEN", "FeedbackFCompiler")]
		ErrFastCommissioningInFullCompileForbidden,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FAST_COMMISSIONING_WRONG_SSV", "FeedbackFCompiler")]
		ErrFastCommCheckWrongSSV,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FAST_COMMISSIONING_CHANGED_UDT_IN_FCOMMUNICATION", "FeedbackFCompiler")]
		ErrFastCommUdtInFCommunicationChanged,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_NEW_ACCESS_IN_FAST_COMMISSIONING_FORBIDDEN", "FeedbackFCompiler")]
		ErrNewFastCommAccessForbidden,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_CLASSIC_SYSTEMDB_AS_USERDB_DETECTED", "FeedbackFCompiler")]
		ErrClassicCompileSystemDBIsUsedAsUserDB,
		[FeedbackMessageMetaAttribute("SFCO_ERR_MULTIPLE_ACK_OP_CALL_WITH_SAME_INSTANCE", "FeedbackFCompiler")]
		ErrMultipleAckOpCallWithSameInstance,
		/// <summary>
		/// ErrRuntimeGroupNameEmpty (526), ErrRuntimeGroupNameNotUnique (527),
		/// ErrRuntimeGroupNameTooLong (528) and ErrTooManyRuntimeGroups (529) are FeedbackSafetyTia
		/// members. RtgLimitHasBeenReached (773), RtgNameExceedsMaximumLength (774),
		/// RtgNameIsNotUnique (775) and RtgNameMustNotBeEmpty (776) are FeedbackFCompiler members
		/// with keys of their own. Each of the eight has its own value, so handling one set by
		/// value leaves the other set untouched.
		/// </summary>
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_RUNTIME_GROUP_NAME_EMPTY", "FeedbackSafetyTia")]
		ErrRuntimeGroupNameEmpty,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_RUNTIME_GROUP_NAME_NOT_UNIQUE", "FeedbackSafetyTia")]
		ErrRuntimeGroupNameNotUnique,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_RUNTIME_GROUP_NAME_TOO_LONG", "FeedbackSafetyTia")]
		ErrRuntimeGroupNameTooLong,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_TOO_MANY_RUNTIME_GROUPS", "FeedbackSafetyTia")]
		ErrTooManyRuntimeGroups,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_RUNTIME_GROUP_INVALID_MAIN_SAFETY_BLOCK", "FeedbackSafetyTia")]
		ErrRuntimeGroupInvalidMainSafetyBlock,
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_FAILSAFE_PROGRAM_INCONSISTENT", "FeedbackSafetyTia")]
		ErrFailsafeProgramInconsistent,
		[FeedbackMessageMetaAttribute("BL_INVALID_BLOCKNAME", "FeedbackBlocklogic")]
		ErrBlInvalidBlockName,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FASTCOMM_NEW_MODULE_ACCESS", "FeedbackFCompiler")]
		ErrFastCommCheckNewModuleAccess,
		[FeedbackMessageMetaAttribute("S7FCO_ERR_FASTCOMM_DELETED_MODULE_ACCESS", "FeedbackFCompiler")]
		ErrFastCommCheckDeletedModuleAccess,
		[FeedbackMessageMetaAttribute("BL_PARSE_10F6", "FeedbackBlocklogic")]
		BL_PARSE_10F6,
		/// <summary>
		/// S7FOPC_BlockIsUsedInMultipleRtgs opens the six OpcFeedback members, values 536 to 541,
		/// each named exactly like its key. They are the only members of that group.
		/// UnusedOpcUaProvider at 799 and S7FOPC_ProviderIsUnused at 537 share a theme in their
		/// names but are separate members in different groups.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FOPC_BlockIsUsedInMultipleRtgs", "OpcFeedback")]
		S7FOPC_BlockIsUsedInMultipleRtgs,
		[FeedbackMessageMetaAttribute("S7FOPC_ProviderIsUnused", "OpcFeedback")]
		S7FOPC_ProviderIsUnused,
		[FeedbackMessageMetaAttribute("S7FOPC_FastCommissioningIncompatible", "OpcFeedback")]
		S7FOPC_FastCommissioningIncompatible,
		[FeedbackMessageMetaAttribute("S7FOPC_SafetyUnitIncompatible", "OpcFeedback")]
		S7FOPC_SafetyUnitIncompatible,
		[FeedbackMessageMetaAttribute("S7FOPC_StationUploadIncompatible", "OpcFeedback")]
		S7FOPC_StationUploadIncompatible,
		[FeedbackMessageMetaAttribute("S7FOPC_ConsistencyErrorInProvider", "OpcFeedback")]
		S7FOPC_ConsistencyErrorInProvider,
		/// <summary>
		/// ErrBaseIdAttributeAlreadySet is the last member without an initializer, so its value 542
		/// comes from its position: 543 members run from ErrNoValidBlockCall down to here. The next
		/// member sets 543 explicitly, so one more implicit member added right here would also get
		/// 543. C# accepts duplicate enum values, and after that ToString of 543 could give either
		/// name. Removing any member above instead shifts this one to 541 and leaves 542 without a
		/// name, so IsDefined(542) turns false.
		/// </summary>
		[FeedbackMessageMetaAttribute("NT_S7F_ERR_BASEID_ATTRIBUTE_ALREADY_SET", "FeedbackSafetyTia")]
		ErrBaseIdAttributeAlreadySet,
		// Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member); each carries its name as the
		// message id of the F-compiler's feedback, as the map over this enum needs one attribute per member.
		[FeedbackMessageMetaAttribute("A_RED_1_ACK_GL_CAN_ONLY_STARTED_ONCE____SAFEcombiPGSRED_1_DOUBLED_IN___0", "FeedbackFCompiler")]
		A_RED_1_ACK_GL_CAN_ONLY_STARTED_ONCE____SAFEcombiPGSRED_1_DOUBLED_IN___0 = 543,
		/// <summary>
		/// AbsoluteAddressingOfStandardDb follows the member at 543, and from here each initializer
		/// is one above the previous, so the explicit block is gapless up to 808. These written-out
		/// values do not move when members are inserted or removed around them, but a repeated
		/// number compiles without complaint. From
		/// A_RED_1_ACK_GL_CAN_ONLY_STARTED_ONCE____SAFEcombiPGSRED_1_DOUBLED_IN___0 down to
		/// WrongOfflineProgramPwd, the names ascend in ordinal string order: digits, then capitals,
		/// then underscore, then lower case. That is why BLOCK_NAME__UnexpectedTypeOne precedes
		/// BaseIdNotSupportedByChosenSsv.
		/// </summary>
		[FeedbackMessageMetaAttribute("AbsoluteAddressingOfStandardDb", "FeedbackFCompiler")]
		AbsoluteAddressingOfStandardDb = 544,
		[FeedbackMessageMetaAttribute("AccessToNonCodedFailsafeIdbParameter", "FeedbackFCompiler")]
		AccessToNonCodedFailsafeIdbParameter = 545,
		[FeedbackMessageMetaAttribute("AckGl_CAN_ONLY_BE_USED_ONCE_PER_RUNTIME_GROUP__IS_CALLED__IN____0", "FeedbackFCompiler")]
		AckGl_CAN_ONLY_BE_USED_ONCE_PER_RUNTIME_GROUP__IS_CALLED__IN____0 = 546,
		[FeedbackMessageMetaAttribute("AnOfflineProgramPwdIsAlreadySet", "FeedbackFCompiler")]
		AnOfflineProgramPwdIsAlreadySet = 547,
		[FeedbackMessageMetaAttribute("ArrayElementAccess", "FeedbackFCompiler")]
		ArrayElementAccess = 548,
		[FeedbackMessageMetaAttribute("ArrayElementAccessBit", "FeedbackFCompiler")]
		ArrayElementAccessBit = 549,
		[FeedbackMessageMetaAttribute("AssignedBlockNotCompiled", "FeedbackFCompiler")]
		AssignedBlockNotCompiled = 550,
		/// <summary>
		/// BLOCK_NAME__UnexpectedTypeOne, with its double underscore, is spelled the same in the
		/// name and in the key, as every explicit member is. Renaming the member alone leaves the
		/// attribute string as it was. Enum.Parse and ToString would then use the new name while
		/// the key keeps the old text, so the two no longer match.
		/// </summary>
		[FeedbackMessageMetaAttribute("BLOCK_NAME__UnexpectedTypeOne", "FeedbackFCompiler")]
		BLOCK_NAME__UnexpectedTypeOne = 551,
		[FeedbackMessageMetaAttribute("BTJ_PIdentHasWronglyUsedFmodule", "FeedbackFCompiler")]
		BTJ_PIdentHasWronglyUsedFmodule = 552,
		[FeedbackMessageMetaAttribute("BTJ_PIdentNotInChannelgroup", "FeedbackFCompiler")]
		BTJ_PIdentNotInChannelgroup = 553,
		[FeedbackMessageMetaAttribute("BTJ_PIdentNotUsedInParamAssignMask", "FeedbackFCompiler")]
		BTJ_PIdentNotUsedInParamAssignMask = 554,
		[FeedbackMessageMetaAttribute("BaseIdNotSupportedByChosenSsv", "FeedbackFCompiler")]
		BaseIdNotSupportedByChosenSsv = 555,
		[FeedbackMessageMetaAttribute("BaseIdNotSupportedByFModule", "FeedbackFCompiler")]
		BaseIdNotSupportedByFModule = 556,
		/// <summary>
		/// Baustein_is_not_initialized_2 (557) and Variable_is_not_initialized (800) share wording
		/// but sit far apart, because this block is ordered by ordinal name and not by meaning. The
		/// trailing _2 is part of the name and the key, not a count. The gap of 243 between the two
		/// values only reflects how many names sort between them.
		/// </summary>
		[FeedbackMessageMetaAttribute("Baustein_is_not_initialized_2", "FeedbackFCompiler")]
		Baustein_is_not_initialized_2 = 557,
		[FeedbackMessageMetaAttribute("BlockInterfaceTooBig", "FeedbackFCompiler")]
		BlockInterfaceTooBig = 558,
		[FeedbackMessageMetaAttribute("BlockIsNotCalled", "FeedbackFCompiler")]
		BlockIsNotCalled = 559,
		[FeedbackMessageMetaAttribute("BlockWithKnowHowProtectionIsUnexpectedlyUnlocked", "FeedbackFCompiler")]
		BlockWithKnowHowProtectionIsUnexpectedlyUnlocked = 560,
		[FeedbackMessageMetaAttribute("BlockWithKnowHowProtectionIsUnlocked", "FeedbackFCompiler")]
		BlockWithKnowHowProtectionIsUnlocked = 561,
		[FeedbackMessageMetaAttribute("BrivobexBlockNotOnline", "FeedbackFCompiler")]
		BrivobexBlockNotOnline = 562,
		[FeedbackMessageMetaAttribute("BuildFromPlatform4FailsafeLibraryFock4Winter2021FileIsMissing", "FeedbackFCompiler")]
		BuildFromPlatform4FailsafeLibraryFock4Winter2021FileIsMissing = 563,
		[FeedbackMessageMetaAttribute("CASE_NOT_IMPLEMENTED", "FeedbackFCompiler")]
		CASE_NOT_IMPLEMENTED = 564,
		[FeedbackMessageMetaAttribute("CC_INCONSISTENT_DEFINED_VALUES___2", "FeedbackFCompiler")]
		CC_INCONSISTENT_DEFINED_VALUES___2 = 565,
		[FeedbackMessageMetaAttribute("CPU_CLOCK_ACCESS01", "FeedbackFCompiler")]
		CPU_CLOCK_ACCESS01 = 566,
		[FeedbackMessageMetaAttribute("CPU_POTENTIALLY_REACHED_NUMBER_REFERENCE_DATA", "FeedbackFCompiler")]
		CPU_POTENTIALLY_REACHED_NUMBER_REFERENCE_DATA = 567,
		[FeedbackMessageMetaAttribute("CallChainCheckMultiInstanceAndFcChainNestingDepthExceeded", "FeedbackFCompiler")]
		CallChainCheckMultiInstanceAndFcChainNestingDepthExceeded = 568,
		[FeedbackMessageMetaAttribute("CallChainCheckSubblockNestingHint", "FeedbackFCompiler")]
		CallChainCheckSubblockNestingHint = 569,
		/// <summary>
		/// CallOfF_ACK_OP_AckIdIsNotConnected (570), CallOfF_ACK_OP_InputIsNotWired (571),
		/// CallOfF_ACK_OP_ParameterMustBeWritten (572), ERROR_ACK_OP_USED_MORE_THAN_ONCE (603) and
		/// the two ParameterAckIdOfF_ACK_OP members at 758 and 759 all use F_ACK_OP wording. The
		/// implicit run already holds ErrFackopInNotUnique (362), ErrFackopInNotWired (363) and
		/// ErrMultipleAckOpCallWithSameInstance (525), with different keys, so both sets coexist.
		/// </summary>
		[FeedbackMessageMetaAttribute("CallOfF_ACK_OP_AckIdIsNotConnected", "FeedbackFCompiler")]
		CallOfF_ACK_OP_AckIdIsNotConnected = 570,
		[FeedbackMessageMetaAttribute("CallOfF_ACK_OP_InputIsNotWired", "FeedbackFCompiler")]
		CallOfF_ACK_OP_InputIsNotWired = 571,
		[FeedbackMessageMetaAttribute("CallOfF_ACK_OP_ParameterMustBeWritten", "FeedbackFCompiler")]
		CallOfF_ACK_OP_ParameterMustBeWritten = 572,
		[FeedbackMessageMetaAttribute("CallingAddInText", "FeedbackFCompiler")]
		CallingAddInText = 573,
		[FeedbackMessageMetaAttribute("CallingBlockNotAllowed", "FeedbackFCompiler")]
		CallingBlockNotAllowed = 574,
		[FeedbackMessageMetaAttribute("CallingMainSafetyBlockNotAllowed", "FeedbackFCompiler")]
		CallingMainSafetyBlockNotAllowed = 575,
		[FeedbackMessageMetaAttribute("CanNotRead_IfhRangePa_VariableName", "FeedbackFCompiler")]
		CanNotRead_IfhRangePa_VariableName = 576,
		[FeedbackMessageMetaAttribute("CanNotWrite_Qp_VariableName", "FeedbackFCompiler")]
		CanNotWrite_Qp_VariableName = 577,
		/// <summary>
		/// CannotCompileFastCommissioning (578), the FastCommissioning members from 667 to 677 and
		/// FullCompileNotPossibleFastCommissioningAktive (683) are FeedbackFCompiler keys named
		/// like their members. The implicit ErrFastCommissioningInFullCompileForbidden at 520 has a
		/// similar wording but the key S7FCO_ERR_FAST_COMMISSIONING_FORBIDDEN, so each of these
		/// values belongs to one key only.
		/// </summary>
		[FeedbackMessageMetaAttribute("CannotCompileFastCommissioning", "FeedbackFCompiler")]
		CannotCompileFastCommissioning = 578,
		[FeedbackMessageMetaAttribute("CheckCallChainNoRecursion", "FeedbackFCompiler")]
		CheckCallChainNoRecursion = 579,
		[FeedbackMessageMetaAttribute("CheckConsistency", "FeedbackFCompiler")]
		CheckConsistency = 580,
		[FeedbackMessageMetaAttribute("CheckPrePostProcessingBlocksError", "FeedbackFCompiler")]
		CheckPrePostProcessingBlocksError = 581,
		[FeedbackMessageMetaAttribute("CodeBlockNotReleased", "FeedbackFCompiler")]
		CodeBlockNotReleased = 582,
		[FeedbackMessageMetaAttribute("CommBlockCallBetweenJumpAndTarget", "FeedbackFCompiler")]
		CommBlockCallBetweenJumpAndTarget = 583,
		[FeedbackMessageMetaAttribute("CompileStackTrace", "FeedbackFCompiler")]
		CompileStackTrace = 584,
		[FeedbackMessageMetaAttribute("CompiledSafetySystemVersionNotMatchingConfiguredFirmwareVersion", "FeedbackFCompiler")]
		CompiledSafetySystemVersionNotMatchingConfiguredFirmwareVersion = 585,
		[FeedbackMessageMetaAttribute("CpuOpcUaNotAllowed", "FeedbackFCompiler")]
		CpuOpcUaNotAllowed = 586,
		[FeedbackMessageMetaAttribute("CpuSaeNotCompatibleWithModuleMessage", "FeedbackFCompiler")]
		CpuSaeNotCompatibleWithModuleMessage = 587,
		[FeedbackMessageMetaAttribute("CpuSystemSoftwareNotCompatibleWithDriverMessage", "FeedbackFCompiler")]
		CpuSystemSoftwareNotCompatibleWithDriverMessage = 588,
		[FeedbackMessageMetaAttribute("DB_ACCESS_NOT_ALLOWED", "FeedbackFCompiler")]
		DB_ACCESS_NOT_ALLOWED = 589,
		[FeedbackMessageMetaAttribute("DB_CALLER_PARENT_ACCESS_NOT_ALLOWED_BUT_GLOBAL", "FeedbackFCompiler")]
		DB_CALLER_PARENT_ACCESS_NOT_ALLOWED_BUT_GLOBAL = 590,
		[FeedbackMessageMetaAttribute("DB_name_incorrect_message", "FeedbackFCompiler")]
		DB_name_incorrect_message = 591,
		[FeedbackMessageMetaAttribute("DF_BLOCK_CALLS_USER_KNOW_HOW_PROTECTED_BLOCK", "FeedbackFCompiler")]
		DF_BLOCK_CALLS_USER_KNOW_HOW_PROTECTED_BLOCK = 592,
		[FeedbackMessageMetaAttribute("DP_DP_ID_IS_ACCESSED_VIA_VARIABLE", "FeedbackFCompiler")]
		DP_DP_ID_IS_ACCESSED_VIA_VARIABLE = 593,
		[FeedbackMessageMetaAttribute("DP_DP_ID_NOT_STRUCTURED_OR_FAILSAFE_TAG", "FeedbackFCompiler")]
		DP_DP_ID_NOT_STRUCTURED_OR_FAILSAFE_TAG = 594,
		[FeedbackMessageMetaAttribute("DataTypeForMultipleArraysCouldNotBeCreated", "FeedbackFCompiler")]
		DataTypeForMultipleArraysCouldNotBeCreated = 595,
		[FeedbackMessageMetaAttribute("DataTypeNotAllowed", "FeedbackFCompiler")]
		DataTypeNotAllowed = 596,
		[FeedbackMessageMetaAttribute("DifferentDataTypeInFSafeRange", "FeedbackFCompiler")]
		DifferentDataTypeInFSafeRange = 597,
		[FeedbackMessageMetaAttribute("DirectDbAccessOfCalledInstanceIsNotAllowed", "FeedbackFCompiler")]
		DirectDbAccessOfCalledInstanceIsNotAllowed = 598,
		[FeedbackMessageMetaAttribute("DirectPerAccNotAllowed", "FeedbackFCompiler")]
		DirectPerAccNotAllowed = 599,
		[FeedbackMessageMetaAttribute("DriverIdbNumberRangeExceeded", "FeedbackFCompiler")]
		DriverIdbNumberRangeExceeded = 600,
		[FeedbackMessageMetaAttribute("DriverSafetyIdbOfAnotherRuntimeGroup", "FeedbackFCompiler")]
		DriverSafetyIdbOfAnotherRuntimeGroup = 601,
		/// <summary>
		/// EMPTY_BLOCK, like its upper-case neighbours ERROR_ACK_OP_USED_MORE_THAN_ONCE and
		/// ERROR_CONVERSION_NOT_SUPPORTED, sorts ahead of EnWiredNotAllowed. In ordinal order every
		/// capital letter comes before any lower-case one, so the all-capital names in each
		/// initial-letter section precede the mixed-case ones.
		/// </summary>
		[FeedbackMessageMetaAttribute("EMPTY_BLOCK", "FeedbackFCompiler")]
		EMPTY_BLOCK = 602,
		[FeedbackMessageMetaAttribute("ERROR_ACK_OP_USED_MORE_THAN_ONCE", "FeedbackFCompiler")]
		ERROR_ACK_OP_USED_MORE_THAN_ONCE = 603,
		[FeedbackMessageMetaAttribute("ERROR_CONVERSION_NOT_SUPPORTED", "FeedbackFCompiler")]
		ERROR_CONVERSION_NOT_SUPPORTED = 604,
		/// <summary>
		/// ERROR_CONVERSION_ONLY_ALLOWED_WITH_ENO (605) matches the wording of
		/// ErrConverterOnlyAllowedWithEno (73), whose key is
		/// S7FCO_ERR_CONVERTER_ONLY_ALLOWED_WITH_ENO. The two keys differ, so the 532 between their
		/// values separates two messages, not one message known by two names.
		/// </summary>
		[FeedbackMessageMetaAttribute("ERROR_CONVERSION_ONLY_ALLOWED_WITH_ENO", "FeedbackFCompiler")]
		ERROR_CONVERSION_ONLY_ALLOWED_WITH_ENO = 605,
		[FeedbackMessageMetaAttribute("ERROR_DB_ACK_GL_NOT_USEABLE", "FeedbackFCompiler")]
		ERROR_DB_ACK_GL_NOT_USEABLE = 606,
		[FeedbackMessageMetaAttribute("ERROR_IN_USED_INSTANCE_DATA_BLOCK_UNCALLED_FUNCTION_BLOCK", "FeedbackFCompiler")]
		ERROR_IN_USED_INSTANCE_DATA_BLOCK_UNCALLED_FUNCTION_BLOCK = 607,
		[FeedbackMessageMetaAttribute("ERROR_WIRING_UNRESOLVED_TYPE_CLASS_TO", "FeedbackFCompiler")]
		ERROR_WIRING_UNRESOLVED_TYPE_CLASS_TO = 608,
		[FeedbackMessageMetaAttribute("ERROR_WIRING_WRONG_TYPE", "FeedbackFCompiler")]
		ERROR_WIRING_WRONG_TYPE = 609,
		/// <summary>
		/// EnWiredNotAllowed (610) and EnoWiredNotAllowed (615) have counterparts in wording at
		/// ErrEnInputNotAllowed (71) and ErrEnoOutputNotAllowed (72), but neither pair shares a
		/// key. Between the two explicit members, the four EngineeringFailSafe names at 611 to 614
		/// sort in, because g sorts before o in EnoWired.
		/// </summary>
		[FeedbackMessageMetaAttribute("EnWiredNotAllowed", "FeedbackFCompiler")]
		EnWiredNotAllowed = 610,
		[FeedbackMessageMetaAttribute("EngineeringFailSafeAssignmentDifferentAliasTable", "FeedbackFCompiler")]
		EngineeringFailSafeAssignmentDifferentAliasTable = 611,
		[FeedbackMessageMetaAttribute("EngineeringFailSafeInvalidFCPU", "FeedbackFCompiler")]
		EngineeringFailSafeInvalidFCPU = 612,
		[FeedbackMessageMetaAttribute("EngineeringFailSafeNoValidLicence", "FeedbackFCompiler")]
		EngineeringFailSafeNoValidLicence = 613,
		[FeedbackMessageMetaAttribute("EngineeringFailSafeUnsupportedOperation", "FeedbackFCompiler")]
		EngineeringFailSafeUnsupportedOperation = 614,
		[FeedbackMessageMetaAttribute("EnoWiredNotAllowed", "FeedbackFCompiler")]
		EnoWiredNotAllowed = 615,
		/// <summary>
		/// Error71, value 616, carries digits in its name that are not its value; 71 is the value
		/// of ErrEnInputNotAllowed. Digits inside explicit names, as in FB02 (619) and FPG0415
		/// (642), are part of the text and have no bearing on the integer. Under the ordinal sort,
		/// Error71 precedes ErrorLibraryBlockMissingInFailsafeLibraryInstallation because 7 sorts
		/// before L.
		/// </summary>
		[FeedbackMessageMetaAttribute("Error71", "FeedbackFCompiler")]
		Error71 = 616,
		[FeedbackMessageMetaAttribute("ErrorLibraryBlockMissingInFailsafeLibraryInstallation", "FeedbackFCompiler")]
		ErrorLibraryBlockMissingInFailsafeLibraryInstallation = 617,
		[FeedbackMessageMetaAttribute("FAILSAFE_CRC_ID_CONSISTENCY_CHANGES", "FeedbackFCompiler")]
		FAILSAFE_CRC_ID_CONSISTENCY_CHANGES = 618,
		[FeedbackMessageMetaAttribute("FB02", "FeedbackFCompiler")]
		FB02 = 619,
		[FeedbackMessageMetaAttribute("FB_CompileRecreateMissingObject", "FeedbackFCompiler")]
		FB_CompileRecreateMissingObject = 620,
		[FeedbackMessageMetaAttribute("FB_Header_SoftwareInterface", "FeedbackFCompiler")]
		FB_Header_SoftwareInterface = 621,
		[FeedbackMessageMetaAttribute("FBlockKHProtectedAndUnLockedButNotCalled", "FeedbackFCompiler")]
		FBlockKHProtectedAndUnLockedButNotCalled = 622,
		[FeedbackMessageMetaAttribute("FBlockWithHWObjectNotFoundMessage", "FeedbackFCompiler")]
		FBlockWithHWObjectNotFoundMessage = 623,
		[FeedbackMessageMetaAttribute("FCO_ERR_LOCALDATA_MISSING", "FeedbackFCompiler")]
		FCO_ERR_LOCALDATA_MISSING = 624,
		[FeedbackMessageMetaAttribute("FCO_ERR_PROXY_MISSING", "FeedbackFCompiler")]
		FCO_ERR_PROXY_MISSING = 625,
		[FeedbackMessageMetaAttribute("FCT_NO_IDB_OF_COMMBLOCK_CALL", "FeedbackFCompiler")]
		FCT_NO_IDB_OF_COMMBLOCK_CALL = 626,
		[FeedbackMessageMetaAttribute("FCT_PARAM_OUTPUT_IS_NOT_ALLOWED", "FeedbackFCompiler")]
		FCT_PARAM_OUTPUT_IS_NOT_ALLOWED = 627,
		[FeedbackMessageMetaAttribute("FCT_SEND_MSG_AFTER_RETURN", "FeedbackFCompiler")]
		FCT_SEND_MSG_AFTER_RETURN = 628,
		[FeedbackMessageMetaAttribute("FCT_UNWIRED_FOR_DP_DP_ID", "FeedbackFCompiler")]
		FCT_UNWIRED_FOR_DP_DP_ID = 629,
		/// <summary>
		/// FCommunicationCoverMissingInstance (630) through FCommunicationWithoutReintegration
		/// (635) are explicit FeedbackFCompiler members with keys equal to their names.
		/// FCommunicationNotUsed at 632, for example, is separate from WarnFCommunicationNotUsed at
		/// 473, whose key begins SFCO_WARN_. The shared words do not tie the two values together.
		/// </summary>
		[FeedbackMessageMetaAttribute("FCommunicationCoverMissingInstance", "FeedbackFCompiler")]
		FCommunicationCoverMissingInstance = 630,
		[FeedbackMessageMetaAttribute("FCommunicationMissingUdt", "FeedbackFCompiler")]
		FCommunicationMissingUdt = 631,
		[FeedbackMessageMetaAttribute("FCommunicationNotUsed", "FeedbackFCompiler")]
		FCommunicationNotUsed = 632,
		[FeedbackMessageMetaAttribute("FCommunicationUdtNotCompliant", "FeedbackFCompiler")]
		FCommunicationUdtNotCompliant = 633,
		[FeedbackMessageMetaAttribute("FCommunicationUsedMultipleRuntimegroups", "FeedbackFCompiler")]
		FCommunicationUsedMultipleRuntimegroups = 634,
		[FeedbackMessageMetaAttribute("FCommunicationWithoutReintegration", "FeedbackFCompiler")]
		FCommunicationWithoutReintegration = 635,
		[FeedbackMessageMetaAttribute("FCompiler_BlockRenameWithReferences", "FeedbackFCompiler")]
		FCompiler_BlockRenameWithReferences = 636,
		[FeedbackMessageMetaAttribute("FEEDBACK_MSG_NO_FREE_SYSTEM_BLOCK", "FeedbackFCompiler")]
		FEEDBACK_MSG_NO_FREE_SYSTEM_BLOCK = 637,
		[FeedbackMessageMetaAttribute("FEEDBACK_MSG_OVERHEAD_TOO_BIG", "FeedbackFCompiler")]
		FEEDBACK_MSG_OVERHEAD_TOO_BIG = 638,
		[FeedbackMessageMetaAttribute("FF_RS_SR_SameLabel", "FeedbackFCompiler")]
		FF_RS_SR_SameLabel = 639,
		[FeedbackMessageMetaAttribute("FM_F_FUNCTION_BLOCK_NOT_FOUND_IN_LIBRARY", "FeedbackFCompiler")]
		FM_F_FUNCTION_BLOCK_NOT_FOUND_IN_LIBRARY = 640,
		[FeedbackMessageMetaAttribute("FPBFShallHaveOnlyInputParameters", "FeedbackFCompiler")]
		FPBFShallHaveOnlyInputParameters = 641,
		[FeedbackMessageMetaAttribute("FPG0415", "FeedbackFCompiler")]
		FPG0415 = 642,
		[FeedbackMessageMetaAttribute("FSection_Check_CheckForConflictPLCHWAndFOBject", "FeedbackFCompiler")]
		FSection_Check_CheckForConflictPLCHWAndFOBject = 643,
		[FeedbackMessageMetaAttribute("FSection_Check_ExplicitFBlockInReservedBlkArea", "FeedbackFCompiler")]
		FSection_Check_ExplicitFBlockInReservedBlkArea = 644,
		[FeedbackMessageMetaAttribute("F_CI_ALARM_BLOCK_INTERFACE_UPDATE_INCOMPATIBLE", "FeedbackFCompiler")]
		F_CI_ALARM_BLOCK_INTERFACE_UPDATE_INCOMPATIBLE = 645,
		[FeedbackMessageMetaAttribute("F_CI_ALARM_SMALLER_GREATER", "FeedbackFCompiler")]
		F_CI_ALARM_SMALLER_GREATER = 646,
		[FeedbackMessageMetaAttribute("F_CODE_BLOCK_PROGRAMMING_LANGUAGE_NOT_ALLOWED", "FeedbackFCompiler")]
		F_CODE_BLOCK_PROGRAMMING_LANGUAGE_NOT_ALLOWED = 647,
		[FeedbackMessageMetaAttribute("F_CODE_BLOCK_USAGES_FAIL_SAFE_IO_CHANNEL_WARNING", "FeedbackFCompiler")]
		F_CODE_BLOCK_USAGES_FAIL_SAFE_IO_CHANNEL_WARNING = 648,
		[FeedbackMessageMetaAttribute("F_CODE_BLOCK_USAGES_MIXED_FAIL_SAFE_AND_STANDARD_IO", "FeedbackFCompiler")]
		F_CODE_BLOCK_USAGES_MIXED_FAIL_SAFE_AND_STANDARD_IO = 649,
		[FeedbackMessageMetaAttribute("F_CODE_BLOCK_USAGES_MIXED_FAIL_SAFE_AND_STANDARD_IO_IN_UDT", "FeedbackFCompiler")]
		F_CODE_BLOCK_USAGES_MIXED_FAIL_SAFE_AND_STANDARD_IO_IN_UDT = 650,
		[FeedbackMessageMetaAttribute("F_CODE_BLOCK_USAGES_PARTIAL_READWRITE_AT_SAME_ADDRESS", "FeedbackFCompiler")]
		F_CODE_BLOCK_USAGES_PARTIAL_READWRITE_AT_SAME_ADDRESS = 651,
		[FeedbackMessageMetaAttribute("F_CODE_BLOCK_USAGES_READWRITE_DECLARED_OUTPUT", "FeedbackFCompiler")]
		F_CODE_BLOCK_USAGES_READWRITE_DECLARED_OUTPUT = 652,
		[FeedbackMessageMetaAttribute("F_CODE_BLOCK_USAGES_READWRITE_INPUT", "FeedbackFCompiler")]
		F_CODE_BLOCK_USAGES_READWRITE_INPUT = 653,
		[FeedbackMessageMetaAttribute("F_CODE_BLOCK_USAGES_READWRITE_MEMORY", "FeedbackFCompiler")]
		F_CODE_BLOCK_USAGES_READWRITE_MEMORY = 654,
		[FeedbackMessageMetaAttribute("F_CODE_BLOCK_USAGES_READWRITE_WRITE_MEMORY", "FeedbackFCompiler")]
		F_CODE_BLOCK_USAGES_READWRITE_WRITE_MEMORY = 655,
		[FeedbackMessageMetaAttribute("F_Mod_UdtNotCompatible", "FeedbackFCompiler")]
		F_Mod_UdtNotCompatible = 656,
		[FeedbackMessageMetaAttribute("F_OPENNESS_LOAD_FORBIDDEN", "FeedbackFCompiler")]
		F_OPENNESS_LOAD_FORBIDDEN = 657,
		[FeedbackMessageMetaAttribute("F_Object_is_faulty_message", "FeedbackFCompiler")]
		F_Object_is_faulty_message = 658,
		[FeedbackMessageMetaAttribute("F_VARIABLE_NAMES_TOO_LONG", "FeedbackFCompiler")]
		F_VARIABLE_NAMES_TOO_LONG = 659,
		[FeedbackMessageMetaAttribute("F_VARIABLE_NAME_RESERVED", "FeedbackFCompiler")]
		F_VARIABLE_NAME_RESERVED = 660,
		[FeedbackMessageMetaAttribute("FailSafe_GlobalIdbAccess", "FeedbackFCompiler")]
		FailSafe_GlobalIdbAccess = 661,
		[FeedbackMessageMetaAttribute("FailSafe__GlobalMemberAccess_NaffCall", "FeedbackFCompiler")]
		FailSafe__GlobalMemberAccess_NaffCall = 662,
		[FeedbackMessageMetaAttribute("FailSafe__VariableUsedAlreadyAsOutputOfRcvBlock", "FeedbackFCompiler")]
		FailSafe__VariableUsedAlreadyAsOutputOfRcvBlock = 663,
		[FeedbackMessageMetaAttribute("FailSafe__identAsArrayIndex_ReadAccessWarning", "FeedbackFCompiler")]
		FailSafe__identAsArrayIndex_ReadAccessWarning = 664,
		[FeedbackMessageMetaAttribute("FailSafe__identAsArrayIndex_ReadWriteAccessError", "FeedbackFCompiler")]
		FailSafe__identAsArrayIndex_ReadWriteAccessError = 665,
		[FeedbackMessageMetaAttribute("Fail_NoRigthsForCommand", "FeedbackFCompiler")]
		Fail_NoRigthsForCommand = 666,
		[FeedbackMessageMetaAttribute("FastCommissioningBecauseOpcUaInUse", "FeedbackFCompiler")]
		FastCommissioningBecauseOpcUaInUse = 667,
		[FeedbackMessageMetaAttribute("FastCommissioningBlockMayNotAccessCommunicationBlock", "FeedbackFCompiler")]
		FastCommissioningBlockMayNotAccessCommunicationBlock = 668,
		[FeedbackMessageMetaAttribute("FastCommissioningCheckChangedDisplayVersion", "FeedbackFCompiler")]
		FastCommissioningCheckChangedDisplayVersion = 669,
		[FeedbackMessageMetaAttribute("FastCommissioningCheckMissingFobCall", "FeedbackFCompiler")]
		FastCommissioningCheckMissingFobCall = 670,
		[FeedbackMessageMetaAttribute("FastCommissioningCommunicationHasBeenChangedWithIncompatibility", "FeedbackFCompiler")]
		FastCommissioningCommunicationHasBeenChangedWithIncompatibility = 671,
		[FeedbackMessageMetaAttribute("FastCommissioningFioModuleDeleted", "FeedbackFCompiler")]
		FastCommissioningFioModuleDeleted = 672,
		[FeedbackMessageMetaAttribute("FastCommissioningFioModuleHasChanged", "FeedbackFCompiler")]
		FastCommissioningFioModuleHasChanged = 673,
		[FeedbackMessageMetaAttribute("FastCommissioningIsAvailable", "FeedbackFCompiler")]
		FastCommissioningIsAvailable = 674,
		[FeedbackMessageMetaAttribute("FastCommissioningNotApplyableChangeError", "FeedbackFCompiler")]
		FastCommissioningNotApplyableChangeError = 675,
		[FeedbackMessageMetaAttribute("FastCommissioningNotApplyableChangeError2", "FeedbackFCompiler")]
		FastCommissioningNotApplyableChangeError2 = 676,
		[FeedbackMessageMetaAttribute("FastCommissioningNotApplyableChangeError3", "FeedbackFCompiler")]
		FastCommissioningNotApplyableChangeError3 = 677,
		[FeedbackMessageMetaAttribute("FeatureIsMissingWarningSHBlocksRemoved", "FeedbackFCompiler")]
		FeatureIsMissingWarningSHBlocksRemoved = 678,
		[FeedbackMessageMetaAttribute("FobWithSynchronousCycleNotAllowed", "FeedbackFCompiler")]
		FobWithSynchronousCycleNotAllowed = 679,
		[FeedbackMessageMetaAttribute("FormulateFailsafeProgram", "FeedbackFCompiler")]
		FormulateFailsafeProgram = 680,
		[FeedbackMessageMetaAttribute("FormulateRuntimeGroup", "FeedbackFCompiler")]
		FormulateRuntimeGroup = 681,
		[FeedbackMessageMetaAttribute("FpdaModuleOfDeprecatedTypeIncompatible", "FeedbackFCompiler")]
		FpdaModuleOfDeprecatedTypeIncompatible = 682,
		[FeedbackMessageMetaAttribute("FullCompileNotPossibleFastCommissioningAktive", "FeedbackFCompiler")]
		FullCompileNotPossibleFastCommissioningAktive = 683,
		[FeedbackMessageMetaAttribute("FunctionNotAvailableWithUmac", "FeedbackFCompiler")]
		FunctionNotAvailableWithUmac = 684,
		[FeedbackMessageMetaAttribute("FunctionNotPermittedForThisSafetyProgram", "FeedbackFCompiler")]
		FunctionNotPermittedForThisSafetyProgram = 685,
		[FeedbackMessageMetaAttribute("GLOBAL_ACCESS_TO_DB_CALLED_IN_OTHER_FUNCTIONS", "FeedbackFCompiler")]
		GLOBAL_ACCESS_TO_DB_CALLED_IN_OTHER_FUNCTIONS = 686,
		[FeedbackMessageMetaAttribute("GeneralPropertiesConfigNotMatchingEsd", "FeedbackFCompiler")]
		GeneralPropertiesConfigNotMatchingEsd = 687,
		[FeedbackMessageMetaAttribute("Global_variable_used_in_different_F_runtime_group", "FeedbackFCompiler")]
		Global_variable_used_in_different_F_runtime_group = 688,
		[FeedbackMessageMetaAttribute("HARDWARE_IDENTIFIER_NOT_EXISTING", "FeedbackFCompiler")]
		HARDWARE_IDENTIFIER_NOT_EXISTING = 689,
		[FeedbackMessageMetaAttribute("IDS_CMP_SRC_POS_NET", "FeedbackFCompiler")]
		IDS_CMP_SRC_POS_NET = 690,
		[FeedbackMessageMetaAttribute("INPUT_FOR_FSEND_RCV_MUST_BE_PLAIN", "FeedbackFCompiler")]
		INPUT_FOR_FSEND_RCV_MUST_BE_PLAIN = 691,
		[FeedbackMessageMetaAttribute("INSTANCE_DB_NOT_ALLOWED_IN_UDT", "FeedbackFCompiler")]
		INSTANCE_DB_NOT_ALLOWED_IN_UDT = 692,
		[FeedbackMessageMetaAttribute("IOLegacyModuleInSafetysystemversion", "FeedbackFCompiler")]
		IOLegacyModuleInSafetysystemversion = 693,
		[FeedbackMessageMetaAttribute("IncompatibleLibraryFunctionBlockVersionUsed", "FeedbackFCompiler")]
		IncompatibleLibraryFunctionBlockVersionUsed = 694,
		[FeedbackMessageMetaAttribute("IncompatibleSafetySystemVersionForConfiguredFirmareVersion", "FeedbackFCompiler")]
		IncompatibleSafetySystemVersionForConfiguredFirmareVersion = 695,
		[FeedbackMessageMetaAttribute("InputWriteAccess", "FeedbackFCompiler")]
		InputWriteAccess = 696,
		[FeedbackMessageMetaAttribute("InvalidEdgeVariable", "FeedbackFCompiler")]
		InvalidEdgeVariable = 697,
		[FeedbackMessageMetaAttribute("InvalidFobInRuntimegroup", "FeedbackFCompiler")]
		InvalidFobInRuntimegroup = 698,
		[FeedbackMessageMetaAttribute("InvalidGatetypeAssignment", "FeedbackFCompiler")]
		InvalidGatetypeAssignment = 699,
		[FeedbackMessageMetaAttribute("InvalidInstanceDataBlock", "FeedbackFCompiler")]
		InvalidInstanceDataBlock = 700,
		[FeedbackMessageMetaAttribute("InvalidMainSafetyConfigurationInRuntimegroup", "FeedbackFCompiler")]
		InvalidMainSafetyConfigurationInRuntimegroup = 701,
		[FeedbackMessageMetaAttribute("InvalidProjectCompatibility", "FeedbackFCompiler")]
		InvalidProjectCompatibility = 702,
		[FeedbackMessageMetaAttribute("InvalidSafetySystemVersionForApi", "FeedbackFCompiler")]
		InvalidSafetySystemVersionForApi = 703,
		[FeedbackMessageMetaAttribute("InvalidSerialNumberAfterConversion", "FeedbackFCompiler")]
		InvalidSerialNumberAfterConversion = 704,
		[FeedbackMessageMetaAttribute("InvalidStandardFunctionBlock", "FeedbackFCompiler")]
		InvalidStandardFunctionBlock = 705,
		[FeedbackMessageMetaAttribute("Invalid_use_for_variable", "FeedbackFCompiler")]
		Invalid_use_for_variable = 706,
		[FeedbackMessageMetaAttribute("Invalid_use_for_variable_rosAccess_and_messages_blocked", "FeedbackFCompiler")]
		Invalid_use_for_variable_rosAccess_and_messages_blocked = 707,
		[FeedbackMessageMetaAttribute("KhpCodeBlocksInCpuAreInconsistent", "FeedbackFCompiler")]
		KhpCodeBlocksInCpuAreInconsistent = 708,
		[FeedbackMessageMetaAttribute("LOCAL_DATA_TOO_LARGE", "FeedbackFCompiler")]
		LOCAL_DATA_TOO_LARGE = 709,
		[FeedbackMessageMetaAttribute("LocalDataWillExceedAvailableMemory", "FeedbackFCompiler")]
		LocalDataWillExceedAvailableMemory = 710,
		/// <summary>
		/// MSG1210 (711) and the M_ members after it follow ordinal order. That order puts M_10114
		/// (712) before M_10121 (713) and so on up to M_10369 (724). M_KHP_BLOCK_WITHOUT_CALL (725)
		/// follows them because a digit sorts before a capital letter. MSG1210 precedes the whole
		/// M_ run because S sorts before the underscore.
		/// </summary>
		[FeedbackMessageMetaAttribute("MSG1210", "FeedbackFCompiler")]
		MSG1210 = 711,
		[FeedbackMessageMetaAttribute("M_10114", "FeedbackFCompiler")]
		M_10114 = 712,
		[FeedbackMessageMetaAttribute("M_10121", "FeedbackFCompiler")]
		M_10121 = 713,
		[FeedbackMessageMetaAttribute("M_10133", "FeedbackFCompiler")]
		M_10133 = 714,
		[FeedbackMessageMetaAttribute("M_10163", "FeedbackFCompiler")]
		M_10163 = 715,
		[FeedbackMessageMetaAttribute("M_10164", "FeedbackFCompiler")]
		M_10164 = 716,
		[FeedbackMessageMetaAttribute("M_10270", "FeedbackFCompiler")]
		M_10270 = 717,
		[FeedbackMessageMetaAttribute("M_10343", "FeedbackFCompiler")]
		M_10343 = 718,
		[FeedbackMessageMetaAttribute("M_10364", "FeedbackFCompiler")]
		M_10364 = 719,
		[FeedbackMessageMetaAttribute("M_10365", "FeedbackFCompiler")]
		M_10365 = 720,
		[FeedbackMessageMetaAttribute("M_10366", "FeedbackFCompiler")]
		M_10366 = 721,
		[FeedbackMessageMetaAttribute("M_10367", "FeedbackFCompiler")]
		M_10367 = 722,
		[FeedbackMessageMetaAttribute("M_10368", "FeedbackFCompiler")]
		M_10368 = 723,
		[FeedbackMessageMetaAttribute("M_10369", "FeedbackFCompiler")]
		M_10369 = 724,
		[FeedbackMessageMetaAttribute("M_KHP_BLOCK_WITHOUT_CALL", "FeedbackFCompiler")]
		M_KHP_BLOCK_WITHOUT_CALL = 725,
		[FeedbackMessageMetaAttribute("M_KHP_CONSISTENCY_REQUIRED", "FeedbackFCompiler")]
		M_KHP_CONSISTENCY_REQUIRED = 726,
		[FeedbackMessageMetaAttribute("MainSafetyBlockDuplicated", "FeedbackFCompiler")]
		MainSafetyBlockDuplicated = 727,
		[FeedbackMessageMetaAttribute("MainSafetyBlockMustNotBeEmpty", "FeedbackFCompiler")]
		MainSafetyBlockMustNotBeEmpty = 728,
		[FeedbackMessageMetaAttribute("MainSafetyIdbIsInvalid", "FeedbackFCompiler")]
		MainSafetyIdbIsInvalid = 729,
		[FeedbackMessageMetaAttribute("MaximumNumberOfRuntimegroupsError", "FeedbackFCompiler")]
		MaximumNumberOfRuntimegroupsError = 730,
		[FeedbackMessageMetaAttribute("MissingPackageS7OPC", "FeedbackFCompiler")]
		MissingPackageS7OPC = 731,
		[FeedbackMessageMetaAttribute("ModuleStructureNotSupported", "FeedbackFCompiler")]
		ModuleStructureNotSupported = 732,
		[FeedbackMessageMetaAttribute("ModuleXAckReiIsMissing", "FeedbackFCompiler")]
		ModuleXAckReiIsMissing = 733,
		[FeedbackMessageMetaAttribute("ModuleXIsNotInUse", "FeedbackFCompiler")]
		ModuleXIsNotInUse = 734,
		/// <summary>
		/// NAN, value 735, is only an enum name and has no tie to double.NaN. Enum.Parse("NaN")
		/// without ignoreCase does not find it, because name matching is case-sensitive.
		/// NO_GSD_DEVICE_INSIDE_S7_1500 at 736 follows it, since A sorts before O.
		/// </summary>
		[FeedbackMessageMetaAttribute("NAN", "FeedbackFCompiler")]
		NAN = 735,
		[FeedbackMessageMetaAttribute("NO_GSD_DEVICE_INSIDE_S7_1500", "FeedbackFCompiler")]
		NO_GSD_DEVICE_INSIDE_S7_1500 = 736,
		[FeedbackMessageMetaAttribute("NecessaryCompilerInstructionNotSelected", "FeedbackFCompiler")]
		NecessaryCompilerInstructionNotSelected = 737,
		[FeedbackMessageMetaAttribute("NecessaryFCompilerInstructionNotSelected", "FeedbackFCompiler")]
		NecessaryFCompilerInstructionNotSelected = 738,
		[FeedbackMessageMetaAttribute("NoChangesDuringFCompile", "FeedbackFCompiler")]
		NoChangesDuringFCompile = 739,
		[FeedbackMessageMetaAttribute("NoFCommunicationsSupport", "FeedbackFCompiler")]
		NoFCommunicationsSupport = 740,
		[FeedbackMessageMetaAttribute("NoFreeBlocknumbers", "FeedbackFCompiler")]
		NoFreeBlocknumbers = 741,
		[FeedbackMessageMetaAttribute("NoNumberForBlockAvailable", "FeedbackFCompiler")]
		NoNumberForBlockAvailable = 742,
		[FeedbackMessageMetaAttribute("NoOfflineProgramPwdIsSet", "FeedbackFCompiler")]
		NoOfflineProgramPwdIsSet = 743,
		[FeedbackMessageMetaAttribute("NoValidRuntimegroupConfigured", "FeedbackFCompiler")]
		NoValidRuntimegroupConfigured = 744,
		[FeedbackMessageMetaAttribute("NonCorrespondingInstanceDBs", "FeedbackFCompiler")]
		NonCorrespondingInstanceDBs = 745,
		[FeedbackMessageMetaAttribute("NotSupportedMixedFModuleCollision", "FeedbackFCompiler")]
		NotSupportedMixedFModuleCollision = 746,
		[FeedbackMessageMetaAttribute("Not_F_Block", "FeedbackFCompiler")]
		Not_F_Block = 747,
		/// <summary>
		/// OPCEXT_COMPILE_STATION_UPLOADENABLED___4 (748) and
		/// OPCEXT_OPCUA_CANNOT_SET_OBJECT_IDENTIFICATION___2 (749) end in triple underscores and a
		/// digit that belong to the name and the key. They are distinct from
		/// S7FOPC_StationUploadIncompatible (540), which sits in OpcFeedback rather than
		/// FeedbackFCompiler and has its own key.
		/// </summary>
		[FeedbackMessageMetaAttribute("OPCEXT_COMPILE_STATION_UPLOADENABLED___4", "FeedbackFCompiler")]
		OPCEXT_COMPILE_STATION_UPLOADENABLED___4 = 748,
		[FeedbackMessageMetaAttribute("OPCEXT_OPCUA_CANNOT_SET_OBJECT_IDENTIFICATION___2", "FeedbackFCompiler")]
		OPCEXT_OPCUA_CANNOT_SET_OBJECT_IDENTIFICATION___2 = 749,
		[FeedbackMessageMetaAttribute("OfflineProgramPwdIsTooLong", "FeedbackFCompiler")]
		OfflineProgramPwdIsTooLong = 750,
		[FeedbackMessageMetaAttribute("OfflineProgramPwdModificationsNotAllowed", "FeedbackFCompiler")]
		OfflineProgramPwdModificationsNotAllowed = 751,
		[FeedbackMessageMetaAttribute("OperandOfWrongTypeUsed", "FeedbackFCompiler")]
		OperandOfWrongTypeUsed = 752,
		[FeedbackMessageMetaAttribute("OpnsSafetyObjectsCouldNotBeImported", "FeedbackFCompiler")]
		OpnsSafetyObjectsCouldNotBeImported = 753,
		[FeedbackMessageMetaAttribute("OutputReadAccess", "FeedbackFCompiler")]
		OutputReadAccess = 754,
		[FeedbackMessageMetaAttribute("PARAM_IDENT_SYMBOL_UNEQUAL", "FeedbackFCompiler")]
		PARAM_IDENT_SYMBOL_UNEQUAL = 755,
		[FeedbackMessageMetaAttribute("PLUS_FMake_UserKnowHowProtection_RemoveKnowHowProtection", "FeedbackFCompiler")]
		PLUS_FMake_UserKnowHowProtection_RemoveKnowHowProtection = 756,
		[FeedbackMessageMetaAttribute("PLUS_FMake_UserKnowHowProtection_UnlockNeeded", "FeedbackFCompiler")]
		PLUS_FMake_UserKnowHowProtection_UnlockNeeded = 757,
		[FeedbackMessageMetaAttribute("ParameterAckIdOfF_ACK_OP_IsConstantOrMustBeOutput", "FeedbackFCompiler")]
		ParameterAckIdOfF_ACK_OP_IsConstantOrMustBeOutput = 758,
		[FeedbackMessageMetaAttribute("ParameterAckIdOfF_ACK_OP_NotInRange", "FeedbackFCompiler")]
		ParameterAckIdOfF_ACK_OP_NotInRange = 759,
		[FeedbackMessageMetaAttribute("PeripheryAccessInFobWithNonMatchingOb", "FeedbackFCompiler")]
		PeripheryAccessInFobWithNonMatchingOb = 760,
		[FeedbackMessageMetaAttribute("PeripheryAccessInMultibleRuntimegroups", "FeedbackFCompiler")]
		PeripheryAccessInMultibleRuntimegroups = 761,
		[FeedbackMessageMetaAttribute("PeripheryAccessInMultibleRuntimegroupsWithNonMultiplexedModule", "FeedbackFCompiler")]
		PeripheryAccessInMultibleRuntimegroupsWithNonMultiplexedModule = 762,
		[FeedbackMessageMetaAttribute("PrintingError", "FeedbackFCompiler")]
		PrintingError = 763,
		[FeedbackMessageMetaAttribute("ProtectedBlockUncopiedInvalidIdbBlocksOnPlain", "FeedbackFCompiler")]
		ProtectedBlockUncopiedInvalidIdbBlocksOnPlain = 764,
		[FeedbackMessageMetaAttribute("ProtectedBlockUncopiedInvalidIdbBlocksOnProtected", "FeedbackFCompiler")]
		ProtectedBlockUncopiedInvalidIdbBlocksOnProtected = 765,
		/// <summary>
		/// RTG_CYCLETIME_EXCEEDED (766) through RTG_MAX_RTG_CYCLETIME (770) are five
		/// FeedbackFCompiler keys named like their members. The implicit cycle time members,
		/// ErrSafetyCallerCycletime (395), WarnSafetyCallerCycletime (396) and
		/// WarnSafetyWarnVsMaxcycletime (397), use other keys. A value in one set never stands for
		/// a message in the other.
		/// </summary>
		[FeedbackMessageMetaAttribute("RTG_CYCLETIME_EXCEEDED", "FeedbackFCompiler")]
		RTG_CYCLETIME_EXCEEDED = 766,
		[FeedbackMessageMetaAttribute("RTG_CYCLETIME_EXCEEDED_WARNING_SETTING", "FeedbackFCompiler")]
		RTG_CYCLETIME_EXCEEDED_WARNING_SETTING = 767,
		[FeedbackMessageMetaAttribute("RTG_CYCLETIME_SETTING_EXCEEDS_TLVALUE", "FeedbackFCompiler")]
		RTG_CYCLETIME_SETTING_EXCEEDS_TLVALUE = 768,
		[FeedbackMessageMetaAttribute("RTG_MAX_FOB_CYCLETIME", "FeedbackFCompiler")]
		RTG_MAX_FOB_CYCLETIME = 769,
		[FeedbackMessageMetaAttribute("RTG_MAX_RTG_CYCLETIME", "FeedbackFCompiler")]
		RTG_MAX_RTG_CYCLETIME = 770,
		[FeedbackMessageMetaAttribute("RedundantCallCoverSInstanceDB1___Write_Access_OUT_Var_DB1that_was_declared_in_the_interface_is_not_permitted", "FeedbackFCompiler")]
		RedundantCallCoverSInstanceDB1___Write_Access_OUT_Var_DB1that_was_declared_in_the_interface_is_not_permitted = 771,
		[FeedbackMessageMetaAttribute("RedundantCallCoverSlavesInstanceDB1___Write_Access_OUT_Var_DB1that_was_declared_in_the_interface_is_not_permitted", "FeedbackFCompiler")]
		RedundantCallCoverSlavesInstanceDB1___Write_Access_OUT_Var_DB1that_was_declared_in_the_interface_is_not_permitted = 772,
		[FeedbackMessageMetaAttribute("RtgLimitHasBeenReached", "FeedbackFCompiler")]
		RtgLimitHasBeenReached = 773,
		[FeedbackMessageMetaAttribute("RtgNameExceedsMaximumLength", "FeedbackFCompiler")]
		RtgNameExceedsMaximumLength = 774,
		[FeedbackMessageMetaAttribute("RtgNameIsNotUnique", "FeedbackFCompiler")]
		RtgNameIsNotUnique = 775,
		[FeedbackMessageMetaAttribute("RtgNameMustNotBeEmpty", "FeedbackFCompiler")]
		RtgNameMustNotBeEmpty = 776,
		[FeedbackMessageMetaAttribute("Runtimegroup_domain_variable_is_used_in_other_runtime_group", "FeedbackFCompiler")]
		Runtimegroup_domain_variable_is_used_in_other_runtime_group = 777,
		/// <summary>
		/// S7FCO_ERR_INPARAM_NOT_ALLOWED_ON_MULTIINSTANCE (778) keeps the S7FCO_ prefix in its
		/// name, unlike the implicit members, whose names drop that part of the key.
		/// S7F_ERR_PERI_WRITE_INVALID_DP (779) does the same with S7F_. In ordinal order S7FCO_
		/// precedes S7F_ because C sorts before the underscore, and both precede
		/// SAFETY_BLOCK_USED_REDUNDANTLY because 7 sorts before A.
		/// </summary>
		[FeedbackMessageMetaAttribute("S7FCO_ERR_INPARAM_NOT_ALLOWED_ON_MULTIINSTANCE", "FeedbackFCompiler")]
		S7FCO_ERR_INPARAM_NOT_ALLOWED_ON_MULTIINSTANCE = 778,
		[FeedbackMessageMetaAttribute("S7F_ERR_PERI_WRITE_INVALID_DP", "FeedbackFCompiler")]
		S7F_ERR_PERI_WRITE_INVALID_DP = 779,
		[FeedbackMessageMetaAttribute("SAFETY_BLOCK_USED_REDUNDANTLY", "FeedbackFCompiler")]
		SAFETY_BLOCK_USED_REDUNDANTLY = 780,
		[FeedbackMessageMetaAttribute("SBLD_UD_CPU_LIMIT", "FeedbackFCompiler")]
		SBLD_UD_CPU_LIMIT = 781,
		[FeedbackMessageMetaAttribute("SBLD_UD_REOPEN_HLK", "FeedbackFCompiler")]
		SBLD_UD_REOPEN_HLK = 782,
		[FeedbackMessageMetaAttribute("STD_OUTPUT_NOT_ALLOWED", "FeedbackFCompiler")]
		STD_OUTPUT_NOT_ALLOWED = 783,
		[FeedbackMessageMetaAttribute("SYNTAX_x0", "FeedbackFCompiler")]
		SYNTAX_x0 = 784,
		[FeedbackMessageMetaAttribute("SafetyFunctionIsUsedByMultipleRtgs", "FeedbackFCompiler")]
		SafetyFunctionIsUsedByMultipleRtgs = 785,
		[FeedbackMessageMetaAttribute("SafetyOperandNotSliceable", "FeedbackFCompiler")]
		SafetyOperandNotSliceable = 786,
		[FeedbackMessageMetaAttribute("SettingOfTiaObjectsNumberingNotAvailableBecauseOfDifferentNumbering", "FeedbackFCompiler")]
		SettingOfTiaObjectsNumberingNotAvailableBecauseOfDifferentNumbering = 787,
		[FeedbackMessageMetaAttribute("SsvUpdateRequiredWarning", "FeedbackFCompiler")]
		SsvUpdateRequiredWarning = 788,
		[FeedbackMessageMetaAttribute("StdMultipleInstanceDefinedInFB", "FeedbackFCompiler")]
		StdMultipleInstanceDefinedInFB = 789,
		[FeedbackMessageMetaAttribute("StructHasTooManyMembers", "FeedbackFCompiler")]
		StructHasTooManyMembers = 790,
		[FeedbackMessageMetaAttribute("StructHasTooManyNestedArrays", "FeedbackFCompiler")]
		StructHasTooManyNestedArrays = 791,
		[FeedbackMessageMetaAttribute("SubBlockNestingError", "FeedbackFCompiler")]
		SubBlockNestingError = 792,
		[FeedbackMessageMetaAttribute("TiaCompilingDrivesOrStopped", "FeedbackFCompiler")]
		TiaCompilingDrivesOrStopped = 793,
		[FeedbackMessageMetaAttribute("TimerCountersNotAllowed", "FeedbackFCompiler")]
		TimerCountersNotAllowed = 794,
		[FeedbackMessageMetaAttribute("TypedKhpBlockChangedDuringCompilation", "FeedbackFCompiler")]
		TypedKhpBlockChangedDuringCompilation = 795,
		[FeedbackMessageMetaAttribute("UdtContainsDataTypeForbiddenInFFaultArea", "FeedbackFCompiler")]
		UdtContainsDataTypeForbiddenInFFaultArea = 796,
		[FeedbackMessageMetaAttribute("UnknownSubBlockError", "FeedbackFCompiler")]
		UnknownSubBlockError = 797,
		[FeedbackMessageMetaAttribute("UnsupportedInStatistic", "FeedbackFCompiler")]
		UnsupportedInStatistic = 798,
		[FeedbackMessageMetaAttribute("UnusedOpcUaProvider", "FeedbackFCompiler")]
		UnusedOpcUaProvider = 799,
		[FeedbackMessageMetaAttribute("Variable_is_not_initialized", "FeedbackFCompiler")]
		Variable_is_not_initialized = 800,
		/// <summary>
		/// WRONG_ACCESS_TO_DP_DP_ID_MEMBER (801), WRONG_DATA_TYPE (802) and
		/// WRONG_DP_DP_ID_FB30_SIMPLE_VARIABLE (803) stand apart from ErrWiringToWrongDatatype
		/// (341) and ERROR_WIRING_WRONG_TYPE (609), which carry related words under other keys. The
		/// all-capital WRONG_ names sort ahead of WrongBlockNumbersManagementMode and
		/// WrongOfflineProgramPwd.
		/// </summary>
		[FeedbackMessageMetaAttribute("WRONG_ACCESS_TO_DP_DP_ID_MEMBER", "FeedbackFCompiler")]
		WRONG_ACCESS_TO_DP_DP_ID_MEMBER = 801,
		[FeedbackMessageMetaAttribute("WRONG_DATA_TYPE", "FeedbackFCompiler")]
		WRONG_DATA_TYPE = 802,
		[FeedbackMessageMetaAttribute("WRONG_DP_DP_ID_FB30_SIMPLE_VARIABLE", "FeedbackFCompiler")]
		WRONG_DP_DP_ID_FB30_SIMPLE_VARIABLE = 803,
		[FeedbackMessageMetaAttribute("WrongBlockNumbersManagementMode", "FeedbackFCompiler")]
		WrongBlockNumbersManagementMode = 804,
		/// <summary>
		/// WrongOfflineProgramPwd, value 805, is the last name in the sorted run. The three members
		/// after it, S7FCO_I_CHANNELS_CONFIGURED_BUT_UNUSED (806), ERROR_ACKOP_ACK_ID_MULTI_CALLED
		/// (807) and FbTemplateAccessNotAllowed (808), continue the values but not the name order.
		/// A member added after FbTemplateAccessNotAllowed without an initializer would get 809
		/// from the one above it. That keeps the range gapless, since no other member has a value
		/// above 808.
		/// </summary>
		[FeedbackMessageMetaAttribute("WrongOfflineProgramPwd", "FeedbackFCompiler")]
		WrongOfflineProgramPwd = 805,
		// The classic consistency check's information on a module whose channels no runtime group's driver uses.
		[FeedbackMessageMetaAttribute("S7FCO_I_CHANNELS_CONFIGURED_BUT_UNUSED", "FeedbackFCompiler")]
		S7FCO_I_CHANNELS_CONFIGURED_BUT_UNUSED = 806,
		// The semantic check's error on an F_ACK_OP acknowledgement ID (ACK_ID) that more than one call uses (the ACK_IN one is ErrFackopInNotUnique).
		[FeedbackMessageMetaAttribute("ERROR_ACKOP_ACK_ID_MULTI_CALLED", "FeedbackFCompiler")]
		ERROR_ACKOP_ACK_ID_MULTI_CALLED = 807,
		// The semantic check's error on an access of the safety program to an FB template (CheckFbTemplateAccessNotAllowed).
		[FeedbackMessageMetaAttribute("FbTemplateAccessNotAllowed", "FeedbackFCompiler")]
		FbTemplateAccessNotAllowed = 808,
}
}
