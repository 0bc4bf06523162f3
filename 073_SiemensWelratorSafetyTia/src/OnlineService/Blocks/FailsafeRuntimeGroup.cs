/*
 * Represents one failsafe runtime group on the device. SetAttributes copies the name, group number
 * and control-instance RID from an offline runtime group. It also loads the group data, either
 * from the proxy or, on a device error, as a fresh factory instance, and applies the offline
 * values to it. WriteToOnlineTree then writes that data, the number and the RID to the proxy, so
 * SetAttributes has to run first.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks
{
    internal class FailsafeRuntimeGroup : FOnlineObject, IFailsafeRuntimeGroup
    {
        private IFailsafeRtgData m_FailsafeRtgData;

        public FailsafeRuntimeGroup(IFOnlineAccessProxy accessProxy, IBlockFactory blockFactory) : base(accessProxy)
        {
            BlockFactory = blockFactory;
        }

        private static uint ObjectRidRtg1 => 2314797057;
        private static uint ObjectRidRtg2 => 2314797058;

        /// <summary>
        /// A new list is built on each access; it holds the two fixed runtime-group RIDs.
        /// </summary>
        public static IEnumerable<UInt32> ObjectRids => new List<UInt32>(){
            ObjectRidRtg1,
            ObjectRidRtg2
        };

        private IBlockFactory BlockFactory { get; }

        private UInt32 RtgNumber { get; set; }
        private UInt32 RtgSysInfoDbRid { get; set; }

        private IFailsafeRtgData RtgData
        {
            get
            {
                // Loaded once: if reading from the proxy throws a device exception, an empty
                // factory instance is used and kept instead.
                if (m_FailsafeRtgData == null)
                {
                    try
                    {
                        m_FailsafeRtgData = OnlineAccessProxy.RtgData;
                    }
                    catch (FOnlineOmsException)
                    {
                        m_FailsafeRtgData = BlockFactory.CreateFailsafeRtgData();
                    }
                }
                return m_FailsafeRtgData;
            }
        }

        private void SetRtgData(bool consistentUploadEnabled)
        {
            OnlineAccessProxy.SetRtgData(m_FailsafeRtgData, consistentUploadEnabled);
        }

        /// <summary>
        /// Reads from the proxy on every access and bypasses the data loaded through RtgData.
        /// </summary>
        public IFailsafeRtgData RuntimegroupData => OnlineAccessProxy.RtgData;

        public void SetAttributes(IFRuntimegroup offlineRtg)
        {
            if (offlineRtg == null)
            {
                throw new ArgumentNullException(nameof(offlineRtg));
            }
            Name = offlineRtg.Name;
            RtgNumber = (UInt32)offlineRtg.RuntimegroupID;
            RtgSysInfoDbRid = offlineRtg.ControlBlocks.Control1Instance.Rid;
            RtgData.SetAttributes(offlineRtg);
        }

        public void WriteToOnlineTree(bool consistentUploadEnabled)
        {
            SetRtgData(consistentUploadEnabled);
            OnlineAccessProxy.RtgNumber = RtgNumber;
            OnlineAccessProxy.RidOfRtgSysInfoDb = RtgSysInfoDbRid;
        }
    }
}
