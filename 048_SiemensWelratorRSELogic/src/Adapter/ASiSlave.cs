/*
 * Represents one slave on an ASi bus below a CP master and answers most hardware-identity queries
 * by delegating to that master. Both constructors register the slave with the master under its ASi
 * address when the master is an ASiCPMaster. The first constructor marks the slave as projected
 * and copies the master's periphery into the node; the second stores a virtual input address
 * instead. Slot, MLFB, BGT, system and subsystem ids come from the master, or from fixed fallbacks
 * when no master is held. The sub-slot, the ASi number and the generated name come from the
 * slave's own address.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
    public class ASiSlave : DnnModule, RSE.Interfaces.Adapter.IAdapterInfo
    {
        #region private fields
        /// <summary>
        /// Built once for the type and handed to every instance through SupportedMessageTypes.
        /// </summary>
        private static readonly Dictionary<Interfaces.StlStructures.MessageBandType, Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        private byte m_AsiAdress;
        /// <summary>
        /// True only when the first constructor ran with an ASiCPMaster master; it switches GetName
        /// and GetShortName between node-based names and generated ones.
        /// </summary>
        private bool m_xIsProjectedASi;
        /// <summary>
        /// -1 means no virtual address, so GetAddressInfo falls back to the base address; the first
        /// constructor always leaves it at -1.
        /// </summary>
        private int m_iVirtualAddress;
        /// <summary>
        /// Null when the module passed in is not an ASiCPMaster; every delegating getter then
        /// returns its fallback value.
        /// </summary>
        private RSE.Logic.Adapter.decentral.ASiCPMaster? m_ASiCPMaster;
        #endregion

        #region private methods
        /// <summary>
        /// Only message class 0 is mapped, to hardware state information messages.
        /// </summary>
        private static Dictionary<Interfaces.StlStructures.MessageBandType, Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            Dictionary<Interfaces.StlStructures.MessageBandType, Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> mapping = new Dictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId>();

            mapping[Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType.MsgClass0] = Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId.HardwareStateInformationMessages;

            return mapping;
        }
        #endregion

        public ASiSlave(RSE.Interfaces.Adapter.AdapterType adapterType, Siemens.Welrator.Rse.Interfaces.Adapter.IStation station, Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo nodeBaseInfo, Siemens.Welrator.Rse.Interfaces.Adapter.IModuleContainer container, IServiceProvider? serviceProvider, Siemens.Welrator.Rse.Interfaces.Adapter.IModule? asiCPMaster, byte asiAdress)
          : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            if (nodeBaseInfo == null)
            {
                throw new ArgumentNullException("nodeBaseInfo");
            }

            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (asiCPMaster == null)
            {
                throw new ArgumentNullException("asiCPMaster");
            }

            // The node is marked decentral and given the ASi slave subtype here; the second
            // constructor does neither.
            nodeBaseInfo.HierarchyLevel = Siemens.Welrator.Rse.Interfaces.StlStructures.HierarchyLevel.Decentral;
            nodeBaseInfo.Subtype = new RSE.Logic.Services.Subtype("S7300.CP.ASi.Slave");

            m_AsiAdress = asiAdress;
            m_iVirtualAddress = -1;
            // A master of another module type passes the null check but is not kept, so no
            // registration happens and the slave stays unprojected.
            m_ASiCPMaster = asiCPMaster as RSE.Logic.Adapter.decentral.ASiCPMaster;
            if (m_ASiCPMaster != null)
            {
                m_ASiCPMaster.AddAsiSlave(this, m_AsiAdress);
                m_xIsProjectedASi = true;
            }

            // Uses the argument rather than the cast field, so the periphery is copied even when
            // the master is not an ASiCPMaster.
            nodeBaseInfo.Peripherie = asiCPMaster.GetPeripherie();
        }

        /// <summary>
        /// Variant for a slave with a virtual address. Unlike the first constructor, it does not
        /// check nodeBaseInfo for null, leaves the node's hierarchy, subtype and periphery
        /// untouched, and never marks the slave projected.
        /// </summary>
        public ASiSlave(RSE.Interfaces.Adapter.AdapterType adapterType, Siemens.Welrator.Rse.Interfaces.Adapter.IStation station, Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo nodeBaseInfo, Siemens.Welrator.Rse.Interfaces.Adapter.IModuleContainer container, IServiceProvider? serviceProvider, Siemens.Welrator.Rse.Interfaces.Adapter.IModule? asiCPMaster, byte asiAdress, int iVirtualAddress)
          : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (asiCPMaster == null)
            {
                throw new ArgumentNullException("asiCPMaster");
            }

            m_AsiAdress = asiAdress;
            m_iVirtualAddress = iVirtualAddress;
            m_ASiCPMaster = asiCPMaster as RSE.Logic.Adapter.decentral.ASiCPMaster;
            if (m_ASiCPMaster != null)
            {
                m_ASiCPMaster.AddAsiSlave(this, m_AsiAdress);
                m_xIsProjectedASi = false;
            }
        }

        /// <summary>
        /// The raw ASi address serves as the sub-module number, as it does for SubSlotId.
        /// </summary>
        public override int GetSubModulNumber()
        {
            return m_AsiAdress;
        }

        public override int GetASiNr()
        {
            // Calculate the ASi number of the unit.
            int AsiNr = (m_AsiAdress - 1) / 2;
            // Even addresses are flagged with bit 0x100. Address 5 gives (5-1)/2 = 2; address 6
            // gives 5/2 = 2, then 2 | 0x100 = 258.
            if (m_AsiAdress % 2 == 0)
            {
                AsiNr |= 0x100;
            }
            return AsiNr;
        }
        /// <summary>
        /// The geo address getters give 0 when the master is not an ASiCPMaster.
        /// </summary>
        public override uint SubsystemId
        {
            get
            {
                return m_ASiCPMaster?.ComponentInfo.GeoAddress.SubSystemId ?? 0;
            }
        }

        public override uint StationId
        {
            get
            {
                return m_ASiCPMaster?.ComponentInfo.GeoAddress.StationId ?? 0;
            }
        }

        public override uint RackId
        {
            get
            {
                return m_ASiCPMaster?.ComponentInfo.GeoAddress.RackId ?? 0;
            }
        }

        public override uint SlotId
        {
            get
            {
                // Unlike GetSlot, which returns -1 without a master, this property reports 0.
                return m_ASiCPMaster != null ? (uint)m_ASiCPMaster.GetSlot() : 0;
            }
        }

        public override uint SubSlotId
        {
            get
            {
                // The sub-slot is the ASi address itself, not the derived ASi number.
                return m_AsiAdress;
            }
        }
        public override string GetMlfb()
        {
            // The slave reports the master's MLFB, or the empty string when it holds no master.
            string ModuleMlfb = "";

            if (m_ASiCPMaster != null)
            {
                ModuleMlfb = m_ASiCPMaster.GetMlfb();
            }
            return ModuleMlfb;
        }

        public override Interfaces.StlStructures.HierarchyLevel GetHierarchy()
        {
            return Siemens.Welrator.Rse.Interfaces.StlStructures.HierarchyLevel.Decentral;
        }

        public override int GetSlot()
        {
            // -1 marks the missing master.
            int moduleSlot = -1;

            if (m_ASiCPMaster != null)
            {
                moduleSlot = m_ASiCPMaster.GetSlot();
            }
            return moduleSlot;
        }

        internal override IDictionary<Rse.Interfaces.StlStructures.MessageBandType, Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> SupportedMessageTypes
        {
            get { return s_SupportedMessageTypes; }
        }

        public override string GetName()
        {
            string slaveShortIdentifierAdd;
            string moduleName;

            slaveShortIdentifierAdd = "A";
            // Even addresses get the B suffix and odd ones A, the same split that GetASiNr encodes
            // with 0x100.
            if (m_AsiAdress % 2 == 0)
            {
                slaveShortIdentifierAdd = "B";
            }

            if (m_xIsProjectedASi)
            {
                // Projected slaves show the node name from ComponentInfo.
                moduleName = ComponentInfo.NodeBase.Name;
            }
            else
            {
                // Address 7 gives (7-1)/2 = 3 and "3A"; address 8 gives 7/2 = 3 and "3B".
                moduleName = ((m_AsiAdress - 1) / 2).ToString() + slaveShortIdentifierAdd;
            }

            return moduleName;
        }

        public override string GetShortName()
        {
            string shortName;

            // Prefers the node's identification short name and falls back to GetName, then cuts
            // the result at the first '%'. Unprojected slaves show "--".
            if (m_xIsProjectedASi)
            {
                shortName = null;
                if (ComponentInfo != null && ComponentInfo.NodeBase != null)
                {
                    shortName = ComponentInfo.NodeBase.IdentDataShortName;
                }

                if (shortName == null)
                {
                    shortName = GetName();
                }

                shortName = GetStringTillFirstProcent(shortName);
            }
            else
            {
                shortName = "--";
            }
            return shortName;
        }

        /// <summary>
        /// Returns the text before the first '%', so "DI4%x" becomes "DI4"; text without '%' and
        /// null pass through unchanged.
        /// </summary>
        private string GetStringTillFirstProcent(string? shortname)
        {
            if (shortname != null)
            {
                int x = shortname.IndexOf('%');
                if (x >= 0)
                {
                    shortname = shortname.Substring(0, x);
                }
            }
            return shortname;
        }

        /// <summary>
        /// Takes the master's BGT id, or -1 without a master.
        /// </summary>
        public override int GetBgtId()
        {
            int bypasscode;
            if (m_ASiCPMaster != null)
            {
                bypasscode = m_ASiCPMaster.GetBgtId();
            }
            else
            {
                bypasscode = -1;
            }
            return bypasscode;
        }

        /// <summary>
        /// A redundant request yields 0. Otherwise the master's non-redundant system id is used, or
        /// 0 when there is no master.
        /// </summary>
        public override int GetSystemId(bool redundant)
        {
            int systemId = 0;
            if (!redundant)
            {
                if (m_ASiCPMaster != null)
                {
                    systemId = m_ASiCPMaster.GetSystemId(redundant);
                }
            }

            return systemId;
        }

        /// <summary>
        /// The master's unique DP subsystem id, or -1 without a master.
        /// </summary>
        public override int GetUniqueDPSubsystemID()
        {
            int subsystemId = -1;
            if (m_ASiCPMaster != null)
            {
                subsystemId = m_ASiCPMaster.GetUniqueDPSubsystemID();
            }
            return subsystemId;
        }

        public override Interfaces.StlStructures.CLinkInfos ClassicLinkInterfaces
        {
            // A fixed value, independent of the address and the master.
            get { return Siemens.Welrator.Rse.Interfaces.StlStructures.CLinkInfos.cfiCLinkOnNode4; }
        }

        /// <summary>
        /// Slaves built by the second constructor report their virtual address as an input address;
        /// all others use the base class lookup.
        /// </summary>
        public override Interfaces.StlStructures.ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            Interfaces.StlStructures.ComponentInfoBaseGetAddressReturnValue addressInfo;
            if (m_iVirtualAddress == -1)
            {
                addressInfo = base.GetAddressInfo();
            }
            else
            {
                addressInfo = new Interfaces.StlStructures.ComponentInfoBaseGetAddressReturnValue(m_iVirtualAddress, Interfaces.StlStructures.AddressType.Input);
            }

            return addressInfo;
        }

        public byte AsiAdress
        {
            get
            {
                return m_AsiAdress;
            }
        }

        /// <summary>
        /// Finds the master node through ASiCPMaster.GetASiMasterNode and casts its associated
        /// component. Returns null when no node is found, the node has no component, or the
        /// component is of another type.
        /// </summary>
        public static RSE.Logic.Adapter.decentral.ASiCPMaster? GetASiMaster(Interfaces.Logic.Hardware.INodeBaseInfo? nodeBaseInfo)
        {
            RSE.Logic.Adapter.decentral.ASiCPMaster? asiMaster;
            Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo? nodeBaseInfoAsiMaster = RSE.Logic.Adapter.decentral.ASiCPMaster.GetASiMasterNode(nodeBaseInfo);
            asiMaster = null;
            if (nodeBaseInfoAsiMaster != null && nodeBaseInfoAsiMaster.AssociatedComponent != null)
            {
                asiMaster = nodeBaseInfoAsiMaster.AssociatedComponent as Siemens.Welrator.RSE.Logic.Adapter.decentral.ASiCPMaster;
            }

            return asiMaster;
        }
    }
}
