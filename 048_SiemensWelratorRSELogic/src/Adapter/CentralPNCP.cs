/*
 * Models a centrally plugged PN CP as a DnnModule that reports only hardware state information
 * messages and accepts any sub-component. At construction it records whether the hardware check
 * classifies its node as a 300-series CP. Static helpers test that classification on a node and
 * mark the components below such a CP.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
    public class CentralPNCP : DnnModule
    {
        private static readonly Dictionary<Interfaces.StlStructures.MessageBandType, Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        /// <summary>
        /// Set once in the constructor from HWCheck and not changed elsewhere in this class.
        /// </summary>
        private bool m_Is300erCP;
        #region private methods
        private static Dictionary<Interfaces.StlStructures.MessageBandType, Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            Dictionary<Interfaces.StlStructures.MessageBandType, Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> mapping = new Dictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId>();

            mapping[Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType.MsgClass0] = Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId.HardwareStateInformationMessages;

            return mapping;
        }
        #endregion
        public CentralPNCP(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType adapterType, Siemens.Welrator.Rse.Interfaces.Adapter.IStation station, Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo nodeBaseInfo, Siemens.Welrator.Rse.Interfaces.Adapter.IModuleContainer container, IServiceProvider? serviceProvider) : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // The container must be present, while nodeBaseInfo is handed to HWCheck unchecked.
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            m_Is300erCP = Siemens.Welrator.Rse.Logic.Hardware.HWCheck.CentralCPMasterPBIs300erCP(nodeBaseInfo);
        }
        internal override IDictionary<Rse.Interfaces.StlStructures.MessageBandType, Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> SupportedMessageTypes
        {
            get { return s_SupportedMessageTypes; }
        }
        /// <summary>
        /// Accepts every node, including null.
        /// </summary>
        public override bool IsValidSubComponent(Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo? componentInfo)
        {
            return true;
        }

        /// <summary>
        /// True only when the subtype is a CP and belongs to System300, ET200Pro or ET200S; a null
        /// node or subtype gives false.
        /// </summary>
        internal static bool Is300erCP(Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo? node)
        {
            bool is300erCP = false;

            if (node != null && node.Subtype != null && node.Subtype.CP)
            {
                if (node.Subtype.System300 || node.Subtype.ET200Pro || node.Subtype.ET200S)
                {
                    is300erCP = true;
                }
            }

            return is300erCP;
        }

        /// <summary>
        /// Flags each direct child here and hands that child to HWCheck to continue the walk below
        /// it; a null node does nothing.
        /// </summary>
        internal static void SetBehind300erCPForAllComponentsBehind300erCPs(Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo? node)
        {
            if (node != null)
            {
                foreach (Interfaces.Logic.Hardware.INodeBaseInfo child in node.Children)
                {
                    child.Behind300erCP = true;
                    Siemens.Welrator.Rse.Logic.Hardware.HWCheck.CentralCPMasterPBSetBehind300erCPForAllComponentsBehind300erCPs(child);
                }
            }
        }


    }
}
