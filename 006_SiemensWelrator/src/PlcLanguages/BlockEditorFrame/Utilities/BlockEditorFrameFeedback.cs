using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
	/// <summary>
	/// Container class for feedback messages for block editor
	/// </summary>
	public static class BlockEditorFrameFeedback
	{
		/// <summary>
		/// Message service ID
		/// </summary>
		public static readonly string ServiceId = @"BlockEditorFrameFeedback";

		/// <summary>
		/// search:not found
		/// </summary>
		public static readonly string MessageIdSearchNotFound = @"MSG_SEARCHNOTFOUND";

		/// <summary>
		/// Title for MessageIdSearchNotFound
		/// </summary>
		public static readonly string TitleIdSearchNotFound = @"Msg_SearchNothingFound_Title";
		
		/// <summary>
		/// Title for searching for previous usage title
		/// </summary>
		public static readonly string TitleIdGoToPreviousUsage = @"Msg_GoToPreviousUsage_Title";

		/// <summary>
		/// Title for searching for next usage title
		/// </summary>
		public static readonly string TitleIdGoToNextUsage = @"Msg_GoToNextUsage_Title";

		/// <summary>
		/// no offline status possible since object is online
		/// </summary>
		public static readonly string MessageIdAskToGoOffline = @"MSG_ASKGOOFFLINE";

		/// <summary>
		/// no offline status possible since object is online and differs from plc
		/// </summary>
		public static readonly string MessageIdNoStatusBecauseUnequal = @"MSG_NOSTATUSBEVAUSEUNEQUAL";

		/// <summary>
		/// code block is a lifelist block
		/// </summary>
		public static readonly string MessageIdOpenLifelistBlock = @"MSG_OPENLIFELISTBLOCK";

		/// <summary>
		/// Title of the messagebox informing the end of the search for instruction ID MessageIdInstructionSearchFinished
		/// </summary>
		public static readonly string MessageIdInstructionSearchTitle = @"Msg_Instruction_SearchTitle";

		/// <summary>
		/// code block is a mmc block
		/// </summary>
		public static readonly string MessageIdOpenMMCBlock = @"MSG_OPEN_MMC_BLOCK";

		/// <summary>
		/// code block is an online block
		/// </summary>
		public static readonly string MessageIdOpenOnlineBlock = @"MSG_OPENONLINEBLOCK";

		/// <summary>
		/// can not compare know how protected block
		/// </summary>
		public static readonly string MessageIdCannotCompareKnowHowProtectedBlocks = @"MSG_CANNOTCOMPAREKNOWHOWPROTECTEDBLOCK";
		
		/// <summary>
		/// title for can not compare know how protected block
		/// </summary>
		public static readonly string TitleIdCannotCompareKnowHowProtectedBlocks = @"Msg_CannotCompareKnowHowProtectedBlock_Title";
		
		/// <summary>
		/// code block is a library block
		/// </summary>
		public static readonly string MessageIdOpenLibraryBlock = @"MSG_OPENLIBRARYBLOCK";

		/// <summary>
		/// block is not available
		/// </summary>
		public static readonly string MessageIdBlockNotAvailable = @"MSG_BLOCKNOTAVAILABLE";

		/// <summary>
		/// editor called by another block ask to close
		/// </summary>
		public static readonly string MessageIdAskToCloseOpenedBlock = @"MSG_ASKTOCLOSEOPENEDBLOCK";

		/// <summary>
		/// ask to leave compare mode
		/// </summary>
		public static readonly string MessageIdLeaveCompareMode = @"MSG_LEAVECOMPAREMODE";

		/// <summary>
		/// editor already open
		/// </summary>
		public static readonly string MessageIdAlreadyOpen = @"MSG_ALREADYOPEN";

		/// <summary>
		/// interface item could not be created - type missing
		/// </summary>
		public static readonly string MessageIdInterfaceItemNotCreated = @"MSG_INTERFACE_ITEM_NOT_CREATED";

		/// <summary>
		/// operands could not be defined
		/// </summary>
		public static readonly string MessageIdNoOperandsToDefine = @"MSG_NOOPERANDSTODEFINE";

		/// <summary>
		/// max number of networks reached
		/// </summary>
		public static readonly string MessageIdMaximumNumberOfNetworks = @"MSG_MAXNETWORKS";

		/// <summary>
		/// source and target are not of same programming language
		/// </summary>
		public static readonly string MessageIdIncompatibleLanguages = @"MSG_INCOMPATIBLE_LANGUAGES";

		/// <summary>
		/// invalid network data
		/// </summary>
		public static readonly string MessageIdInvalidNetworkData = @"MSG_INVALID_NETWORK_DATA";

		/// <summary>
		/// currently compared objects are the same
		/// </summary>
		public static readonly string MessageIdCompareObjectsAreSame = @"MSG_COMPARE_OBJECTS_ARE_SAME";

		/// <summary>
		/// shockfree deactivation warning
		/// </summary>
		public static readonly string MessageIdDeactivateShockFreeDownload = @"MSG_SHOCK_FREE_DEACTIVATION";

		/// <summary>
		/// Shocfree activation warning
		/// </summary>
		public static readonly string MessageIdActivateShockFreeDownload= @"MSG_SHOCK_FREE_ACTIVATION";

		/// <summary>
		/// no status shown because the FB is not called
		/// </summary>
		public static readonly string MessageIdNoStatusBecauseFBIsNotCalled = @"MSG_NOSTATUSBECAUSEFBISNOTCALLED";

		/// <summary>
		/// messageid for reopen editors after editing language change
		/// </summary>
		public static readonly string MessageIdReopenEditorsAfterEditingLanguageChanged = @"MSG_REOPEN_EDITORS_AFTER_EDITING_LANGUAGE_CHANGE";
		
		/// <summary>
		/// messageid for reopen editors after library update
		/// </summary>
		public static readonly string MessageIdReopenEditorsAfterLibraryUpdate = @"MSG_REOPEN_EDITORS_AFTER_LIBRARY_UPDATE";
	
		/// <summary>
		/// messageid for reopen editors after code synchronization
		/// </summary>
		public static readonly string MessageIdReopenEditorsAfterCodeSynchonization = @"MSG_REOPEN_EDITORS_AFTER_CODE_SYNCHRONIZATION";

		/// <summary>
		/// messageid for reopen editors after compile timestamp
		/// </summary>
		public static readonly string MessageIdReopenEditorsAfterCompileTimestampUndone = @"MSG_REOPEN_EDITORS_AFTER_COMPILETIMESTAMP_UNDONE";

		/// <summary>
		/// End of search message ID
		/// </summary>
		public static readonly string MessageIdInstructionSearchFinished = @"MSG_INSTRUCTION_SEARCH_FINISHED";

		/// <summary>
		/// Modify now feedback: disable due to no writeable usage
		/// </summary>
		public static readonly string MessageIdModifyNowFailed = @"MSG_MODIFY_NOW_FAILED";

		/// <summary>
		/// Modify now feedback: block usgae was modified correctly
		/// </summary>
		public static readonly string MessageIdModifyNowSucceeded = @"MSG_MODIFY_NOW_SUCCEEDED";

		/// <summary>
		/// notification message id to close editors after block changes
		/// </summary>
		public static readonly string MessageIdCloseEditorAfterBlockChange = @"MSG_CLOSE_EDITOR_AFTER_BLOCK_CHANGE";
		
		/// <summary>
		/// notification message id to close editors after document changes (aka block changes)
		/// </summary>
		public static readonly string MessageIdCloseEditorAfterDocumentChange = @"MSG_CLOSE_EDITOR_AFTER_DOCUMENT_CHANGE";

		/// <summary>
		/// notification message id to close inconsistent editors after external interface change (and succeeded maintenance run)
		/// </summary>
		public static readonly string MessageIdCloseInconsistentEditorAfterExternalChange = @"MSG_CLOSE_INCONSISTENT_EDITOR_AFTER_EXTERNAL_CHANGE";

		/// <summary>
		/// call path environment is invalid
		/// </summary>
		public static readonly string MessageIdCallPathEnvironmentInvalid = @"MSG_CALLPATH_ENVIRONMENT_INVALID";
		
		/// <summary>
		/// debugging watch job aborted by watchdog
		/// </summary>
		public static readonly string MessageIdDebugWatchjobAbortedWatchdog = @"MSG_DEBUG_WATCHJOB_ABORTED_WATCHDOG";
		
		/// <summary>
		/// 'informative' title of the "debugging watchjob aborted watchdog" dialog
		/// </summary>
		public static readonly string TitleIdDebugWatchjobAbortedWatchdog = @"Msg_DebugWatchjobAbortedWatchDog_Title";
		
		/// <summary>
		/// just like the commen variant, but for dynamic watches
		/// </summary>
		public static readonly string MessageIdDebugWatchjobAbortedWatchdogDyn = @"MSG_DEBUG_WATCHJOB_ABORTED_WATCHDOG_DYN";
		
		/// <summary>
		/// 'informative' title of the "debugging watchjob aborted watchdog" dialog
		/// </summary>
		public static readonly string TitleIdDebugWatchjobAbortedWatchdogDyn = @"Msg_DebugWatchjobAbortedWatchDogDyn_Title";
		
		/// <summary>
		/// ask toggle value
		/// </summary>
		public static readonly string MessageIdAskToggleValue = @"MSG_ASKTOGGLEVALUE";
	}
}
