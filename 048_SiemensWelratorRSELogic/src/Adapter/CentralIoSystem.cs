using System;
using System.Collections.Generic;

using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
    /// <summary>
    /// Class representing a central I/O subsystem
    /// </summary>
    public class CentralIoSystem: IoSystem, IAdapterInfo
    {
        /// <summary>
        /// Only the process band is supported, mapped to the process category, the same as the
        /// central master system.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.Process, AlarmCategoryTypeId.Process }
            };
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="adapterType">AdapterType</param>
        /// <param name="station">station adapter</param>
        /// <param name="nodeBaseInfo">node info base</param>
        /// <param name="serviceProvider">service provider</param>
        public CentralIoSystem(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
        }

        /// <summary>
        /// Returns the Slave Alarm Mode. Reviewed with reference implementation.
        /// </summary>
        /// <returns></returns>
        public override SlaveAlarmModes GetSlaveAlarmMode()
        {
            // Same mask as the central master system and the central rack.
            return SlaveAlarmModes.MASTER_DEVICE_SIACT | SlaveAlarmModes.FOR_HARDWARE;
        }

        /// <summary>
        /// Return the supported message types.
        /// </summary>
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get { return s_SupportedMessageTypes; }
        }        
        
        /// <summary>
        /// Returns the system id, using the constant master system id if available
        /// and not redundant; otherwise the base calculation is used.
        /// </summary>
        /// <param name="redundant">redundancy</param>
        public override int GetSystemId(bool redundant)
        {
            // A constant id of zero counts as valid; only negative values fall back. Redundant
            // requests always use the base calculation.
            if ((IDeviceConstMasterSystemID >= 0) && (false == redundant))
                return IDeviceConstMasterSystemID;
            return base.GetSystemId(redundant);
        }
    }
}
