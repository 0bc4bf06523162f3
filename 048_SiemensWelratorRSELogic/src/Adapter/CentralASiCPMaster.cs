/*
 * Models a centrally plugged ASi CP master on top of the decentral ASiCPMaster, reporting both
 * hardware state messages and diagnostics. The constructor keeps its arguments and takes the
 * virtual address enumerator from the component's node. It then draws a unique DP subsystem id
 * from the caller's running maximum, which the base constructor has already received.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
    public class CentralASiCPMaster : Siemens.Welrator.RSE.Logic.Adapter.decentral.ASiCPMaster
    {
        #region private fields
        /// <summary>
        /// Two mappings shared by all instances: class 0 to hardware state information and class 1
        /// to diagnostics, one more than ASiSlave maps.
        /// </summary>
        private static readonly Dictionary<Interfaces.StlStructures.MessageBandType, Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        /// <summary>
        /// Computed once in the constructor from the shared subsystem counter.
        /// </summary>
        private int m_UniqueDPSubsystemID;
        /// <summary>
        /// Null when the component or its node was absent at construction.
        /// </summary>
        private IEnumerator<Interfaces.Logic.Hardware.IVirtualAddress> m_VirtualAdressEnumerator;
        private Interfaces.Adapter.IStation? m_station;
        private Interfaces.Logic.Hardware.INodeBaseInfo? m_nodeBaseInfo;
        private Interfaces.Adapter.IModuleContainer? m_container;
        private IServiceProvider? m_serviceProvider;
        #endregion

        #region private methods
        private static Dictionary<Interfaces.StlStructures.MessageBandType, Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            Dictionary<Interfaces.StlStructures.MessageBandType, Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> mapping = new Dictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId>();

            mapping[Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType.MsgClass0] = Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId.HardwareStateInformationMessages;
            mapping[Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType.MsgClass1] = Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId.Diagnostics;

            return mapping;
        }




        #endregion
        /// <summary>
        /// maxSubsystemId is passed by reference, so the base constructor sees it first and
        /// CalculateUniqueDPSubsystemID then works on the value the base left.
        /// </summary>
        public CentralASiCPMaster(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType adapterType, Siemens.Welrator.Rse.Interfaces.Adapter.IStation station, Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo nodeBaseInfo, Siemens.Welrator.Rse.Interfaces.Adapter.IModuleContainer container, IServiceProvider? serviceProvider, ref int maxSubsystemId) : base(adapterType, station, nodeBaseInfo, container, serviceProvider, ref maxSubsystemId)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            m_station = station;
            m_nodeBaseInfo = nodeBaseInfo;
            m_container = container;
            m_serviceProvider = serviceProvider;

            // Reads ComponentInfo, so it has to stay in the body after the base constructor; the
            // result is null when the component or its node is missing.
            m_VirtualAdressEnumerator = PrepareVirtualCollection();

            m_UniqueDPSubsystemID = Siemens.Welrator.RSE.Logic.Adapter.decentral.ASiCPMaster.CalculateUniqueDPSubsystemID(ref maxSubsystemId);
        }
        private IEnumerator<Interfaces.Logic.Hardware.IVirtualAddress>? PrepareVirtualCollection()
        {
            IEnumerator<Siemens.Welrator.Rse.Interfaces.Logic.Hardware.IVirtualAddress>? virtualCollection = null;

            if (ComponentInfo != null && ComponentInfo.NodeBase != null)
            {
                virtualCollection = ComponentInfo.NodeBase.VirtualCollection;
            }

            return virtualCollection;
        }
        internal override IDictionary<Rse.Interfaces.StlStructures.MessageBandType, Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> SupportedMessageTypes
        {
            get { return s_SupportedMessageTypes; }
        }
    }
}
