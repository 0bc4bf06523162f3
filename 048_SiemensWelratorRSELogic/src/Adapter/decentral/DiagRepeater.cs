/*
 * Models a PROFIBUS diagnostic repeater as a module container whose answers come straight from its
 * node data. GetSlaveAlarmMode decodes the low bits of the physical address info into alarm mode
 * flags. GetSystemId asks the IoSystem attached to the parent node for the non-redundant view and
 * returns 0 for the redundant view. GetProfibusAddress reads the PB physical address, and
 * SupportedMessageTypes exposes one static dictionary that is built once at type initialization
 * and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Exceptions;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    public class DiagRepeater : ModuleContainer
    {
        #region Constructor

        /// <summary>
        /// Constructor for DiagnosticRepeater
        /// </summary>
        /// <param name="adapterType"></param>
        /// <param name="station"></param>
        /// <param name="nodeBaseInfo"></param>
        /// <param name="serviceProvider"></param>
        public DiagRepeater(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider) : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
        }
        #endregion

        #region Interface
        /// <summary>
        /// Retrieves the SlaveAlarmMode from the address info of the physical address of this diagnostic repeater.
        /// </summary>
        /// <returns></returns>

        public override SlaveAlarmModes GetSlaveAlarmMode()
        {
            SlaveAlarmModes slaveAlarmMode = SlaveAlarmModes.None;
            // 4 is the value used when there is no node data, so a repeater without NodeBase
            // reports AlarmsForAllStations.
            ulong addr = 4;
            if ((null != ComponentInfo) && (null != ComponentInfo.NodeBase))
            {
                addr = ComponentInfo.NodeBase.PhysicalAddressAddressInfo;
            }
            // Only bits 1, 2 and 4 are tested and higher bits are ignored; for example, addr 3
            // gives AlarmsForAllStations combined with ConfigurableNumbers, and addr 8 gives None.
            if (0 != (addr & 1))
            {
                slaveAlarmMode |= SlaveAlarmModes.AlarmsForAllStations;
            }
            if (0 != (addr & 2))
            {
                slaveAlarmMode |= SlaveAlarmModes.ConfigurableNumbers;
            }
            // Bit 4 sets the same AlarmsForAllStations flag as bit 1, so addr 5 and addr 1 give
            // the same result.
            if (0 != (addr & 4))
            {
                slaveAlarmMode |= SlaveAlarmModes.AlarmsForAllStations;
            }
            return slaveAlarmMode;
        }

        /// <summary>
        /// Retrieves the SystemId of this IoDevice.
        /// </summary>
        /// <param name="redundant">Is the system the redundant view of this IoDevice.</param>
        /// <returns></returns>
        public override int GetSystemId(bool redundant)
        {
            int systemId;
            // Only the non-redundant view looks at the parent; the redundant view always yields 0
            // without touching ComponentInfo.
            if (false == redundant)
            {
                // The parent node's associated component must be an IoSystem; any other type, or
                // null, ends in the RseException below.
                IoSystem associate = ComponentInfo.Parent.AssociatedComponent as IoSystem;
                if (null != associate)
                {
                    systemId = associate.GetSystemId(redundant);
                }
                else
                {
                    throw new RseException("Unexpected behaviour. Component is not a IOSystem.");
                }
            }
            else
            {
                systemId = 0;
            }
            return systemId;
        }

        /// <summary>
        /// Retrieves the profibus physical addres.
        /// </summary>
        /// <returns></returns>
        public override int GetProfibusAddress()
        {
            // -1 is returned when ComponentInfo or its NodeBase is missing.
            int address = -1;
            if ((null != ComponentInfo) && (null != ComponentInfo.NodeBase))
            {
                address = ComponentInfo.NodeBase.PBPhysicalAddress;
            }
            return address;
        }
        #endregion

        #region Internal

        /// <summary>
        /// The map is built once by the static initializer and every repeater returns the same
        /// instance, so a change made through the property would affect all repeaters.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get { return s_SupportedMessageTypes; }
        }

        #endregion

        #region Private

        /// <summary>
        /// Holds 12 entries, and several band types share one category: the call-begin and
        /// call-complete bands of each OB map to that OB, StartUp also maps to OB100, and
        /// SchedulingError maps to DISABLE. Dictionary.Add throws on a duplicate key, so each band
        /// type may appear only once.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            Dictionary<MessageBandType, AlarmCategoryTypeId> temp = new Dictionary<MessageBandType, AlarmCategoryTypeId>();
            temp.Add(MessageBandType.Diagnostics, AlarmCategoryTypeId.DIAG_REPEATER);
            temp.Add(MessageBandType.SystemError, AlarmCategoryTypeId.OB82);
            temp.Add(MessageBandType.CallCompleteOB1, AlarmCategoryTypeId.OB1);
            temp.Add(MessageBandType.CallCompleteOB10, AlarmCategoryTypeId.OB10);
            temp.Add(MessageBandType.CallCompleteOB100, AlarmCategoryTypeId.OB100);
            temp.Add(MessageBandType.CallCompleteOB1000, AlarmCategoryTypeId.OB1000);
            temp.Add(MessageBandType.CallBeginOB1, AlarmCategoryTypeId.OB1);
            temp.Add(MessageBandType.CallBeginOB10, AlarmCategoryTypeId.OB10);
            temp.Add(MessageBandType.CallBeginOB100, AlarmCategoryTypeId.OB100);
            temp.Add(MessageBandType.CallBeginOB1000, AlarmCategoryTypeId.OB1000);
            temp.Add(MessageBandType.StartUp, AlarmCategoryTypeId.OB100);
            temp.Add(MessageBandType.SchedulingError, AlarmCategoryTypeId.DISABLE);
            return temp;
        }
        #endregion
    }
}
