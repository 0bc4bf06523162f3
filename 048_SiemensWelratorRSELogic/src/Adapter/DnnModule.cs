using System;
using System.Globalization;

using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
	/// <summary>
	/// Module: the default implementation of a module (a node of the diagnosis graph that sits in a module
	/// container: a rack, a slave or an IO device). The special modules (masters, head modules, CPs ...)
	/// override what differs for them.
	/// </summary>
	public abstract class DnnModule : Component, IModule
	{
		#region member
		private readonly AdapterType m_AdapterType; /// <summary>The kind of adapter the factory made for the node</summary>
		private readonly IModuleContainer m_Container; /// <summary>The container the module sits in</summary>
		private bool m_CPUInterfaceSupportsIOSystem; /// <summary>Set when the CPU interface of the module drives an IO system</summary>
		#endregion

		#region constructor
		/// <summary>
		/// Initializes a new instance of the DnnModule class.
		/// </summary>
		/// <param name="adapterType">The kind of adapter the factory made for the node</param>
		/// <param name="station">The station this module belongs to</param>
		/// <param name="nodeBaseInfo">The TypeId and the GeoAddress of this module</param>
		/// <param name="container">The container the module sits in</param>
		/// <param name="serviceProvider">Service provider</param>
		protected DnnModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
			: base(station, nodeBaseInfo, serviceProvider)
		{
			m_AdapterType = adapterType;
			m_Container = container;
		}
		#endregion

		#region static methods
		/// <summary>Whether the text starts with the value, compared with the invariant culture; false for a null text.</summary>
		public static bool StartsWithInvariantCulture(string text, string value)
		{
			return text != null && value != null && text.StartsWith(value, false, CultureInfo.InvariantCulture);
		}

		/// <summary>Whether the text ends with the value, compared with the invariant culture; false for a null text.</summary>
		public static bool EndsWithInvariantCulture(string text, string value)
		{
			return text != null && value != null && text.EndsWith(value, false, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The address info of an address the module is reached by without an IO address of its own (its DnnId, or
		/// the base address of a child): of type Other, as for nodes behind a 300 CP.
		/// </summary>
		public static ComponentInfoBaseGetAddressReturnValue GetAddress(int address)
		{
			return new ComponentInfoBaseGetAddressReturnValue(address, AddressType.Other);
		}

		/// <summary>Whether the two texts are equal, compared with the invariant culture.</summary>
		public static bool EqualWithInvariantCulture(string first, string second)
		{
			return string.Compare(first, second, false, CultureInfo.InvariantCulture) == 0;
		}
		#endregion

		#region properties
		/// <summary>Gets the container the module sits in.</summary>
		public IModuleContainer Container
		{
			get
			{
				return m_Container;
			}
		}

		/// <summary>Gets the kind of adapter the factory made for the node.</summary>
		public AdapterType AdapterType
		{
			get
			{
				return m_AdapterType;
			}
		}

		/// <summary>Gets the kind of adapter the node asks for.</summary>
		public AdapterType ExpectedAdapterType
		{
			get
			{
				return ComponentInfo.ExpectedAdapterType;
			}
		}
		#endregion

		#region Component
		/// <summary>
		/// A module has no system of its own: it belongs to the system of its container.
		/// </summary>
		/// <param name="redundant">True if the primary should be returned, false if the redundant one</param>
		public override int GetSystemId(bool redundant)
		{
			return m_Container != null ? m_Container.GetSystemId(redundant) : -1;
		}
		#endregion

		#region IModule
		/// <summary>Gets the order number of the module.</summary>
		public virtual string GetMLFB()
		{
			return GetMlfb();
		}

		/// <summary>Gets the DP subsystem the module is reached through.</summary>
		public virtual int GetUniqueDPSubsystemID()
		{
			return (int)SubsystemId;
		}

		/// <summary>Whether the module is a CP of an S7-400.</summary>
		public virtual bool Is400erCP()
		{
			return false;
		}

		/// <summary>Whether the module is a power module (PM-E) of an ET 200 station.</summary>
		public virtual bool IsPME()
		{
			return false;
		}

		/// <summary>Whether the module takes the station's address.</summary>
		public virtual bool IsStationAddrBaugruppe()
		{
			return false;
		}

		/// <summary>Whether the module is the head module of its station.</summary>
		public virtual bool IsHeadModule()
		{
			return false;
		}

		/// <summary>Gets the number of channels, as the diagnosis graph counts them.</summary>
		public virtual int GetChannelCount()
		{
			return SysDiagGraphReader.GetNumberOfChannels(ComponentInfo);
		}

		/// <summary>Whether the module is integrated in its container (it sits at the container's geo address).</summary>
		public virtual bool IsIntegrated()
		{
			INodeBaseInfo parent = ComponentInfo.Parent;
			if (parent == null || parent.GeoAddress == null || ComponentInfo.GeoAddress == null)
			{
				return false;
			}
			IRSEGeoAddress moduleAddress = ComponentInfo.GeoAddress;
			IRSEGeoAddress parentAddress = parent.GeoAddress;
			return (moduleAddress.SubSystemId == parentAddress.SubSystemId) && (moduleAddress.RackId == parentAddress.RackId) && (moduleAddress.SlotId == parentAddress.SlotId);
		}

		/// <summary>Gets the slot of the module.</summary>
		public virtual int GetSlot()
		{
			return ComponentInfo.Slot;
		}

		/// <summary>Gets the sub slot of the module.</summary>
		public virtual int GetSubModulNumber()
		{
			return ComponentInfo.SubSlot;
		}

		/// <summary>Gets the AS-i address of the module; -1 when the graph has no node for it.</summary>
		public virtual int GetASiNr()
		{
			return ComponentInfo.NodeBase != null ? ComponentInfo.NodeBase.AsiAddress : -1;
		}

		/// <summary>Whether the module is a DP master.</summary>
		public virtual bool IsDPMaster()
		{
			return false;
		}

		/// <summary>Whether the module is a PROFINET IO controller.</summary>
		public virtual bool IsPnioController()
		{
			return false;
		}

		/// <summary>Whether the module is a power module of the central rack.</summary>
		public virtual bool IsCentralPowerSupply()
		{
			return ComponentInfo.Subtype != null && ComponentInfo.Subtype.PM
				&& (ComponentInfo.Peripherie & Peripherie.CentralPeripherie) == Peripherie.CentralPeripherie;
		}

		/// <summary>Marks the CPU interface of the module as driving an IO system.</summary>
		public void SetCPUInterfaceSupportsIOSystem()
		{
			m_CPUInterfaceSupportsIOSystem = true;
		}

		/// <summary>Whether the CPU interface of the module drives an IO system.</summary>
		public bool CPUInterfaceSupportsIOSystem()
		{
			return m_CPUInterfaceSupportsIOSystem;
		}

		/// <summary>
		/// Gets the firmware version of the module from its node in the diagnosis graph; without one the
		/// version is reported as 1.0, as for a station without a CPU.
		/// </summary>
		public virtual void GetPLCFirmwareVersion(out long Version, out long SubVersion)
		{
			if (ComponentInfo.NodeBase != null)
			{
				Version = ComponentInfo.NodeBase.Version;
				SubVersion = ComponentInfo.NodeBase.SubVersion;
			}
			else
			{
				Version = 1L;
				SubVersion = 0L;
			}
		}
		#endregion
	}
}
