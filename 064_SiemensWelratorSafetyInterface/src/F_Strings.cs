using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Interface
{
    public static class F_Strings
    {
        #region FDOutput

        /// <summary>
        /// Id of the service which is responsible for the FDO.
        /// </summary>
        public const string FeedbackLogString = "FeedbackFDebugService";
        /// <summary>
        /// Detected invalid JobType or JobType which is not allowed in failsafe context.
        /// </summary>
        public const string DebugErrorFailsafeJobtypeUnknown = "S7FDO_ERR_FAILSAFE_JOBTYPE_UNKNOWN";
        /// <summary>
        /// Internal error during debug the program.
        /// </summary>
        public const string DebugErrorInternalDebugErr = "S7FDO_ERR_INTERNAL_DEBUG_ERROR";
        /// <summary>
        /// F_PERIPHERIE_BG_IDB that are no instance of record PRI isn't supported on fault analysis.
        /// </summary>
        public const string DebugErrorTisNoFPeripherieBgIdb = "S7FDO_ERR_TIS_NO_F_PERIPHERIE_BG_IDB";
        /// <summary>
        /// Modification of F_GLOBDB is not allowed.
        /// </summary>
        public const string DebugErrorModifyingOfGlobdbForbidden = "S7FDO_ERR_MODIFYING_OF_GLOBDB_FORBIDDEN";
        /// <summary>
        /// Block which will be modified isn't allowed.
        /// </summary>
        public const string DebugErrorModifyingBlockNotAllowed = "S7FDO_ERR_MODIFYING_BLOCK_NOT_ALLOWED";
        /// <summary>
        /// Online ChannelStructure didn't match with the given safety program in
        /// the project.<br />Maybe the fail-safe input/output of the safety program
        /// doesn't match with the SCC configuration of the fail-safe module.<br/>Therefore,
        /// the log file will be incorrect and shouldn't be used for diagnosis,
        /// because it isn't truthful.
        /// </summary>
        public const string DebugErrorDontMatchChannelStruct = "S7FDO_ERR_DONT_MATCH_CHANNEL_STRUCT";
        /// <summary>
        /// The connection to the given PLC is not legitimated.
        /// </summary>
        public const string DebugErrorConnectionNotLegitimated = "S7FDO_ERR_CONNECTION_NOT_LEGITIMATED";

        /// <summary>
        /// It is not allowed to force S7-300F and ET200S modules.<br />If you
        /// make a modification of/on F_GLOBDB the value will be refused during
        /// program run.
        /// </summary>
        public const string DebugWarnFunctionForCardLifelistNotPossible = "S7FDO_WARN_CARD_LIFELIST_NOT_POSSIBLE";
        /// <summary>
        /// A modification in online project has a direct safety relevance. Please note this.
        /// </summary>
        public const string DebugWarnPermSafetyActive = "S7FDO_WARN_PERM_SAFETY_ACTIVE";
        /// <summary>
        /// If the safety mode is active a modification of channel/data clock/run
        /// sequence number inside F_GLOB is possible.<br/>It is recommended to
        /// uses only for diagnosis.<br />Conversely, the safety mode will be left
        /// automatically.
        /// </summary>
        public const string DebugWarnSafetyModeActive = "S7FDO_WARN_SAFETY_MODE_ACTIVE";
        /// <summary>
        /// CPU is currently in stop. Diagnostic not possible.
        /// </summary>
        public const string DebugWarnCpuIsCurrentlyInStop = "S7FDO_WARN_CPU_IS_CURRENTLY_IN_STOP";
        /// <summary>
        /// There is no online connection.
        /// </summary>
        public const string DebugWarnNoOnlineConnection = "S7FDO_WARN_NO_ONLINE_CONNECTION";
        /// <summary>
        /// Modification of memory is not allowed. Modification of I/O and outputs
        /// is not allowed.
        /// </summary>
        public const string DebugWarnModifyingNotAllowed = "S7FDO_WARN_MODIFYING_NOT_ALLOWED";
        /// <summary>
        /// Using force is not allowed.
        /// </summary>
        public const string DebugWarnForceNotAllowed = "S7FDO_WARN_FORCE_NOT_ALLOWED";
        /// <summary>
        /// A modification in online project has a permanent safety relevance. Please note this.
        /// </summary>
        public const string DebugWarnPermFModify = "S7FDO_WARN_PERMANENT_F_MODIFICATION";
        /// <summary>
        /// Byte divisor to convert between bits and bytes
        /// </summary>
        public const int ByteDivisor = 8;
        /// <summary>
        /// Length in Byte allowed for diagnose services.
        /// </summary>
        public const int AllowedFGlobDbByte = 32;
        /// <summary>
        /// Prefix for DB which was recognized as COM_DBS7
        /// </summary>
        public const string DbPrefix = "DB";
        #endregion

        /// <summary>
        /// Leading backslash means this is appended to a base path, not used as a full path.
        /// </summary>
        public const string LibCombiningFolder = "\\Lib\\Combining";
        public const string SubfolderSystemTypes = "SYSTEM TYPES";
        public const string SubfolderLibSystem = "LibrarySystemTypeSystemFolder";
        /// <summary>
        /// Folder identifier kept as a GUID string, so it must match exactly; the text is compared,
        /// not parsed.
        /// </summary>
        public const string SubfolderSafety1 = "F7DF9F8C-124B-4F83-92E2-3979EFDFBB75";
        public const string SubfolderTypes = "TYPES";
        public const string SubfolderLibType = "LibraryTypeSystemFolder";
        /// <summary>
        /// Second safety folder GUID, paired with the LibraryTypeSystemFolder path rather than the
        /// system-types path.
        /// </summary>
        public const string SubfolderSafety2 = "99BE5FAB-BC91-4803-AAC3-85A073A90F20";
        /// <summary>
        /// Key used to mark a debug job that resets an address.
        /// </summary>
        public const string FDebugJobResetIdentifier = "FDebugResetAddress";

        /// <summary>
        /// Postfixes added to block type names; Safety is also reused by BlockAttributes and
        /// CommonConstants, so changing it changes all three.
        /// </summary>
        public class BlockTypePostfix
        {
            public const string Safety             = "Safety";
            public const string GlobalFailsafeIoStatus = "GlobalFailsafeIoStatus";
            public const string Iecpl = "IECPL";
            /// <summary>
            /// Built on each call by joining "FB", "." and the postfix, giving
            /// "FB.GlobalFailsafeIoStatus".
            /// </summary>
            public static string GlobalFailsafeIoStatusComplete { get { return "FB" + "." + GlobalFailsafeIoStatus; } } 
        }

        public class AttributeNames
        {
            /// <summary>
            /// Verbatim string; the value is a full attribute key and must stay byte-for-byte the
            /// same for lookups to match.
            /// </summary>
            public const string VersionGuidOfEngineeringBlock = @"Siemens.Simatic.FPlus.FEngine.PlugIn.VersionGuidOfEngineeringBlock";
        }

        public class BlockAttributes
        {
            /// <summary>
            /// Aliases BlockTypePostfix.Safety so the subtype postfix and the block type postfix
            /// cannot drift apart.
            /// </summary>
            public const string SubtypePostfixSafety = BlockTypePostfix.Safety;
        }

        /// <summary>
        ///     Fail-safe engineering block names.
        /// </summary>
        public class BlockNames
        {
            /// <summary>
            ///     Fail-safe engineering block name of global flags DB.
            /// </summary>
            public const string GlobDB = "F_GLOBDB";
            /// <summary>
            /// Second global DB name, kept beside GlobDB.
            /// </summary>
            public const string GlobDB2  = "F_FENGDB";

            /// <summary>
            ///     Fail-safe engineering block name of control DB for fail-safe F_CALL.
            /// </summary>
            public const string Ctrl1 = "F_CTRL_1";
            /// <summary>
            /// Library name has no underscore before the digit, so it differs from Ctrl1 and the
            /// two cannot be used in place of each other.
            /// </summary>
            public const string Ctrl1NameInLib = "F_CTRL1";

            /// <summary>
            ///     Fail-safe engineering block name of control DB for fail-safe F_CALL via DP.
            /// </summary>
            public const string Ctrl2 = "F_CTRL_2";
            /// <summary>
            /// As with Ctrl1NameInLib, the library spelling drops the underscore before the digit.
            /// </summary>
            public const string Ctrl2NameInLib = "F_CTRL2";

            /// <summary>
            /// Fail-safe engineering block name of control DB for fail-safe F_CALL via DP. when FXX2
            /// is used.
            /// </summary>
            public const string CtrlD = "F_CTRL_D";

            /// <summary>
            /// Fail-safe engineering block name of control DB for fail-safe F_CALL.
            /// </summary>
            public const string CtrlRt = "F_CTRL_RT";

            /// <summary>
            ///     Fail-safe engineering block name of fail-safe F_SENDDP function block.
            /// </summary>
            public const string DPSend = "F_SENDDP";

            /// <summary>
            ///     Fail-safe engineering block name of fail-safe F_RCVDP function block.
            /// </summary>
            public const string DPRcv = "F_RCVDP";

            /// <summary>
            ///     Fail-safe engineering block name of fail-safe F_IO_BOI function block.
            /// </summary>
            public const string Drv = "F_IO_BOI";

            /// <summary>
            ///     Fail-safe engineering block name of fail-safe F_IO_CGP function block.
            /// </summary>
            public const string DrvCH = "F_IO_CGP";

            /// <summary>
            ///     Fail-safe engineering block name of the fail-safe F_RTGCO2 function block.
            /// </summary>
            public const string Algcom = "F_RTGCO2";

            /// <summary>
            ///     Fail-safe engineering block which contains the failsafe diagnosis.
            /// </summary>
            public const string IODiag = "F_DIAG_N";

            /// <summary>
            /// Fail-safe engineering block that must be invoked in one of the warm-start OBs of a safety
            /// program in order to transfer failsafe control data from RAM to NVRAM.
            /// </summary>
            public const string Warmst = "F_WARMRS";

            /// <summary>
            /// Fail-safe engineering block which contains the F_SystemInfo_DB.
            /// </summary>
            public const string FSystemInfoDb = "F_SystemInfo_DB";

            /// <summary>
            ///     Fail-safe engineering block of F_ET_LI function block.
            /// </summary>
            public const string FEtLI = "F_ET_LI";

            /// <summary>
            ///     Fail-safe engineering block name of F_ACK_GL function block.
            /// </summary>
            public const string FAckGl = "F_ACK_GL";

            /// <summary>
            ///     Fail-safe engineering block name of F_ACK_OP function block.
            /// </summary>
            public const string FAckOP = "F_ACK_OP";

            /// <summary>
            ///     Fail-safe engineering block name of F_JL_CORR function block.
            /// </summary>
            public const string JL_CORR = "F_JL_CORR";

            /// <summary>
            ///     Fail-safe engineering block name of F_RD_ARRAY_I function block.
            /// </summary>
            public const string ReadFromArrayInt = "F_RD_ARRAY_I";

            /// <summary>
            ///     Fail-safe engineering block name of F_RD_ARRAY_DI function block.
            /// </summary>
            public const string ReadFromArrayDInt = "F_RD_ARRAY_DI";

            /// <summary>
            /// Fail-safe engineering block name of InteractionBlock for multiple protective devices.
            /// </summary>
            public const string CtrlSm = "F_CTRL_SM";

            /// <summary>
            /// Fail-safe engineering block name of InteractionBlock for base device id.
            /// </summary>
            public const string CtrlBaseId = "F_CTRL_BASEID";
        }

        /// <summary>
        /// Member names inside the F_SystemInfo_DB structure; these are matched by text, so case
        /// matters.
        /// </summary>
        public class SystemInfoDbMember
        {
            public const string GroupSignatureStruct = "GroupSignatures";
            public const string GroupStruct = "Group";
            public const string GroupHashName = "HashName";
            public const string GroupName = "Name";
            public const string GroupSignature = "Signature";
            public const string HardwareSignature = "HardwareSignature";
            public const string SoftwareSignature = "SoftwareSignature";
            /// <summary>
            /// The value uses lowercase "address", unlike the constant name; lookups use the value
            /// as written.
            /// </summary>
            public const string CommunicationAddressSignature = "CommunicationaddressSignature";
            /// <summary>
            /// The value spells the prefix "FCC" in upper case, unlike the constant name.
            /// </summary>
            public const string FccValue = "FCCValue";
        }

        /// <summary>
        ///     Fail-safe TIA author names.
        /// </summary>
        public class AuthorNames
        {
            /// <summary>
            ///     Name of TIA author block for current fail-safe engineering block.
            /// </summary>
            public const string Dsafety1 = "DSAFETY1"; // Used for commonly known fail-safe blocks i.e. F_ET_LI.

            /// <summary>
            ///     Name of TIA author block for fail-safe engineering blocks with no association to the S7TOOLS E. Modules.
            /// </summary>
            public const string DsafetyNoVersion = "DSAFETY";
            
            /// <summary>
            ///     Prefix of name of TIA author block for current fail-safe engineering blocks with no version in name.
            /// </summary>
            public const string Safety = "Safety";

            /// <summary>
            /// Prefix of name of the TIA authors for the fail-safe blocks from the library
            /// </summary>
            public const string SafeSys = "SafeSys";

            /// <summary>
            /// Prefix of name of the new RTG (V15) in SIMATICConnectorLibrary. 
            /// </summary>
	        public const string Falg = "FRTG";

            /// <summary>
            /// Prefix of name of the classic RTG (V15) in SIMATICConnectorLibrary. 
            /// </summary>
            public const string FalgClassic = "FALG";
        }
        /// <summary>
        ///     Library Family names.
        /// </summary>
        public class FamilyNames
        {
            /// <summary>
            ///     Family 'Safety11'.
            /// </summary>
            public const string SafetyV11 = "Safety11";
        }

        /// <summary>
        ///     Fail-safe header names.
        /// </summary>
        public class HeaderNames
        {
            /// <summary>
            ///     Header of F_PERIPHERIE_BG_IDB which contains fail-safe state.
            /// </summary>
            public const string DriverIdb = "FDRI";

            /// <summary>
            /// Header of F_COM
            /// </summary>
            public const string F_COM = "F_COM";

            /// <summary>
            /// Header of F_OpcProvider
            /// </summary>
            public const string F_OpcProvider= "F_OpcProvider";

            /// <summary>
            /// Header of F_OpcConsumer
            /// </summary>
            public const string F_OpcConsumer = "F_OpcConsumer";

            /// <summary>
            ///     Header of F_SENDDP which contains fail-safe engineering version cyclic data of associated fail-safe IO device.
            /// </summary>
            public const string Cdv = "FCDV";

            /// <summary>
            ///     Header of F_GLOBDB which contains fail-safe image interface of associated fail-safe IO device.
            /// </summary>
            public const string ImgDb = "FCDB";

            /// <summary>
            ///     Header of fail-safe PC station data block which contains a copy of the F_GLOBDB for which the PC station is defined.
            ///     The PC station data is located in a border protection of fail-safe data blocks due to consistency requirements.
            /// </summary>
            public const string CopyDb = "FCDX";

            /// <summary>
            ///     Header of F_PERIPHERIE_PRM_IDB of controller device.
            ///     This comes from the corresponding F_CTRL DB and is a copy of it.
            ///     But still has user parameters which should be read only.
            /// </summary>
            public const string ProxyIdb = "FPRI";

            /// <summary>
            ///     Header of F_SENDDP which contains fail-safe co request of fail-safe IO device.
            /// </summary>
            public const string Coded = "FCO";

            /// <summary>
            ///     Header of F_SENDDP which contains fail-safe engineering version cyclic data of fail-safe IO device.
            ///     F_PERIPHERIE_PRM_IDB
            /// </summary>
            public const string CodedIdb = "FCDI";

            /// <summary>
            ///     Header of F_PERIPHERIE_PRM_IDB which contains user parameters of associated fail-safe IO device.
            /// </summary>
            public const string UserIdb = "FUSI";

            /// <summary>
            ///     Header of F_PERIPHERIE_PRM_IDB which contains fail-safe image interface of associated fail-safe IO device.
            ///     F_PERIPHERIE_PRM_IDB
            /// </summary>
            public const string ImgIdb = "FIMI";

            /// <summary>
            ///     Header of F_PERIPHERIE_PRM_IDB which contains fail-safe control data of associated fail-safe IO device.
            ///     F_PERIPHERIE_PRM_IDB
            /// </summary>
            public const string Ctrl1Idb = "FCT1";

            /// <summary>
            ///     Header of F_PERIPHERIE_PRM_IDB which contains fail-safe control data of fail-safe controller device.
            ///     F_PERIPHERIE_PRM_IDB
            /// </summary>
            public const string Ctrl2Idb = "FCT2";

            /// <summary>
            ///     Header of block parameter of F_CALL which contains control data.
            /// </summary>
            public const string Ctrl = "F_CTRL";

            /// <summary>
            ///     Header of block parameter of F_CALL or F_SENDDP which contains fail-safe IO device image.
            /// </summary>
            public const string Image = "F_IMAGE";

            /// <summary>
            ///     Header of block parameter of F_SENDDP which contains fail-safe engineering version cyclic data of associated fail-safe IO device.
            /// </summary>
            public const string Glob = "F_GLOB";

            /// <summary>
            ///     Header of block parameter of F_IO function block which contains F_PERIPHERIE_BG_IDB.
            /// </summary>
            public const string Driver = "F_DRIVER";

            /// <summary>
            ///     Header of block parameter FRTC which contains accumulated real time data.
            /// </summary>
            public const string AlagDb = "FRTC";
            /// <summary>
            ///     Header of block parameter COM_DBS7 which contains accumulated real time data of communication FBs.
            /// </summary>
            public const string CommDb = "COM_DBS7";

            /// <summary>
            ///     Header of block parameter RTG_DB which contains accumulated real time data of communication FBs.
            /// </summary>
            public const string AlgcomDb = "RTG_DB";

            /// <summary>
            ///     Header of block parameter F_DIAG_N which contains diagnostics data fail-safe IO.
            /// </summary>
            public const string IoDiag = "F_DIAG";

            /// <summary>
            ///     Header of block parameter FDIA which contains diagnostics data fail-safe IO.
            /// </summary>
            public const string IoDiagIdb = "FDIA";

            /// <summary>
            ///     Header of block parameter FWSP which contains warmstart protection.
            /// </summary>
            public const string WarmstartProtectDb = "FWSP";

        }

        /// <summary>
        /// Keys, identifiers, setting paths and file prefixes shared across components.
        /// </summary>
        public class CommonConstants
        {
            /// <summary>
            /// Key of the hash value of the engineering block for the active additional compile info
            /// </summary>
            public const string AdditionalCompileInfo = "AdditionalCompileInfo";

            /// <summary>
            /// Additional Compile Info for deactivating Safety blocks
            /// </summary>
            public const string IgnoreSafetyBlocks = "IgnoreSafetyBlocks";

            /// <summary>
            /// Key of the hash value of the engineering block for the hash calculation.
            /// </summary>
            public const string Delta = "DELTA";

            /// <summary>
            /// Optional key for the display of the different compile stages in the UI.
            /// </summary>
            public const string Compile4TypeCreationKey = "Compile4TypeCreation";

            /// <summary>
            /// Optional key for the display of the different compile stages in the UI.
            /// </summary>
            public const string Compile4KhpKey = "Compile4Khp";

            /// <summary>
            /// ACL ID of Rebuild all compiler service for LS compile checks.
            /// </summary>
            public const string RebuildAll = "REBUILD_ALL";

            /// <summary>
            /// ID of the program block folder.
            /// </summary>
            public const string ProgramBlockFolder = ".ProgramBlocksFolder";

            /// <summary>
            /// ID of the software units folder.
            /// </summary>
            public const string SoftwareUnitsFolder = ".ProgramUnitsFolder";

            /// <summary>
            /// Identifier of the project's common data folder; the leading dot is part of the
            /// value, as for the other folder IDs.
            /// </summary>
            public const string ProjectCommonFolder = ".CommonDataFolder";

            /// <summary>
            /// Key to define that a view context should replace the existing view context instead of updating/appending
            /// </summary>
            public const string ReplaceWithViewContext = "ReplaceWithViewContext";

            /// <summary>
            /// ACL ID for STEP7
            /// </summary>
            public const string Step7ProductVersionId = "Siemens.Simatic.STEP7";

            /// <summary>
            /// ACL ID for HMI
            /// </summary>
            public const string HmiProductVersionId = "Siemens.Simatic.Hmi";

            /// <summary>
            /// ACL ID of failsafe package container.
            /// </summary>
            public static readonly string FailsafeProductVersionId = Step7ProductVersionId + ".Safety";
            
            /// <summary>
            /// Failsafe package container options ACL IDs
            /// </summary>
            public const string FailsafePackageContainerOptionPlus1500            = "Siemens.Simatic.Safety.Option_Plus_1500F";
            /// <summary>
            /// One option ID for each package release; each value must match the installed
            /// package's ID exactly.
            /// </summary>
            public const string FailsafePackageContainerOptionPlusV14             = "Siemens.Simatic.Safety.Option_PlusV14";
            public const string FailsafePackageContainerOptionV14Sp1              = "Siemens.Simatic.Safety.Option_V14SP1";
            public const string FailsafePackageContainerOptionPlusV15             = "Siemens.Simatic.Safety.Option_PlusV15";
            public const string FailsafePackageContainerOptionV15_1               = "Siemens.Simatic.Safety.Option_V15_1";
            public const string FailsafePackageContainerOptionV16                 = "Siemens.Simatic.Safety.Option_V16";
            public const string FailsafePackageContainerOptionV17                 = "Siemens.Simatic.Safety.Option_V17";
            public const string FailsafePackageContainerOptionV18                 = "Siemens.Simatic.Safety.Option_V18";
            public const string FailsafePackageContainerOptionV18Sp1              = "Siemens.Simatic.Safety.Option_V18SP1";
            public const string FailsafePackageContainerOptionV19                 = "Siemens.Simatic.Safety.Option_V19";
            public const string FailsafePackageContainerOptionV20                 = "Siemens.Simatic.Safety.Option_V20";
            public const string FailsafePackageContainerOptionV21                 = "Siemens.Simatic.Safety.Option_V21";
            /// <summary>
            /// Current Failsafe package version which has no association to the S7TOOLS E. Modules build number.
            /// </summary>
            public const string FailsafePackageContainerVersion                   = "2.0.0.0.0";

            /// <summary>
            /// Defines the version which is used for S7-300/400 and for the target PLCs of the new engineering (S7-1200/1500).<br/>
            /// This simply states the file version of used dll which is the Failsafe Interface 2.0.0.0.0
            /// </summary>
            public const string UsedObjectsVersion = "2.0";

            /// <summary>
            /// Property key for the default f-program.
            /// </summary>
            public const string FailsafeSettingsDefaultFProgram = @"FailsafeSettings/General/DefaultFProgram";

            /// <summary>
            /// Property key for the flag if safety is managed in units or not.
            /// </summary>
            public const string FailsafeSettingsManageSafetyInUnits = @"FailsafeSettings/General/ManageSafetyInUnits";

            /// <summary>
            /// The failsafe service has defined the following id for its events.
            /// </summary>
            public const string PeripheryExchangedEvent = "PeripheryExchanged-1534AB53-BF87-4289-8925-F1C742A9DCB8";

            /// <summary>
            /// Key naming the safety system version attribute.
            /// </summary>
            public const string SafetySystemVersion = @"SafetySystemVersion";
            
            /// <summary>
            /// Safety subtype in failsafe specific block attributes.
            /// </summary>
            public const string SafetySubType = BlockTypePostfix.Safety;
            
            /// <summary>
            /// Prefix for the convert log file. Prefix is followed by a timestamp.
            /// </summary>
            public const string FConvertLogPrefix = "F-Convert-Log ";

            /// <summary>
            /// Prefix for the change history log file. Prefix is followed by a timestamp.
            /// </summary>
            public const string FChangeLogPrefix = "F-change history ";
        }

        /// <summary>
        /// IDs of consistency checks left out of checking; they are matched by text.
        /// </summary>
        public class ExcludedConsistenceChecks
        {
            public const string OnlyInOutForEdgeDetection  = "OnlyInoutParamAllowedForOperandsOf_N_P_NEG_POS_SR_RS_S_R";
            public const string AccessToMultiinstanceStatic       = "AccessToStaticDataOfInstanceDBNotAllowed";
        }

        /// <summary>
        /// Exception messages; callers comparing message text depend on these exact strings.
        /// </summary>
        public class FccCalculatorExceptionStrings
        {
            public const string NoCalculationPossible = @"No calculation possible for this device or algorithm.";
            public const string NoSystemInfoDb        = @"No system info DB available.";
        }

        /// <summary>
        /// Load type identifiers used when downloading; hardware and software safety objects use
        /// different keys.
        /// </summary>
        public class LoadServiceStrings
        {
            public const string FailsafeHwLoadType        = "FAILSAFEOBJECTS_HW";
            public const string FailsafeLoadType          = "FAILSAFEOBJECTS";
            public const string PlusBlocksLoadType        = "PLUSBLOCK";
            public const string ClassicBlocksLoadType     = "S7BLOCK";
        }

        /// <summary>
        /// Resource type names and message keys for user and log feedback.
        /// </summary>
        public class FeedbackMessageStrings
        {
            public const string FailsafeUserFeedbackResourceType = @"Siemens.Simatic.Safety.Tia.FailsafeUserFeedback";
            public const string FailsafeLogFeedbackResourceType = @"Siemens.Simatic.Safety.Core.Log.Formatter.FailsafeLogFeedback";

            public const string ServiceIdFeedbackFLoadService     = @"FeedbackFLoadService";
            public const string ServiceIdFeedbackSafetyTia        = @"FeedbackSafetyTia";
            /// <summary>
            /// Message keys use mixed prefixes such as "S7F_", "NT_S7F_" and "Warn_"; each is
            /// looked up exactly as written.
            /// </summary>
            public const string S7FOnlineWarnMultiEsFprogChange         = "S7F_ONLINE_WARN_MULTI_ES_FPROG_CHANGE";
            public const string S7FOnlineWarnMultiEsSmChange            = "S7F_ONLINE_WARN_MULTI_ES_SM_CHANGE";
            /// <summary>
            /// The value mixes upper and lower case, and keys are case sensitive, so keep this
            /// spelling.
            /// </summary>
            public const string S7FOnlineMultiEsSubscriptionSucceeded   = "S7F_ONLINE_MULTI_ES_Subscription_Succeeded";
            public const string S7FErrorCopyOfKhpBlockWithInstanceCalls = "S7F_ERROR_COPY_OF_KHP_BLOCK_WITH_INSTANCE_CALLS";
            public const string S7FErrorCreatingMasterCopyForKhpBlocksWithCallsWithoutFolder = "S7F_ERROR_CREATING_MASTER_COPY_FOR_KHP_BLOCKS_WITH_CALLS_WITHOUT_FOLDER";
            public const string WarnDeleteCallFromOldOb            = "Warn_DeleteCallFromOldOb";
            public const string WarnAlgCantBeMigrated              = "Warn_AlgCantBeMigrated";
            public const string WarnMaxCycleTimeExceeded           = "Warn_MaxCycleTimeExceeded";
            public const string ErrRemoveKhpFromFailsafeBlock      = "Err_RemoveKhpFromFailsafeBlock";
            /// <summary>
            /// The value spells "Safty"; the resource key must keep this spelling even though the
            /// constant name differs.
            /// </summary>
            public const string NoPermissionToModifySafetyProgram  = "NoPermissionToModifySaftyProgram";
            public const string EuchnerPermissionToModifySafetyProgramGranted   = "EuchnerPermissionToModifySafetyProgramGranted";
            public const string QuickCompareFailedToGetFccFromOnline = "QuickCompareFailedToGetFccFromOnline";
            public const string QuickCompareNoTargetFromConnection = "QuickCompareNoTargetFromConnection";
            public const string ObjectNameIsNotUnique = "NT_S7F_ERR_OBJECT_NAME_IS_NOT_UNIQUE";

            //Runtimegroup Manager
            public const string RtgIsNotValid = "NT_S7F_ERR_RUNTIME_GROUP_IS_NOT_VALID";
            /// <summary>
            /// The following keys name the checks on runtime group names, cycle times and group
            /// counts.
            /// </summary>
            public const string RtgInfoDbMustExist = "NT_S7F_ERR_RUNTIME_GROUP_SYS_INFO_BLOCK_DOESNT_EXIST";
            public const string RtgInfoDbNameMustNotBeEmpty = "NT_S7F_ERR_RUNTIME_GROUP_SYS_INFO_BLOCK_NAME_EMPTY";
            public const string RtgInfoDbNameMustNotBeTooLong = "NT_S7F_ERR_RUNTIME_GROUP_SYS_INFO_BLOCK_NAME_TOO_LONG";
            public const string RtgNameMustNotBeEmpty = "NT_S7F_ERR_RUNTIME_GROUP_NAME_EMPTY";
            public const string RtgNameMustNotBeTooLong = "NT_S7F_ERR_RUNTIME_GROUP_NAME_TOO_LONG";
            public const string RtgNameMustBeUnique = "NT_S7F_ERR_RUNTIME_GROUP_NAME_NOT_UNIQUE";
            public const string ErrRuntimeGroupInvalidMainSafetyBlock = "NT_S7F_ERR_RUNTIME_GROUP_INVALID_MAIN_SAFETY_BLOCK";
            public const string RtgGroupCountMustNotExceedMax = "NT_S7F_ERR_TOO_MANY_RUNTIME_GROUPS";
            /// <summary>
            /// The ...DivisibleByThousand... keys report a cycle time that does not divide by 1000
            /// with no remainder; for example, 150000 divides evenly but 150500 leaves 500.
            /// </summary>
            public const string RtgCycletimeMustBeDivisibleByThousandWithoutRemainder = "RtgCycletimeMustBeDivisibleByThousandWithoutRemainder";
            public const string RtgCycletimeMustBeGreaterOrEqualMinimum = "RtgCycletimeMustBeGreaterOrEqualMinimum";
            /// <summary>
            /// "Equa" in both the name and the value is a spelling used as is; the key must match
            /// it.
            /// </summary>
            public const string RtgCycleTimeMustBeGreaterOrEquaRtgWarnCycletime = "RtgCycleTimeMustBeGreaterOrEquaRtgWarnCycletime";
            public const string RtgCycletimeMustBeLessOrEqualMaximum = "RtgCycletimeMustBeLessOrEqualMaximum";
            public const string RtgWarnCycletimeMustBeDivisibleByThousandWithoutRemainder = "RtgWarnCycletimeMustBeDivisibleByThousandWithoutRemainder";
            public const string RtgWarnCycletimeMustBeGreaterOrEqualMinimum = "RtgWarnCycletimeMustBeGreaterOrEqualMinimum";
            public const string RtgWarnCycletimeMustBeLessOrEqualMaximum = "RtgWarnCycletimeMustBeLessOrEqualMaximum";
            public const string RtgWarnCycletimeMustBeLessOrEqualRtgCycletime = "RtgWarnCycletimeMustBeLessOrEqualRtgCycletime";

            //Runtimegroup FOB manager
            public const string FobCycleTimeMustBeLessThanRtgCycletime = "FobCycleTimeMustBeLessThanRtgCycletime";
            /// <summary>
            /// FOB timing keys check the cycle time against the group cycle times and the phase
            /// shift, and the phase shift against the cycle time.
            /// </summary>
            public const string FobCycleTimeMustBeLessThanRtgWarnCycletime = "FobCycleTimeMustBeLessThanRtgWarnCycletime";
            public const string FobCycletimeMustBeGreaterOrEqualMin = "FobCycletimeMustBeGreaterOrEqualMin";
            public const string FobCycletimeMustBeLessOrEqualMax = "FobCycletimeMustBeLessOrEqualMax";
            public const string FobCycletimeMustBeGreaterThanPhaseshift = "FobCycletimeMustBeGreaterThanPhaseshift";
            public const string FobPhaseshiftMustBeLessThanCycletime = "FobPhaseshiftMustBeLessThanCycletime";
            public const string FobPhaseshiftMustBeGreaterOrEqualMinimum = "FobPhaseshiftMustBeGreaterOrEqualMinimum";
            public const string FobPhaseshiftMustBeLessOrEqualMaximum = "FobPhaseshiftMustBeLessOrEqualMaximum";
            public const string FobPriorityMustBeInRange = "FobPriorityMustBeInRange";
            public const string FobNumberIsOutOfRange = "FobNumberIsOutOfRange";
            public const string FobNumberIsUsedByAnotherBlock = "FobNumberIsUsedByAnotherBlock";

            public const string PrePostProcessingInvalidOrMissingBlock = "PrePostProcessingInvalidOrMissingBlock";

            public const string NT_S7F_ERR_ATTRIBUTE_IS_READONLY = "NT_S7F_ERR_ATTRIBUTE_IS_READONLY";

            //Safety settings
            public const string SafetySettingsVersionNotSupportedCoverModules = "SafetySettingsVersionNotSupportedCoverModules";
            /// <summary>
            /// Keys for a safety settings version that is not valid or not the highest one
            /// available.
            /// </summary>
            public const string SafetySettingsNoValidVersion                  = "SafetySettingsNoValidVersion";
            public const string SafetySettingsNotTheHighestAvailableVersion   = "SafetySettingsNotTheHighestAvailableVersion";


            public const string ErrFailsafeProgramInconsistent = "NT_S7F_ERR_FAILSAFE_PROGRAM_INCONSISTENT";

            /// <summary>
            /// Unit label keys used when a time value is shown to the user.
            /// </summary>
            public const string UnitMicrosecond = "UnitMicrosecond";
            public const string UnitMillisecond = "UnitMillisecond";
        }

        /// <summary>
        /// UMAC access right identifiers; each value must match a right name known to the platform.
        /// </summary>
        public class UmacStrings
        {
            /// <summary>
            /// which right is required for Modifying the safety program
            /// </summary>
            public const string EngineeringRightModifySafetyProgram = "SAFETY_MODIFY_PLC_PROGRAM";

            /// <summary>
            /// "Programm" with a double m appears only in the constant name; the value uses
            /// "PROGRAM".
            /// </summary>
            public const string EngineeringRightModifyPlcProgramm = "SPL_MODIFY_PLC_PROGRAM";

            /// <summary>
            ///     Umac access right for opening a project in read only mode.
            /// </summary>
            public const string EngineeringRightOpenProjectReadOnly = "ProjectManager.OpenProjectReadOnly";

            /// <summary>
            ///     Umac access right for opening a project in read and write mode.
            /// </summary>
            public const string EngineeringRightOpenProjectReadWrite = "ProjectManager.OpenProjectReadWrite";

            /// <summary>
            ///     Umac access right for downloading a plc or hardware configuration.
            /// </summary>
            public const string EngineeringRightDownloadPlc = "PLCdownload";
            /// <summary>
            /// Access right for changing the hardware configuration offline.
            /// </summary>
            public const string EngineeringRightModifyHardwareConfiguration = "HWCN_Modify_Offline";

            /// <summary>
            ///  Umac access right for modifying the version of a library type.
            /// </summary>
            public const string EngineeringRightModifyLibraryType = "ModifyLibraryTypeVersionFunctionRight";
            /// <summary>
            ///     Umac access right for modifying with Openness.
            /// </summary>
            public const string EngineeringRightModifyViaOpenness = "Openness.FunctionRight";
            /// <summary>
            /// Access right for managing users and roles.
            /// </summary>
            public const string EngineeringRightManageUserAndRoles = "IxsaLor.ManageUserAndRoles";
        }
    }
}
