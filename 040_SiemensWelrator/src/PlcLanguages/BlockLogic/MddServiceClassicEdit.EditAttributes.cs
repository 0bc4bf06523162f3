/*
 * Reads edit-time settings for classic controllers from an MDD property set. Almost every member
 * is a getter that looks up one named property on each get through the inherited
 * GetMddPropertyOrDefault, mostly with false or 0 as the fallback. A few members combine lookups,
 * such as the ignition-window startup kind and the communication-startup flag. One flag,
 * USE_TransferActiveProgramsSfb, is read once and then kept in a field. The public constants hold
 * block numbers, a block name and firmware version numbers for other code to use.
 */
using Siemens.Automation.CommonServices.BasicTypes;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ByteArray;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class MddServiceClassicEdit : 
        MddServiceEdit,
        IMDDClassicServiceEdit
    {
        #region Constants

        // Oms Startup
        public const int SfbNumberFC246 = 246;
        /// <summary>
        /// The hexadecimal variants of the startup and shutdown block numbers are separate literal
        /// identifiers and are not computed from the decimal numbers next to them.
        /// </summary>
        public const int SfbNumberFC246_CWE_BASELINE = 0x03010028;
        public const int SfbNumberFC246_CWE_MEDIUM = 0x03010029;
        public const int SfbNumberFC246_CWE_RESTRICTED = 0x0301002A;
        public const int SfbNumberOmsShutdown = 247;
        public const int SfbNumberOmsShutdown_CWE_BASELINE = 0x03010030;
        public const int SfbNumberOmsShutdown_CWE_MEDIUM = 0x03010031;
        public const int SfbNumberOmsShutdown_CWE_RESTRICTED = 0x03010032;
        public const string WebServerSfbName = "FB_WEB_SERVER_EXTENSIONS";

        // Vector-Firmware
        public const int FirstVersionControllerOfferAndEc31 = 2;
        public const int FirstVersionControllerOfferAndEc31_Error_status_min_fw = 9;
        public const int FirstVersionApplicationOffer = 3;
        public const int FirstVersionApplicationOffer_Error_status_min_fw = 11;
        public const int FirstVersionFc1 = 6;
        public const int FirstVersionEC31 = 2;
        public const int FirstVersionAltividia = 2;

        public const int FirstVersionFc1_Error_status_min_fw = 14;

        /// <summary>
        /// IhtMallWorldSoftwareVersion returns -1 when IhtMallWorldVersion is absent, so a caller
        /// must check for -1 before comparing versions.
        /// </summary>
        private const int c_UnknownIhtVersion = -1;
        #endregion Constants

        #region Constructors

        /// <summary>
        /// Both the property set and the controller go to the base constructor; this class keeps
        /// neither in its own fields.
        /// </summary>
        internal MddServiceClassicEdit(IMddProperties mddProperties, ICoreObject controller)
           : base(mddProperties, controller)
        {
        }
        #endregion Constructors

        #region IMDDClassicServiceEdit

        /// <summary>
        /// Reads FeatUseSignGeneratorFb; the classic compile service has a flag with the same name
        /// that reads PclFSignGenFbReference, so the two values can differ.
        /// </summary>
        public bool UseSignGeneratorBlock
        {
            get
            {
                return GetMddPropertyOrDefault("FeatUseSignGeneratorFb", false);
            }
        }

        /// <summary>
        /// Like every Scm flag below, it returns false when its property is absent, so a missing
        /// entry reads as not used.
        /// </summary>
        public bool UsedTfpAlarmS
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpAlarmS", false);
            }
        }

        public bool UsedTfpAlarm8P
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpAlarm8P", false);
            }
        }

        public bool UsedTfpAlarmQuery
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpAlarmQuery", false);
            }
        }

        public bool UsedTfpAlarmQueryIdentAssign
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpAlarmQueryIdentAssign", false);
            }
        }

        public bool UsedTfpIsoTime
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpIsoTime", false);
            }
        }

        public bool UsedTfpTime
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpTime", false);
            }
        }

        public bool UsedTfpDevDiag
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpDevDiag", false);
            }
        }

        /// <summary>
        /// The key does not follow the member name: this flag comes from ScmUsedRefTf108.
        /// </summary>
        public bool UsedTRcvSndRef
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedRefTf108", false);
            }
        }

        public bool UsedTfpIhp
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpIhp", false);
            }
        }

        public bool UsedTfpIom
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpIom", false);
            }
        }

        public bool UsedTfpMonitoringAgent
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpMonitoringAgent", false);
            }
        }

        public bool UsedTfpMonitoringAgent2ndLevel
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpMonitoringAgent2ndLevel", false);
            }
        }

        public bool UsedTfpObjectManager
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpObjectManager", false);
            }
        }

        public bool UsedTfpSend
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpSend", false);
            }
        }

        public bool UsedTfpSyn
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpSyn", false);
            }
        }

        public bool UsedTfpModeSim
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpModeSim", false);
            }
        }

        public bool UsedTfpMultiDim
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpMultiDim", false);
            }
        }

        public bool UsedTfpVariableAlert
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpVariableAlert", false);
            }
        }

        public bool UsedTFpOBs
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTfpOBs", false);
            }
        }

        public bool UsedTos
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedTos", false);
            }
        }

        /// <summary>
        /// Reads ScmUsedRefTf94; the next three RefTf flags read ScmUsedRefTf107, ScmUsedRefTf99
        /// and ScmUsedRefTf109 in the same way.
        /// </summary>
        public bool RefTf94MemberLostScope
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedRefTf94", false);
            }
        }

        public bool RefTf107NegRefInSendCreIndMember
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedRefTf107", false);
            }
        }

        public bool RefTf99ModuleOffFromChannelToMember
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedRefTf99", false);
            }
        }

        public bool RefTf109LateTf88Alarm
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedRefTf109", false);
            }
        }

        /// <summary>
        /// ClientShare comes from MsmTisServerLicense and is false when that key is missing.
        /// </summary>
        public bool ClientShare
        {
            get
            {
                return GetMddPropertyOrDefault("MsmTisServerLicense", false);
            }
        }

        /// <summary>
        /// This is the only member with a null fallback, so callers receive null rather than an
        /// empty array when MsmConfigString is absent and must check for it.
        /// </summary>
        public SiByte[] ConfigString
        {
            get
            {
                return GetMddPropertyOrDefault<SiByte[]>("MsmConfigString", null);
            }
        }

        /// <summary>
        /// Holds the cached result of USE_TransferActiveProgramsSfb; null means the property has
        /// not been read yet.
        /// </summary>
        private bool? TransferActivePrograms;

        /// <summary>
        /// The first get reads IECPL_TransferActiveProgramsSfb and stores the result; every later
        /// get returns the stored value for the life of this object.
        /// </summary>
        public bool USE_TransferActiveProgramsSfb
        {
            get
            {
                if (TransferActivePrograms == null)
                    TransferActivePrograms = GetMddPropertyOrDefault("IECPL_TransferActiveProgramsSfb", false);

                // Value cannot throw here, because the branch above has already assigned a
                // non-null value.
                return TransferActivePrograms.Value;
            }
        }

        public bool HasFirmware_WebServerExtensions_ReferenceProject
        {
            get
            {
                // Reads ScmUsed_FB_W_SV_REF__PRJ with false as the fallback.
                return GetMddPropertyOrDefault("ScmUsed_FB_W_SV_REF__PRJ", false);
            }
           
            }

        public bool HasFirmware_HS_PRISM
        {
            get
            {
                return GetMddPropertyOrDefault("ScmUsedOMS_HS_PRISM", false);
            }
        }

        #endregion // IMDDClassicServiceEdit

        #region IMDDServiceEdit

        /// <summary>
        /// Returns null when the ignition window is not enabled; otherwise it returns the startup
        /// kind.
        /// </summary>
        public MddEdit_IgnitionWindow_StartupType? IgnitionWindow_Startup
        {
            get 
            {
                // IgnitionWindow_Startup enables the feature; when it is missing or false, the
                // getter returns null without reading the type key.
                if (GetMddPropertyOrDefault("IgnitionWindow_Startup", false))
                {
                    // For example, Startup true with StartupType true gives ColdRestart, while
                    // Startup true with StartupType false or missing gives Restart.
                    if (GetMddPropertyOrDefault("IgnitionWindow_StartupType", false))
                        return MddEdit_IgnitionWindow_StartupType.ColdRestart;
                    return MddEdit_IgnitionWindow_StartupType.Restart;
                }
                return null;
            }
        }

        public int IhtMallWorldSoftwareVersion
        {
            // Falls back to c_UnknownIhtVersion, which is -1.
            get { return GetMddPropertyOrDefault("IhtMallWorldVersion", c_UnknownIhtVersion); }
        }
        /// <summary>
        /// if member is active then OMS-startup is reused for this purpose
        /// </summary>
        public bool OwnStartupGAV
        {
            get
            {
                // Reads IECPL_OwnStartupGAV, which is a different key from Own_Startup_GAV used by
                // UsingOwnStartupForGAV, so the two flags can disagree.
                return GetMddPropertyOrDefault("IECPL_OwnStartupGAV", false);
            }
        }

        public bool OwnStartupRemoteTAG
        {
            get
            {
                return GetMddPropertyOrDefault("IECPL_OwnStartupRemoteTAG", false);
            }
        }

        public bool UsingOwnStartupForGAV
        {
            // Reads Own_Startup_GAV, which is not the key read by OwnStartupGAV.
            get { return GetMddPropertyOrDefault("Own_Startup_GAV", false); }
        }

        public bool UsingOwnStartupForRemoteTAG
        {
            get { return GetMddPropertyOrDefault("Own_Startup_Remote_TAG", false); }
        }

        public bool UsingStartupOfCommunication
        {
            get
            {
                // The result is true unless both own-startup flags are true; for example, GAV true
                // and RemoteTAG false gives true, and both true gives false.
                return !OwnStartupGAV || !OwnStartupRemoteTAG;
            }
        }

        /// <summary>
        /// determines if FB PG STARTUP is Used
        /// </summary>
        public bool FbPgStartup
        {
            get { return GetMddPropertyOrDefault("Used_FB_PG_STARTUP", false); }
        }

        /// <summary>
        /// determines wheter OMS starts up all providers it has found by calling FB_IN_STARTUP
        /// </summary>
        public bool FbInStartup
        {
            get { return GetMddPropertyOrDefault("Used_FB_IN_STARTUP", false); }
        }
        /// <summary>
        /// determines whether TIS runs in reduced mode
        /// </summary>
        public bool TisReducedMode
        {
            get { return GetMddPropertyOrDefault("TisReducedMode", false); }
        }
        /// <summary>
        /// returns the maximum weight a member may have at MSS 0x5300(startup_behavior) 1400, 1200 and simatic controller 
        /// it represents the isochronous weight
        /// </summary>
        public int MssMaxWeight
        {
            // Falls back to 0 when MssMaxWeight is absent, so a 0 can mean either no limit was
            // found or a stored limit of 0.
            get { return GetMddPropertyOrDefault("MssMaxWeight", 0); }
        }
        /// <summary>
        /// returns the maximum weight a member may have. At MSS 0x5300(start_beh) at 400 at MSS 0x0300(start_channel) it represents the full weight the member may have 
        /// (isochronous+non-isochronous)
        /// </summary>
        public int MssMaxTotalWeight
        {
            get { return GetMddPropertyOrDefault("MssMaxTotalWeight", 0); }
        }

        public int PlusSfcsCount
        {
            // Reads MsmPlusSfcsCount_NEW, not a key named after the member, and falls back to 0.
            get { return GetMddPropertyOrDefault("MsmPlusSfcsCount_NEW", 0); }
        }

        public int StartupTimeout
        {
            // Reads Edit_Startup_Timeout and returns 0 when that key is absent.
            get { return GetMddPropertyOrDefault("Edit_Startup_Timeout", 0); }
        }

        #endregion //IMDDServiceEdit
    }
}
