using System;
using System.Collections.Generic;

using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Hardware;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
    /// <summary>
    /// Implementation of a central rack.
    /// </summary>
    public class CentralRack : ModuleContainer
    {
        /// <summary>
        /// Both flags are read once in the constructor; a WinLC CPU rack or HMI MPx77 rack is
        /// treated as internal.
        /// </summary>
        private bool m_xIsWinLCCPU = false;
        private bool m_xIsHMIMPx77 = false;
        /// <summary>
        /// One shared read-only table for all racks, with only the process band mapped to the slot
        /// category.
        /// </summary>
        private static readonly IDictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        private static IDictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {
                    MessageBandType.Process, 
                    AlarmCategoryTypeId.Slot
                }
            };
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="adapterType"></param>
        /// <param name="station"></param>
        /// <param name="nodeBaseInfo"></param>
        /// <param name="serviceProvider"></param>
        public CentralRack(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider ) :
            base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
            // The two checks are independent; either one being true makes the rack internal.
            m_xIsWinLCCPU   = HWCheck.CentralRackIsWinLCCPU(nodeBaseInfo);
            m_xIsHMIMPx77   = HWCheck.CentralRackIsHMIMPx77(nodeBaseInfo);
        }

        /// <summary>
        /// Returns the address info.
        /// </summary>
        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            // Address, internal flag and hierarchy must use the same condition so these racks stay
            // consistent as internal components.
            if (m_xIsWinLCCPU == true || m_xIsHMIMPx77 == true)
            {
                // A fixed internal address is reported instead of the configured one for these
                // racks.
                return new ComponentInfoBaseGetAddressReturnValue(52225, AddressType.INTERNAL);
            }
            else
            {
                return base.GetAddressInfo();
            }
        }

        /// <summary>
        /// Returns whether internal (i.e. no address) or not.
        /// </summary>
        public override bool IsInternal()
        {
            // Must agree with the address override above, which reports an internal address type
            // under the same condition.
            if (m_xIsWinLCCPU == true || m_xIsHMIMPx77 == true)
            {
                return true;
            }
            else
            {
                return base.IsInternal();
            }
        }

        /// <summary>
        /// Returns the hierarchy type.
        /// </summary>
        public override HierarchyLevel GetHierarchy()
        {
            if (m_xIsWinLCCPU == true || m_xIsHMIMPx77 == true)
            {
                // The internal hierarchy level matches the internal address type reported above.
                return HierarchyLevel.HIER_INT;
            }
            else
            {
                return base.GetHierarchy();
            }
        }

        /// <summary>
        /// Returns the subsystem id.
        /// </summary>
        public override int GetSubSystemId()
        {
            // Racks never report a subsystem; -1 stands for none.
            return -1;
        }

        /// <summary>
        /// Returns the slave alarm mode mask of the device. Reviewed with reference implementation.
        /// </summary>
        public override SlaveAlarmModes GetSlaveAlarmMode()
        {
            return (SlaveAlarmModes.MASTER_DEVICE_SIACT | SlaveAlarmModes.FOR_HARDWARE);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="redundant"></param>
        public override int GetSystemId(bool redundant)
        {
            // Always -1, whether or not redundancy is requested.
            return -1;
        }

        /// <summary>
        /// Return the supported message types.
        /// </summary>
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get { return s_SupportedMessageTypes; }
        }
    }
}
