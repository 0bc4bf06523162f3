/*
 * Fetches the frame data of one IO device connector and makes sure the sync domain's computed data
 * is current first. GetFrameDataList finds the sync domain of the connector's parent interface and
 * its AcfSyncDomain, and runs the Cytato and SLC sequence when the domain is flagged dirty. It
 * then queries frame data for the whole device or, when a station number is given, for the
 * matching DP slave head. If that query yields nothing, it increases the SLC counters, runs the
 * sequence again and queries once more.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.CalculationStrategies
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    internal class PnFrameDataCollector : IPnFrameDataCollector
    {
        private const byte s_SlcGroupsToExecute = 31;

        private readonly ICoreObject m_IoDeviceConnector;
        /// <summary>
        /// Parent of the connector; its own parent's config is searched for the DP master
        /// submodule.
        /// </summary>
        private readonly ICoreObject m_DeviceInterface;
        private readonly int? m_StationNumber;

        public PnFrameDataCollector(ICoreObject ioDeviceConnector, int? stationNumber)
        {
            m_IoDeviceConnector = ioDeviceConnector ?? throw new ArgumentNullException(nameof(ioDeviceConnector));
            m_DeviceInterface = ioDeviceConnector.GetParent();
            m_StationNumber = stationNumber;
        }

        /// <summary>
        /// Collects the <see cref="IPnFrameData"/> from the current io device. Returns null or empty list if cannot collect.
        /// </summary>
        public IList<IPnFrameData> GetFrameDataList()
        {
            var syncDomain = GetSyncDomain();
            if (syncDomain == null)
            {
                // A null result means no frame data at all; IoDeviceConnector treats null and an
                // empty list the same way.
                return null;
            }

            var acfSyncDomain = GetAcfSyncDomain(syncDomain);
            if (acfSyncDomain == null)
            {
                return null;
            }

            // The sequence runs only for a dirty domain, so the existing frame data of a clean
            // domain is read as it is.
            if (IsDomainDirty(syncDomain))
            {
                acfSyncDomain.ExecuteCytatoAndSlcSequence(string.Empty, s_SlcGroupsToExecute);
            }

            var configObject = m_IoDeviceConnector.GetConfigObject();
            IList<IPnFrameData> frameData;
            if (m_StationNumber.HasValue)
            {
                var dpMasterSubmodule = m_DeviceInterface.GetParent().GetConfigObject().GetDpMasterSubmodule();
                var slaveHead = GetSlaveHead(dpMasterSubmodule);
                if (slaveHead == null)
                {
                    // When no head has this station number, the call ends with an empty list and
                    // skips the fallback below.
                    return new List<IPnFrameData>();
                }
                // The hash of the head's object id is passed as the conduct number to the frame
                // data query.
                var conductNumber = slaveHead.ConfigObject.CoreObject.Id.GetHashCode();
                frameData = NavigationUtilities.GetPnFrameDataListOfIODevice(configObject, conductNumber, false, null);
            }
            else
            {
                frameData = configObject.GetPnFrameDataListOfIODevice(false, null);
            }

            // fallback
            if (frameData == null || frameData.Count == 0)
            {
                // The retry queries without a conduct number, like the branch used when no station
                // number is given. Its result is returned even if it is still empty.
                syncDomain.IncreaseSLCCountersOfAddressContainersInSyncDomain();
                acfSyncDomain.ExecuteCytatoAndSlcSequence(string.Empty, s_SlcGroupsToExecute);

                frameData = configObject.GetPnFrameDataListOfIODevice(false, null);
            }

            return frameData;
        }

        private IConfigObject GetSlaveHead(IConfigObject dpMaster)
        {
            if (dpMaster != null)
            {
                var heads = dpMaster.GetHeadModules();
                if (heads != null)
                {
                    foreach (IConfigObject head in heads)
                    {
                        var headStationnumber = head.GetPnStationNumberOfDpSlave();
                        // Returns the first head whose station number equals the given one. It
                        // returns null when the master is missing, its head list is missing or no
                        // head matches.
                        if (headStationnumber == m_StationNumber)
                        {
                            return head;
                        }
                    }
                }
            }

            return null;
        }

        /// <returns>
        /// Sync domain containig the RT communication
        /// </returns>
        private IConfigBase GetSyncDomain()
        {
            var deviceInterface = m_IoDeviceConnector.GetParent();
            return deviceInterface.GetConfigObject().GetSyncDomainOfInterface();
        }

        private IAcfSyncDomain GetAcfSyncDomain(IConfigBase syncDomain)
        {
            var acfName = "AcfSyncDomain";
            return syncDomain.AcfManager.GetAcfByName(acfName) as IAcfSyncDomain;
        }

        /// <summary>
        /// Queries the DirtyFlagDlc for <paramref name="syncDomain"/>.
        /// </summary>
        /// <param name="syncDomain">SyncDomain for which the dirty flag is to be queried.</param>
        /// <returns>True in case the sync domain is dirty; otherwise false</returns>
        private bool IsDomainDirty(IConfigBase syncDomain)
        {
            // Returns false when the dirty flag component cannot be loaded or is not an
            // IDomainDirtyFlag. The flag is looked up by the hash of the sync domain's object id.
            var dirtyFlag = syncDomain.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;

            return dirtyFlag != null && dirtyFlag.IsDomainDirty(syncDomain.CoreObject.Id.GetHashCode());
        }


    }
}
