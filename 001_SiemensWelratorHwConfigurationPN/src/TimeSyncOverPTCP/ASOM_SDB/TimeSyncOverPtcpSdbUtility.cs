namespace Siemens.Welrator.HwConfiguration.PNFunctions.TimeSyncOverPTCP.ASOM_SDB
{
    using System;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.TimeSyncOverPTCP.Logic;

    /// <summary>
    /// Static class to read the PN interface settings and provide the byte[] that must
    /// be sent in SDB 0x812C
    /// </summary>
    internal class TimeSyncOverPtcpSdbUtility : DataRecordStruct
    {
        /// <summary>
        /// Structure details to generate PD Synchronization Time
        /// </summary>
        #region PD Synchronzation File Sturcture
        private const int s_MasterStartupTime = 0;
        private const int s_SyncId = 1;
        private const int s_SyncPropertiesRoleSlave = 1;
        private const int s_SyncPropertiesRoleMaster = 2;
        private const int s_MasterPrioritySlave = 0;
        private const int s_MasterPriorityMaster = 1;
        private const int s_PtcpMasterPriority2 = 255;
        private const int s_PtcpTimeoutFactor = 3;
        private const uint s_ReservedIntervalBegin = 0;
        private const uint s_ReservedIntervalEnd = 0;
        private const uint s_PllWindow = 100000; // 100 msec
        private const uint s_SyncSendFactor = 9600;
        private const int s_SendClockFactor = 0;
        private const int s_BlockType = 0x0203;
        private const int s_BlockLength = 0x31; // Fixed Block of 49 bytes.
        private const int s_BlockVersion = 0x0102;
        #endregion

        /// <summary>
        /// Fills the PD Sync Time Data to be send over the method request.
        /// </summary>
        /// <param name="methodData">Method Data</param>
        /// <param name="interfaceSubmodule">PN Interface Submodule</param>
        /// <returns>Returns true of false based on the arguments found in the Method Request.</returns>
        internal static bool FillPdSyncTimeDataStruct(IMethodData methodData, IConfigBase interfaceSubmodule)
        {
            methodData.ReturnValue = false;

            byte[] pdSyncTimeStructToSend = GetPdSyncTimeData(interfaceSubmodule);

            // A null or empty record counts as failure and leaves the argument unchanged.
            if (pdSyncTimeStructToSend != null && pdSyncTimeStructToSend.Length > 0)
            {
                methodData.Arguments["PDSyncTimeStructEntry"] = pdSyncTimeStructToSend;
                methodData.ReturnValue = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills the PD Sync Time Data to be send over the method request.
        /// </summary>
        /// <param name="interfaceSubmodule">PN Interface Submodule</param>
        /// <returns>Returns array of Byte</returns>
        internal static byte[] GetPdSyncTimeData(IConfigBase interfaceSubmodule)
        {
            // When no name is configured, the default domain is used. The same string feeds both
            // the UUID and the name bytes of the record.
            string timeSyncDomainName = interfaceSubmodule.ConfigObject.AttributeAccess.GetAnyAttribute<string>("TimeSyncDomainName", new AttributeAccessCode(), "PTCPTimedomain01");
            PDSyncTimeStruct pdSyncTimeStructEntry = new PDSyncTimeStruct();
            // The ID depends only on the timing constants and the domain name, so interfaces with
            // the same domain name get the same ID.
            pdSyncTimeStructEntry.PTCPSubdomainID = GetTimeSyncDomainUuid(timeSyncDomainName);
            pdSyncTimeStructEntry.ReservedIntervalBegin = s_ReservedIntervalBegin;
            pdSyncTimeStructEntry.ReservedIntervalEnd = s_ReservedIntervalEnd;
            pdSyncTimeStructEntry.PLLWindow = s_PllWindow;
            pdSyncTimeStructEntry.SyncSendFactor = s_SyncSendFactor;
            pdSyncTimeStructEntry.SendClockFactor = s_SendClockFactor;
            pdSyncTimeStructEntry.PTCPTimeoutFactor = s_PtcpTimeoutFactor;

            // For Off or any other role, SyncRole and PTCPMasterPriority1 stay 0, because the data
            // buffer starts zeroed.
            switch (PnAttributeUtility.GetAdjustedTimeSyncRole(interfaceSubmodule.ConfigObject))
            {
                case PnTimeSyncOverPtcpRole.Master:
                    {
                        pdSyncTimeStructEntry.SyncRole = s_SyncPropertiesRoleMaster;
                        pdSyncTimeStructEntry.PTCPMasterPriority1 = s_MasterPriorityMaster;
                        break;
                    }

                case PnTimeSyncOverPtcpRole.Slave:
                    {
                        pdSyncTimeStructEntry.SyncRole = s_SyncPropertiesRoleSlave;
                        pdSyncTimeStructEntry.PTCPMasterPriority1 = s_MasterPrioritySlave;
                        break;
                    }

                default:
                    break;
            }

            // Both fields take s_MasterStartupTime, which is 0.
            pdSyncTimeStructEntry.PTCPTakeoverTimeoutFactor = s_MasterStartupTime;
            pdSyncTimeStructEntry.PTCPMasterStartupTime = s_MasterStartupTime;
            pdSyncTimeStructEntry.SyncID = s_SyncId;
            pdSyncTimeStructEntry.PTCPMasterPriority2 = s_PtcpMasterPriority2;

            // These repeat the constructor values.
            pdSyncTimeStructEntry.BlockLength = s_BlockLength;
            pdSyncTimeStructEntry.BlockType = s_BlockType;
            pdSyncTimeStructEntry.BlockVersion = s_BlockVersion;
            
            pdSyncTimeStructEntry.SyncDomainName = timeSyncDomainName;

            return pdSyncTimeStructEntry.ToByteArray;
        }

        /// <summary>
        /// Generates MD5 encrypted Domain UUID based on the content of the container element.
        /// </summary>
        /// <param name="domainName">string with value of TimeSyncDomainName</param>
        /// <returns>TimeSyncDomainUuid byte array </returns>
        private static byte[] GetTimeSyncDomainUuid(string domainName)
        {
            byte[] timeSyncDomainUuid;
            // Example: 0, 0, 100000, 9600, 0 and 3 concatenate to "00100000960003". The domain
            // name is then appended, giving "00100000960003PTCPTimedomain01" for the default.
            string syncPropertyPllWindowSyncSendFactorSendClockFactor = s_MasterStartupTime.ToString()
                                                            + s_MasterStartupTime.ToString()
                                                            + s_PllWindow.ToString()
                                                            + s_SyncSendFactor.ToString()
                                                            + s_SendClockFactor.ToString()
                                                            + s_PtcpTimeoutFactor.ToString();

            string uuidBufferForEncryption = syncPropertyPllWindowSyncSendFactorSendClockFactor
                                           + domainName;

            // If hashing fails, a fixed 16-byte ID is used, so in that case every domain name
            // yields the same ID.
            if (!MD5Encryptor.Encrypt(uuidBufferForEncryption, out timeSyncDomainUuid))
            {
                timeSyncDomainUuid = new byte[] { 0xD6, 0xDF, 0x54, 0x19, 0x30, 0xBC, 0x76, 0x98, 0xE6, 0x97, 0x30, 0xD3, 0xB3, 0x44, 0x0D, 0xA5 };
            }

            return timeSyncDomainUuid;
        }
    }
}
