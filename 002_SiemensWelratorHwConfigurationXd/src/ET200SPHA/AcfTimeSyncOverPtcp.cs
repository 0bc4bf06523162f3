/*
 * Builds and publishes the time-synchronization-over-PTCP data for an interface, and checks that a
 * device using PTCP time sync is attached to a controller interface that also uses it. InitAcf
 * registers three callbacks with the framework's BaseActions, and PrepareRemove unregisters the
 * same three. The get-parameters path reads the "TimeSyncInPtcpMode" attribute, fills a
 * PDSyncTimeStruct from the class constants and the "PnTimeSyncOverPtcpRole" attribute, and
 * serializes it as an 8-byte header, a 45-byte body, the ASCII domain name and padding. For some
 * interfaces that block is then wrapped in a ParameterDatasetStruct frame. Results travel back
 * through IMethodData.Arguments["PDSyncTimeStructEntry"] and ReturnValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using PnTimeSyncOverPtcpRole = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnTimeSyncOverPtcpRole;
using PnIoOperatingMode = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIoOperatingMode;
using MD5Encryptor = Siemens.Welrator.HwConfiguration.PNFunctions.MD5Encryptor;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ET200SPHA
{
    /// <summary>
    /// Singleton ACF whose state is only compile-time constants; every callback reads what it needs
    /// from the configuration objects on each call.
    /// </summary>
    [AcfAttribute("AcfTimeSyncOverPtcp", AcfLifetimeState.Doable, 0, 0, 0)]
    class AcfTimeSyncOverPtcp : AcfSingletonBase
    {
        // Related attributes
        const int MasterStartupTime = 0;

        // Constants
        const int c_SyncId = 1;
        /// <summary>
        /// Role codes written into the SyncRole bits: 2 for a master, 1 for a slave, and 0 is left
        /// in place when the role attribute is neither.
        /// </summary>
        const int c_SyncPropertiesRoleSlave = 1, c_SyncPropertiesRoleMaster = 2;
        const int c_MasterPrioritySlave = 0, c_MasterPriorityMaster = 1;
        /// <summary>
        /// Written as PTCPMasterPriority2 for every role.
        /// </summary>
        const int c_PtcpMasterPriority2 = 0xFF;
        const int c_PtcpTimeoutFactor = 3;
        /// <summary>
        /// These six values (through c_PtcpTimeoutFactor) are both written into the block and
        /// concatenated into the text that GetTimeSyncDomainUuid hashes, so changing one also
        /// changes the subdomain ID.
        /// </summary>
        const uint c_ReservedIntervalBegin = 0, c_ReservedIntervalEnd = 0;
        const uint c_PllWindow = 100000; // ns
        const uint c_SyncSendFactor = 9600;
        const int c_SendClockFactor = 0; // = Baseclock
        /// <summary>
        /// 49 is the 45-byte body plus the version and reserved header fields, i.e. the 4 header
        /// bytes after the length field; the SyncDomainName setter later adds the name length and
        /// padding to it.
        /// </summary>
        const int c_BlockType = 0x0203, c_BlockLength = 49, c_BlockVersion = 0x0102;
        /// <summary>
        /// Used only as part of the UUID input text, not as the name stored in the block.
        /// </summary>
        const string c_DomainName = "PTCPsubdomain-100";
        /// <summary>
        /// Service ID passed to the consistency log when the PTCP mismatch error is reported.
        /// </summary>
        const string c_FeedbackServiceId = "AcfCPU410_5H_Feedback";

        // Constructor

        #region Constructors

        /// <summary>
        /// This constructor initializes the ACF 
        /// </summary>
        /// <param name="acfInfo">The acf info passed by the framework, used to initialize the
        /// superclass</param>
        public AcfTimeSyncOverPtcp(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #endregion

        // ==============================================================================================================
        // Section: Overridden public methods

        #region Public methods

        /// <summary>
        /// See <see cref="AcfBase.InitAcf"/> for detailed description.
        /// </summary>
        /// <param name="mgr"></param>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new System.ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);

            // The names and the priority passed here must match the ones in PrepareRemove exactly,
            // or the unregistration there does not find these entries.
            IBaseActions actions = mgr.BaseActions;
            actions.RegisterMethod("IsPTCPEnabledInInterface", Generic_IsPTCPEnabledInInterface);
            actions.RegisterMethod("GetPdSyncTimeParameters", GenericMethodGetPDSyncTimeStruct);
            actions.RegisterMulticastMethod("CheckConsistency", 5000, MulticastMethod_CheckConsistency);
        }

        /// <summary>
        /// Runs for the object being checked. It reports an error when that object sits under a
        /// head module, has TimeSyncInPtcpMode above 0, and its controller interface has the
        /// attribute at 0.
        /// </summary>
        protected virtual void MulticastMethod_CheckConsistency(IMethodData methodData)
        {
            ICheckConsistencyMethodData checkConsistencyMethodData = methodData as ICheckConsistencyMethodData;
            if (methodData == null)
            {
                return;
            }

            // The config object is used both as the module whose parent decides whether the check
            // applies and as the source of the local PTCP mode.
            IConfigBase module = (IConfigBase)methodData.ConfigObject;//get "TIO ET200SPHA-2 Slave"
            DeviceItemType DevItemTypeHM = DeviceItemType.Get((IConfigObject)NavigationUtilities.GetParent((IConfigObject)module));
            if (DevItemTypeHM != null && DevItemTypeHM.Headmodule)
            {
                // A missing attribute reads as 0 here, and the uint is truncated to its low byte
                // before being compared.
                byte localTimeInPTCP = (byte)module.AttributeAccess.GetAnyAttribute<uint>("TimeSyncInPtcpMode", new AttributeAccessCode(), 0u);
                IConfigObject Si = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(module);
                if (Si != null) 
                {
                    byte masterTimeInPTCP = (byte)Si.AttributeAccess.GetAnyAttribute<uint>("TimeSyncInPtcpMode", new AttributeAccessCode(), 0u);
                    // No error is raised when the controller interface cannot be found, or when
                    // both sides agree, including both being 0.
                    if (localTimeInPTCP > 0 && masterTimeInPTCP == 0)
                        InValidateModule(module, checkConsistencyMethodData, "CC_Error_TimeSync_Via_PTCP");
                }
                
            }
        }

        /// <summary>
        /// Logs errorMessageID against the module, with the module name and the controller
        /// interface name as message parameters, and then marks the module's check result as Error.
        /// </summary>
        private  void InValidateModule(IConfigBase module, ICheckConsistencyMethodData checkConsistencyMethodData, string errorMessageID)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            string ModuleName = module.AttributeAccess.GetAnyAttribute<string>("Name", accessCode, string.Empty);//HA

            // Looked up again rather than passed in. It is expected to be non-null because the
            // only caller calls this method only after the same lookup has succeeded.
            IConfigObject limObject = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(module);//DA
            string limObjectName = limObject.AttributeAccess.GetAnyAttribute<string>("Name", accessCode, string.Empty);

            ILocationNavigator navigator = GeneralUtilities.GetLocationNavigator(limObject);
            checkConsistencyMethodData.Log(module, c_FeedbackServiceId, errorMessageID, 
                new MessageCellParameters(navigator, ModuleName, limObjectName), null);

            // Setting the return code separately from Log is what makes the check fail; the log
            // entry alone only records the message.
            checkConsistencyMethodData.SetReturnCode(module, ActionReturnCode.Error);
        }

        /// <summary>
        /// Answers whether any head module of the device that owns the called object has PTCP time
        /// sync mode 1. ReturnValue is false when there is no device or no module matches.
        /// </summary>
        private void Generic_IsPTCPEnabledInInterface(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }
            bool isOK = false;

            IConfigBase devit = (IConfigBase)NavigationUtilities.GetDevice((IConfigObject)methodData.ConfigObject);
            if (devit != null)
            {
                // Stops at the first match, so later modules are never inspected once one head
                // module qualifies.
                foreach (IConfigBase hm in NavigationUtilities.GetModulesOfDevice(devit))
                {
                    isOK = CheckPtcpModeinHeadModule(hm);
                    if (isOK == true)
                    {
                        break;
                    }
                }
            }

            methodData.ReturnValue = isOK;
        }

        /// <summary>
        /// Only head modules count; for one, the decision is made on its IE submodule, not on the
        /// head module itself.
        /// </summary>
        bool CheckPtcpModeinHeadModule(IConfigBase headmodule)
        {
            bool isOk = false;

            if (headmodule != null && DeviceItemType.IsHeadmodule(headmodule)) // get DA < --HM
            {
                var DA = NavigationUtilities.GetIeSubmodule(headmodule.CoreObject, headmodule.HwcnBasicsFacade).GetConfigObject();
                if (DA != null)
                {
                    AttributeAccessCode localTimePtcpCode = new AttributeAccessCode();
                    byte localTimeInPTCP = (byte)DA.AttributeAccess.GetAnyAttribute<uint>("TimeSyncInPtcpMode", localTimePtcpCode, 0u);
                    // Requires a successful attribute read and the exact value 1. Other non-zero
                    // modes, which pass the checks in the consistency and get-parameters paths,
                    // give false here.
                    if (localTimePtcpCode.IsOkay && localTimeInPTCP == 1)
                    {
                        isOk = true;
                    }
                }
            }   
            return isOk;
        }

        /// <summary>
        /// Entry point for "GetPdSyncTimeParameters". It builds the data only when the ACF
        /// manager's owning object has a readable TimeSyncInPtcpMode above 0; otherwise ReturnValue
        /// is left unchanged.
        /// </summary>
        private void GenericMethodGetPDSyncTimeStruct(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            // Resolves the object that owns the ACF manager, not the argument object itself, so
            // every call is answered for that owner's interface.
            IConfigObject module = methodData.ConfigObject.AcfManager.ConfigObject.ConfigObject;
            AttributeAccessCode localTimePtcpCode = new AttributeAccessCode();
            byte localTimeInPTCP = (byte)module.AttributeAccess.GetAnyAttribute<uint>("TimeSyncInPtcpMode", localTimePtcpCode, 0u);
            if (localTimePtcpCode.IsOkay && localTimeInPTCP > 0)
            {
                GetPDSyncTimeStructInternal(methodData);
            }
        }

        /// <summary>
        /// Produces the PTCP sync-time record. Depending on the case, ReturnValue ends as the raw
        /// byte[] block, as true with a framed block stored in Arguments, or as false. Callers must
        /// therefore check the type of ReturnValue.
        /// </summary>
        public void GetPDSyncTimeStructInternal(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            IConfigObject module = methodData.ConfigObject.AcfManager.ConfigObject.ConfigObject;

            // Preset so every early exit below reports failure.
            methodData.ReturnValue = false;
            bool isRecordwithoutHeader = false;
            // Only the presence of the key matters; its value is never read.
            for (int i = 0; i < methodData.Arguments.Count; i++)
            {
                if (methodData.Arguments.AllKeys[i] == "isRecordwithoutHeader")
                {
                    isRecordwithoutHeader = true;
                }
            }  
            // An interface whose operating mode is Controller or MSAC1 is treated as Proxy, and
            // every other interface, including a null one, as Controller.
            PnInterfaceType pnInterfaceType = IsPnIoControllerOperatingModeActive(module) ? PnInterfaceType.Proxy : PnInterfaceType.Controller;

            if (FillPtcpPdSyncTimeDataStruct(methodData, module))
            {
                byte[] TimeSyncStruct = methodData.Arguments["PDSyncTimeStructEntry"] as byte[];

                if (TimeSyncStruct != null)
                {
                    // Here the bare block is returned directly in ReturnValue, and the Arguments
                    // entry keeps the same unframed bytes.
                    if (isRecordwithoutHeader || pnInterfaceType == PnInterfaceType.Controller)
                    {
                        methodData.ReturnValue = TimeSyncStruct;
                    }
                    else
                    {
                        // Pack the parameter data set in a data frame                       
                        ParameterDatasetStruct parameterDatasetStruct = new ParameterDatasetStruct(false);
                        // Record number stamped into the frame header. The frame is built with
                        // IsHeaderMotorolaFormat false, so ToByteArray writes its header through
                        // SwapBytes.
                        parameterDatasetStruct.ParaDSNumber = 0x802E;
                        parameterDatasetStruct.AddParaBlock(TimeSyncStruct);
                        // The framed bytes replace the bare block in Arguments, and ReturnValue
                        // becomes true instead of carrying the data.
                        methodData.Arguments["PDSyncTimeStructEntry"] = parameterDatasetStruct.ToByteArray;
                        methodData.ReturnValue = true;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the serialized block in Arguments["PDSyncTimeStructEntry"] and reports whether it
        /// did. The ReturnValue set here is overwritten by callers in GetPDSyncTimeStructInternal.
        /// </summary>
        internal static bool FillPtcpPdSyncTimeDataStruct(IMethodData methodData, IConfigObject interfaceSubmodule)
        {
            methodData.ReturnValue = false;
            byte[] PtcpTimeSyncData = GetPtcpSyncTimeData(interfaceSubmodule);
            if (PtcpTimeSyncData != null && PtcpTimeSyncData.Length != 0)
            {
                methodData.Arguments["PDSyncTimeStructEntry"] = PtcpTimeSyncData;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Serializes a fresh PDSyncTimeStruct. Every field except the role-dependent pair comes
        /// from the constants above, so only "PnTimeSyncOverPtcpRole" varies the output.
        /// </summary>
        internal static byte[] GetPtcpSyncTimeData(IConfigObject interfaceSubmodule)
        {
            PDSyncTimeStruct syncData = new PDSyncTimeStruct();
            syncData.PTCPSubdomainID = GetTimeSyncDomainUuid();

            syncData.ReservedIntervalBegin = c_ReservedIntervalBegin;
            syncData.ReservedIntervalEnd = c_ReservedIntervalEnd;
            syncData.PLLWindow = c_PllWindow;
            syncData.SyncSendFactor = c_SyncSendFactor;
            syncData.SendClockFactor = c_SendClockFactor;
            syncData.PTCPTimeoutFactor = c_PtcpTimeoutFactor;

            // An absent attribute reads as -1, which maps to NA below.
            int pntsPtcpMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnTimeSyncOverPtcpRole", new AttributeAccessCode(), -1);

            PnTimeSyncOverPtcpRole critAttr;
            if (pntsPtcpMode == 1)
            {
                critAttr = PnTimeSyncOverPtcpRole.Master;
            }
            else if (pntsPtcpMode == 2)
            {
                critAttr = PnTimeSyncOverPtcpRole.Slave;
            }
            else
            {
                critAttr = PnTimeSyncOverPtcpRole.NA;
            }

            // NA has no case, so SyncRole and PTCPMasterPriority1 keep the zeros of the freshly
            // allocated body buffer.
            switch (critAttr)
            {
                case PnTimeSyncOverPtcpRole.Master:
                    syncData.SyncRole = c_SyncPropertiesRoleMaster;
                    syncData.PTCPMasterPriority1 = c_MasterPriorityMaster;
                    break;
                case PnTimeSyncOverPtcpRole.Slave:
                    syncData.SyncRole = c_SyncPropertiesRoleSlave;
                    syncData.PTCPMasterPriority1 = c_MasterPrioritySlave;
                    break;
            }

            syncData.PTCPTakeoverTimeoutFactor = 0;
            syncData.PTCPMasterStartupTime = MasterStartupTime;
            syncData.SyncID = c_SyncId;
            syncData.PTCPMasterPriority2 = c_PtcpMasterPriority2;
            // This value is overwritten when SyncDomainName is assigned below. The name must
            // therefore be set after BlockLength, or the name length and padding would be lost
            // from the header.
            syncData.BlockLength = c_BlockLength;
            syncData.BlockType = c_BlockType;
            syncData.BlockVersion = c_BlockVersion;
            // The setter records length 17 and sets BlockLength to 49 + 17 plus the 4-byte
            // alignment padding for 66.
            syncData.SyncDomainName = "PTCPSubdomain-100";

            return syncData.ToByteArray;
        }

        /// <summary>
        /// Derives the PTCP subdomain ID from the block parameters, so peers configured with the
        /// same constants get the same ID.
        /// </summary>
        static byte[] GetTimeSyncDomainUuid()
        {
            // With the current constants the text is "00100000960003PTCPsubdomain-100".
            String tempDomainDescription =
                c_ReservedIntervalBegin.ToString() +
                c_ReservedIntervalEnd.ToString() +
                (c_PllWindow).ToString() +
                (c_SyncSendFactor).ToString() +
                c_SendClockFactor.ToString() +
                c_PtcpTimeoutFactor.ToString() +
                c_DomainName;

            byte[] uuid;
            // The fixed bytes below are used only when Encrypt returns false. The result is
            // written at offset 0 of the block, where the PTCPSubdomainID getter reads 16 bytes.
            if (!MD5Encryptor.Encrypt(tempDomainDescription, out uuid))
            {
                // Fall back to the default gsdml uuid.
                uuid = new byte[] { 0xd6, 0xdf, 0x54, 0x19, 0x30, 0xbc, 0x76, 0x98, 0xe6, 0x97, 0x30, 0xd3, 0xb3, 0x44, 0x0d, 0xa5 };
            }

            return uuid;
        }

        /// <summary>
        /// True only for the Controller and MSAC1 operating modes; a null interface gives false.
        /// </summary>
        internal static bool IsPnIoControllerOperatingModeActive(IConfigObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
                return false;

            PnIoOperatingMode pnIoOperatingMode = interfaceSubmodule.GetOperatingMode();
            if (pnIoOperatingMode == PnIoOperatingMode.Controller || pnIoOperatingMode == PnIoOperatingMode.MSAC1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first two bytes of BitConverter.GetBytes, which on a little-endian host are
        /// the low 16 bits, least significant byte first. Any higher bits of val are dropped.
        /// </summary>
        internal static byte[] SwapBytes(int val)
        {
            byte[] tmp = BitConverter.GetBytes(val);
            byte[] res = new byte[2];
            Array.Copy(tmp,res,2);

            return res;
        }

        /// <summary>
        /// Undoes InitAcf with the same names, priority and delegate. A null manager skips the
        /// unregistration but still runs the base cleanup.
        /// </summary>
        public override void PrepareRemove(IAcfManager acfManager)
        {
            // All three methods registered in InitAcf are unregistered here.
            base.PrepareRemove();
            if (acfManager != null)
            {
                acfManager.BaseActions.UnregisterMethod("IsPTCPEnabledInInterface");
                acfManager.BaseActions.UnregisterMethod("GetPdSyncTimeParameters");
                acfManager.BaseActions.UnregisterMulticastMethod("CheckConsistency", 5000, MulticastMethod_CheckConsistency);
            }
        }

        /// <summary>
        /// Fixed 45-byte body laid out by offset: subdomain ID 0-15, four 32-bit fields at 16-31,
        /// four 16-bit fields at 32-39, sync properties at 40, the two priorities at 42 and 43, and
        /// the name length at 44. The domain name itself is kept outside the buffer and appended at
        /// serialization.
        /// </summary>
        internal class PDSyncTimeStruct : DataRecordStruct
        {
            internal const int blockLength = 45;
            private byte[] m_data;

            private string m_DomainName = "";

            internal PDSyncTimeStruct()
            {
                m_data = new byte[blockLength];
            }

            /// <summary>
            /// Wraps the given array as the body without copying it or checking its length. The
            /// domain name starts empty and the header starts at zeros.
            /// </summary>
            internal PDSyncTimeStruct(byte[] data)
            {
                m_data = data;
            }

            internal byte[] Data { get { return m_data; } }

            public byte[] PTCPSubdomainID
            {
                get { return m_data.ReadBuffer(0, 16); }
                set { m_data.WriteBuffer(0, value); }
            }

            public UInt32 ReservedIntervalBegin
            {
                get { return m_data.Read32(16); }
                set { m_data.Write32(16, value); }
            }

            public UInt32 ReservedIntervalEnd
            {
                get { return m_data.Read32(20); }
                set { m_data.Write32(20, value); }
            }

            public UInt32 PLLWindow
            {
                get { return m_data.Read32(24); }
                set { m_data.Write32(24, value); }
            }

            public UInt32 SyncSendFactor
            {
                get { return m_data.Read32(28); }
                set { m_data.Write32(28, value); }
            }

            public int SendClockFactor
            {
                get { return (int)m_data.Read16(32); }
                set { m_data.Write16(32, value); }
            }

            public int PTCPTimeoutFactor
            {
                get { return (int)m_data.Read16(34); }
                set { m_data.Write16(34, value); }
            }

            public int PTCPTakeoverTimeoutFactor
            {
                get { return (int)m_data.Read16(36); }
                set { m_data.Write16(36, value); }
            }

            public int PTCPMasterStartupTime
            {
                get { return (int)m_data.Read16(38); }
                set { m_data.Write16(38, value); }
            }

            /// <summary>
            /// Whole 16-bit word at offset 40; SyncRole and SyncID are bitfields inside this same
            /// word, so writing it replaces both.
            /// </summary>
            public int SyncProperties
            {
                get { return (int)m_data.Read16(40); }
                set { m_data.Write16(40, value); }
            }

            /// <summary>
            /// Bitfield in the word at offset 40, addressed with arguments 0 and 2; it shares that
            /// word with SyncID and SyncProperties.
            /// </summary>
            public int SyncRole
            {
                get
                {
                    return (int)m_data.ReadBitfieldBased16(40, 0, 2);
                }
                set
                {
                    m_data.WriteBitfieldBased16(40, 0, 2, value);
                }
            }

            /// <summary>
            /// Bitfield in the same word at offset 40, addressed with arguments 8 and 5.
            /// GetPtcpSyncTimeData writes 1 here.
            /// </summary>
            public int SyncID
            {
                get
                {
                    return (int)m_data.ReadBitfieldBased16(40, 8, 5);
                }
                set
                {
                    m_data.WriteBitfieldBased16(40, 8, 5, value);
                }
            }


            public int PTCPMasterPriority1
            {
                get { return (int)m_data.Read8(42); }
                set { m_data.Write8(42, value); }
            }

            public int PTCPMasterPriority2
            {
                get { return (int)m_data.Read8(43); }
                set { m_data.Write8(43, value); }
            }

            /// <summary>
            /// One byte, so a name longer than 255 characters does not fit in this field.
            /// </summary>
            public int SyncDomainNameLength
            {
                get { return (int)m_data.Read8(44); }
                set { m_data.Write8(44, value); }
            }

            /// <summary>
            /// Assigning a name updates both the length byte and the header BlockLength. The length
            /// counts characters, which matches the byte count of the ASCII encoding used in
            /// ToByteArray.
            /// </summary>
            public string SyncDomainName
            {
                get
                {
                    return m_DomainName;
                }
                set
                {
                    m_DomainName = value;
                    SyncDomainNameLength = m_DomainName.Length;
                    // 66 here and the 70 bytes counted in ToByteArray differ by exactly 4, so a
                    // 4-byte alignment gives both the same padding and BlockLength covers the
                    // bytes that are appended.
                    int paddingbytes = BufferManager.Alignment(c_BlockLength + SyncDomainNameLength, 4);
                    BlockLength = c_BlockLength + SyncDomainNameLength + paddingbytes;
                }
            }

            /// <summary>
            /// Concatenates header, body, ASCII name and zero padding. For the name in use that is
            /// 8 + 45 + 17 = 70 bytes before padding.
            /// </summary>
            public byte[] ToByteArray
            {
                get
                {
                    byte[] syncDomainNameBytes = ASCIIEncoding.ASCII.GetBytes(m_DomainName);
                    List<byte> data = new List<byte>();
                    data.AddRange(header);
                    data.AddRange(m_data);
                    data.AddRange(syncDomainNameBytes);
                    // Pads the whole record, header included, to the 4-byte alignment.
                    int paddingbytes = BufferManager.Alignment(data.Count, 4);
                    data.AddRange(new byte[paddingbytes]);
                    return data.ToArray();
                }
            }
        }

        /// <summary>
        /// Eight-byte block header made of four 16-bit fields: type, length, version and reserved.
        /// Reserved is never assigned here and stays 0.
        /// </summary>
        internal class DataRecordStruct
        {
            protected byte[] header = new byte[8];
            protected byte[] data = new byte[0];


            public int BlockType
            {
                get { return (int)header.Read16(0); }
                // The char cast keeps only the low 16 bits of value.
                set { header.Write16(0, (char)value); }
            }

            public int BlockLength
            {
                get { return (int)header.Read16(2); }
                set { header.Write16(2, (char)value); }
            }

            public int BlockVersion
            {
                get { return (int)header.Read16(4); }
                set { header.Write16(4, (char)value); }
            }

            public int Reserved
            {
                get { return (int)header.Read16(6); }
                set { header.Write16(6, (char)value); }
            }
        }

        /// <summary>
        /// Frame around parameter blocks: an 8-byte header of four 16-bit fields followed by the
        /// added blocks in the order they were added.
        /// </summary>
        internal class ParameterDatasetStruct
        {
            internal const int blockLength = 8;

            private byte[] m_data;

            private bool headerFormatMotorola;
            private IList<byte[]> listSubBlocks = new List<byte[]>();//in the existing case only one "PDSyncTimeStruct" here.
            
            /// <summary>
            /// Block length starts at 8 to count the header itself; length, number and identifier
            /// start at 0 from the new buffer.
            /// </summary>
            public ParameterDatasetStruct(bool IsHeaderMotorolaFormat)
            {
                m_data = new byte[blockLength];
                ParaDSBlockLength = blockLength;
                headerFormatMotorola = IsHeaderMotorolaFormat;
            }

            /// <summary>
            /// Uses the given array as the header. Nothing is added to the lengths, and the frame
            /// is written in the swapped Intel form because headerFormatMotorola keeps its default
            /// false.
            /// </summary>
            public ParameterDatasetStruct(byte[] data)
            {
                m_data = data;
            }

            internal byte[] Data { get { return m_data; } }

             

            public int ParaDSBlockLength
            {
                get { return (int)m_data.Read16(0); }
                set { m_data.Write16(0, value); }
            }

            public int ParaDSLength
            {
                get { return (int)m_data.Read16(2); }
                set { m_data.Write16(2, value); }
            }

            public int ParaDSNumber
            {
                get { return (int)m_data.Read16(4); }
                set { m_data.Write16(4, value); }
            }

            public int ParaDSIdentifier
            {
                get { return (int)m_data.Read16(6); }
                set { m_data.Write16(6, value); }
            }


            /// <summary>
            /// Adds the block's size to both lengths. One 72-byte block, for example, gives
            /// ParaDSLength 72 and ParaDSBlockLength 80. The array is stored by reference and read
            /// again by ToByteArray.
            /// </summary>
            public void AddParaBlock(byte[] param)
            {
                listSubBlocks.Add(param);
                ParaDSLength += param.Length;
                ParaDSBlockLength += param.Length;
            }

            public byte[] ToByteArray
            {               
                get
                {
                    List<byte> data = new List<byte>();
                    // The Intel form rebuilds the header field by field through SwapBytes, while
                    // the Motorola form appends the stored header buffer as it is.
                    if (!headerFormatMotorola)
                    {
                        SetHeaderIntelFormat(ref data);

                    }
                    else
                        data.AddRange(m_data);



                    foreach (var s in listSubBlocks)
                    {
                        data.AddRange(s);
                    }
                    return data.ToArray();
                }
            }

            /// <summary>
            /// Emits the four header fields in buffer order, each as the two bytes produced by
            /// SwapBytes, for 8 bytes in total.
            /// </summary>
            private void SetHeaderIntelFormat(ref List<byte> _data)
            {
                _data.AddRange(SwapBytes(ParaDSBlockLength));
                _data.AddRange(SwapBytes(ParaDSLength));
                _data.AddRange(SwapBytes(ParaDSNumber));
                _data.AddRange(SwapBytes(ParaDSIdentifier));
            }
        }

        #endregion

    }
}
