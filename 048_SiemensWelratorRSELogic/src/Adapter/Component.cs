using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.Hardware;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
	#region Interface COMPONENT
	/// <summary>
	/// Interface: Component provides default implementation for all Component methods.
	/// This class should only contain functionality concerning things that all components
	/// are able to do.
	/// </summary>
	public abstract class Component : IComponent
	{
		#region member
		private INodeBaseInfo m_NodeBaseInfo; /// <summary>The component info belonging to this component based on the hw-config</summary>
		private IntPtr m_AssociatedObjectPtr; /// <summary>Associated Object Ptr</summary>
		private IStation m_Station; /// <summary>The station</summary>
		/// <summary>Interface to get sysdiag information</summary>
		private ISysDiagGraphReader m_SysDiagGraphReader;
		private IIniInformationManager m_IniInformationManager; /// <summary>Manager for Ini Type Information</summary>
		#endregion

		#region private abstracts
		/// <summary>
		/// Specifies the supported message types. Used in the init and uninit methods in order to init and uninit the right alarm event
		/// managers.
		/// </summary>
		internal abstract IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes { get; }
		#endregion

		#region interface
		/// <summary>
		///  Gets the system id for this component.
		///  If this is not an IO-SystemComponent, it will return the IO-SystemID
		///  of its parent
		/// </summary>
		/// <param name="redundant">True if the primary should be returned, false if the redundant one</param>
		public abstract int GetSystemId ( bool redundant );
		/// <summary>
		/// Return NodeBase of First Children
		/// </summary>
		/// <param name="nodeBaseInfo">The node info</param>
		/// <returns>first Child</returns>
		public static INodeBaseInfo GetFirstChild ( INodeBaseInfo nodeBaseInfo )
		{
            if ( nodeBaseInfo == null )
            {
                throw new ArgumentNullException("nodeBaseInfo");
            }
            INodeBaseInfo retComponentInfo = null;
            // Null or empty child list yields null rather than an exception.
            if(nodeBaseInfo.Children != null && nodeBaseInfo.Children.Count > 0)
            {
                retComponentInfo = nodeBaseInfo.Children[0];
            }
            return retComponentInfo;
		}
        /// <summary>Gets Sub System Id</summary>
        public virtual uint SubsystemId
        {
            get
            {
                return this.ComponentInfo.GeoAddress.SubSystemId;
            }
        }
        /// <summary>Gets Station Id</summary>
        public virtual uint StationId
        {
            get
            {
                return this.ComponentInfo.GeoAddress.StationId;
            }
        }
        /// <summary>Gets Rack Id</summary>
        public virtual uint RackId
        {
            get
            {
                return this.ComponentInfo.GeoAddress.RackId;
            }
        }
        /// <summary>Gets Slot Id</summary>
        public virtual uint SlotId
        {
            get
            {
                return this.ComponentInfo.GeoAddress.SlotId;
            }
        }
        /// <summary>Gets Sub Slot Id</summary>
        public virtual uint SubSlotId
        {
            get
            {
                return this.ComponentInfo.GeoAddress.SubSlotId;
            }
        }
        /// <summary>Gets Station</summary>
        public IStation Station
        {
            get
            {
                return this.m_Station;
            }
        }
        /// <summary>Gets Interface to get sysdiag information.</summary>
        protected ISysDiagGraphReader SysDiagGraphReader
        {
            get
            {
                return this.m_SysDiagGraphReader;
            }
        }
		#endregion

		#region constructor
		/// <summary>
		/// Initializes a new instance of the Component class.
		/// </summary>
        /// <param name="station">The station this component belongs to</param>
		/// <param name="nodeBaseInfo">ComponentInfo- The TypeId and the GeoAddress of this component</param>
        /// <param name="serviceProvider">Service provider</param>
		protected Component ( IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider )
		{
            if ( serviceProvider == null )
            {
                throw new ArgumentNullException("serviceProvider");
            }
            this.m_Station = station;
			this.m_NodeBaseInfo = nodeBaseInfo;
            // Only the concrete NodeBaseInfo type gets its back reference to this component; other
            // INodeBaseInfo implementations keep AssociatedComponent unchanged, so lookups through
            // the parent will see null for them.
            Siemens.Welrator.Rse.Logic.Hardware.NodeBaseInfo nodeBase = nodeBaseInfo as Siemens.Welrator.Rse.Logic.Hardware.NodeBaseInfo;
            if ( nodeBase != null )
            {
                nodeBase.AssociatedComponent = this;
            }
            // Services are fetched once here; the reader is used by DnnId and address methods
            // without null checks, so those throw if the provider lacks it.
            this.m_SysDiagGraphReader = (ISysDiagGraphReader)serviceProvider.GetService(typeof(ISysDiagGraphReader));
            this.m_IniInformationManager = (IIniInformationManager)serviceProvider.GetService(typeof(IIniInformationManager));
		}
		#endregion

		#region static methods
        /// <summary>
        /// returns if any of the child has the same io address as the master
        /// used for dp-io aware module and pnio interface submodule (see also child class PnioController). tolerance is needed as io address of dp-io aware module
        /// is not equal GsdmlModul.RecordSetDataName 0x300000002 but may differ (see bug 298454)
        /// </summary>
        /// <param name="sysDiagGraphReader">Reader for the sysdiag information</param>
        /// <param name="nodeBaseInfo">BaseInfo of the Component to look at</param>
        /// <returns>true if any child has the same address</returns>
        internal static bool ChildHasSameAdress(ISysDiagGraphReader sysDiagGraphReader, INodeBaseInfo nodeBaseInfo)
        {
            bool retVal = false;
            if (sysDiagGraphReader != null)
            {
                // A null reader gives false without touching the node; a null node or child list
                // with a reader present would throw.
                int parentInput = sysDiagGraphReader.GetAddress(nodeBaseInfo, RSEIOType.Input);
                int parentOutput = sysDiagGraphReader.GetAddress(nodeBaseInfo, RSEIOType.Output);

                foreach (INodeBaseInfo child in nodeBaseInfo.Children)
                {
                    int childInput = sysDiagGraphReader.GetAddress(child, RSEIOType.Input);
                    int childOutput = sysDiagGraphReader.GetAddress(child, RSEIOType.Output);

                    // A negative parent address means the parent has no address of that kind, so
                    // only non-negative addresses are compared; one match on input or output ends
                    // the search.
                    if (parentInput >= 0)
                    {
                        if (parentInput == childInput)
                        {
                            retVal = true;
                            break;
                        }
                    }
                    if (parentOutput >= 0)
                    {
                        if (parentOutput == childOutput)
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
            }
            return retVal;
        }
		#endregion

        /// <summary>
        /// Is Check IEPB Link Master
        /// </summary>
        public virtual bool IsIEPBLinkMaster()
        {
            return false;
        }
		#region IComponent
		/// <summary>
		/// Gets the mapping between the generated code addresses and the items in the component model
		/// </summary>
		public Interfaces.Logic.Hardware.INodeBaseInfo ComponentInfo
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.m_NodeBaseInfo;
			}
		}
        /// <summary>
        /// Gets the dnn id.
        /// </summary>
        public int DnnId
        {
            get
            {
                return m_SysDiagGraphReader.GetDnnId(m_NodeBaseInfo);
            }
        }

        /// <summary>
        /// the associated object ptr
        /// </summary>
        public IntPtr AssociatedObjectPtr
        {
            get
            {
                return this.m_AssociatedObjectPtr;
            }
            set
            {
                // The pointer can be set only once; a second assignment of a non-zero pointer
                // throws. Setting IntPtr.Zero leaves it assignable again.
                if ( this.m_AssociatedObjectPtr != IntPtr.Zero )
                {
                    throw new InvalidOperationException("AssociatedObjectPtr allready set.");
                }
                this.m_AssociatedObjectPtr = value;
            }
        }

        /// <summary>
        /// Gets the Classic Link Interfaces
        /// </summary>
        public virtual CLinkInfos ClassicLinkInterfaces
        {
            get 
            {
                return CLinkInfos.Null;
            }
        }

		/// <summary>
		/// Less than
		/// </summary>
		/// <param name="co">test element</param>
		/// <returns>true if current is less than param</returns>
		public bool LessThan(IComponent co)
		{
            if ( co == null )
            {
                return false;
            }
            // Lexicographic order on the geo address: subsystem, then station, rack, slot and sub
            // slot. Each "<=" paired with the preceding "<" failing means "equal" at that level.
            // Equal addresses give false, as does a null argument.
            return (this.SubsystemId <   co.SubsystemId ) ||
                 ( (this.SubsystemId <=  co.SubsystemId) &&
                 ( (this.StationId   <   co.StationId  ) ||
                 ( (this.StationId   <=  co.StationId  ) &&
                 ( (this.RackId      <   co.RackId     ) ||
                 ( (this.RackId      <=  co.RackId     ) &&
                 ( (this.SlotId      <   co.SlotId     ) ||
                 ( (this.SlotId      <=  co.SlotId     ) &&
                   (this.SubSlotId   <   co.SubSlotId  )) ))))));
		}
		/// <summary>
		/// Gets Short Name
		/// </summary>
		public virtual string GetShortName()
		{
            string shortName = null;
            if ((this.ComponentInfo != null) &&
                (this.ComponentInfo.NodeBase != null))
            {
                shortName =  ComponentInfo.NodeBase.IdentDataShortName;
            }
            // The ident short name falls back to the full name, and either is cut at the first
            // percent sign, e.g. "ET200%1" becomes "ET200". A text starting with '%' gives an
            // empty string.
            shortName = shortName != null ? shortName : GetName();
            shortName = GetStringTillFirstProcent(shortName);
            return shortName;
		}

        private String GetStringTillFirstProcent(String shortname)
        {
            if (shortname != null)
            {
                int indexof25 = shortname.IndexOf('%');
                if (indexof25 >= 0)
                {
                    shortname = shortname.Substring(0, indexof25);
                }
            }
            return shortname;
        }
	
		/// <summary>
		/// Gets Name
		/// </summary>
		public virtual string GetName()
		{
            return this.ComponentInfo.NodeBase.Name;
		}

		/// <summary>
		/// Gets MLFB
		/// </summary>
		public virtual string GetMlfb()
		{
            string retVal = "";
            // An empty string, not null, is returned when there is no node base; a null order id
            // is passed through.
            if (this.ComponentInfo.NodeBase != null)
            {
                retVal = this.ComponentInfo.NodeBase.IdentDataOrderId;
            } 
            return retVal;
		}

		/// <summary>
		/// Sets Tms Data Block Offset
		/// </summary>
		/// <param name="BlockNr">block nr</param>
		/// <param name="BlockOffset">block offset</param>
		public void SetTmsDataBlockOffset(long BlockNr, long BlockOffset) 
		{
		}

		/// <summary>
		/// Gets detailed Address Information. Useful for getting addresses connected to components
        /// that do not have their own address but their parents.
		/// </summary>
		/// <returns>The detailed address Information.</returns>
		public virtual ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
		{
            return this.GetAddressInfo(this.m_NodeBaseInfo);
		}

        /// <summary>
        /// Generates the address info for nodes without own address, e.g. modules.
        /// Also called be masters to retieve their own address.
        /// </summary>
        /// <param name="componentInfo">The node to get the address info for</param>
        internal ComponentInfoBaseGetAddressReturnValue GetAddressInfo(INodeBaseInfo componentInfo)
        {
            // -1 with Invalid stays only if no branch assigns; every branch below assigns, so the
            // result always carries an address from the reader or the DnnId.
            int intAddress = -1;
            AddressType addressType = AddressType.Invalid;
            // Nodes behind a 300 CP get no IO or diagnose lookup at all; their DnnId is returned
            // with type Other.
            if (componentInfo.Behind300erCP)
            {
                intAddress = this.DnnId;
                addressType = AddressType.Other;
            }
            else
            {
                int inputAddress = this.m_SysDiagGraphReader.GetAddress(componentInfo, RSEIOType.Input);
                if (inputAddress >= 0)
                {
                    intAddress = inputAddress;
                    addressType = AddressType.Input;
                }
                int outputAddress = this.m_SysDiagGraphReader.GetAddress(componentInfo, RSEIOType.Output);

                if (outputAddress >= 0)
                {
                    if (intAddress < 0 || outputAddress < intAddress)
                    {
                        intAddress = outputAddress;
                        addressType = AddressType.Output;
                    }
                }
                if (intAddress < 0)
                {
                    int diagAddress = this.m_SysDiagGraphReader.GetAddress(componentInfo, RSEIOType.Diagnose);
                    if (diagAddress >= 0)
                    {
                        intAddress = diagAddress;
                        addressType = AddressType.Input;
                    }
                    else
                    {
                        intAddress = DnnId;
                        // The DnnId range picks the address type: below 0x8000 is Input, 0x8000 up
                        // to 0xBFFF is Output, 0xC000 and above is Other. Example: 0x9000 gives
                        // Output, 0xC001 gives Other.
                        if (intAddress < 0x8000)
                        {
                            addressType = AddressType.Input;
                        }
                        else if (intAddress < 0xC000)
                        {
                            addressType = AddressType.Output;
                        }
                        else
                        {
                            addressType = AddressType.Other;
                        }
                    }
                }

                // If the address found equals the DnnId of the parent's component, the node has no
                // address of its own, so its own DnnId is used instead, typed by the same ranges.
                // Parent and its component may be null; both are checked before DnnId is read.
                if (componentInfo.Parent != null && componentInfo.Parent.AssociatedComponent != null
                    && componentInfo.Parent.AssociatedComponent.DnnId == intAddress)
                {
                    intAddress = DnnId;
                    if (intAddress < 0x8000)
                    {
                        addressType = AddressType.Input;
                    }
                    else if (intAddress < 0xC000)
                    {
                        addressType = AddressType.Output;
                    }
                    else
                    {
                        addressType = AddressType.Other;
                    }
                }

            }
            return new ComponentInfoBaseGetAddressReturnValue(intAddress, addressType);
        }
		/// <summary>
		/// Gets Profibus Address
		/// </summary>
		/// <returns>the profibus address. Is only relevant for profibus slaves</returns>
		public virtual int GetProfibusAddress()
		{
			return -1;
		}

		/// <summary>
		/// Gets the hierarchy
		/// </summary>
		public virtual HierarchyLevel GetHierarchy()
		{
			// Hierarchy level is computed once from the DTI type and cached in the shared node
			// info; later calls return the cached value, even if overridden code expects
			// otherwise.
			if (ComponentInfo.HierarchyLevel == HierarchyLevel.NotInitialized)
			{
				HierarchyLevel hLevel;
				
				switch(ComponentInfo.GeoAddress.DtiType)
				{
					case RSEDtiType.Dt:
						hLevel = HierarchyLevel.Station;
						break;
					case RSEDtiType.Internal:
						hLevel = HierarchyLevel.Communication;
						break;
					case RSEDtiType.HwyIsoMax:
						hLevel = HierarchyLevel.Rack;
						break;
					case RSEDtiType.SpecialComponent:
						hLevel = HierarchyLevel.Station;
						break;
					case RSEDtiType.Slave:
						hLevel = HierarchyLevel.Slot;
						break;
					default:
						// Any DTI type not listed makes this throw, so new types must be added
						// here before components of that type are used.
						throw new RseException(string.Format(CultureInfo.InvariantCulture, "The ComponentType '{0}' is not a supported one.", ComponentInfo.GeoAddress.DtiType.ToString()));
				}
				ComponentInfo.HierarchyLevel = hLevel;
			}
			
			return ComponentInfo.HierarchyLevel;
		}

		/// <summary>
		/// Gets Peripheral
		/// </summary>
		public virtual Peripherie GetPeripherie()
		{
            return this.m_NodeBaseInfo.Peripherie;
		}
		/// <summary>
		/// Gets Bgt Id
		/// </summary>
		public virtual int GetBgtId()
		{
            int retVal;
            INodeBaseInfo node = this.ComponentInfo;
            // find node with geoaddress != null
            // might be a sublevel (vendor)
            while (node != null && node.GeoAddress == null)
            {
                node = node.Parent;
            }


			if ((node != null) && (node.GeoAddress != null))
			{
                bool isET200AL_Master = false;
                if ( (node.Subtype) != null )
                {
                    String subtype = node.Subtype.ToString();
                    if ((!String.IsNullOrEmpty(subtype)) && 
                        (DnnModule.StartsWithInvariantCulture(subtype, "ET200AL.")))
                    {
                        isET200AL_Master = true;
                    }
                }

				// For an ET200AL subtype the station id alone is the bgt id; all other nodes use
				// rack id plus station id. Example: rack 2, station 5 gives 7, or 5 for ET200AL.
				// The uint sum is cast implicitly only where the language allows; this assignment
				// relies on those values fitting in int.
				if (isET200AL_Master)
				{
					//RSE 1.3df: Fix bug 32432
					//"There are no personal maintenance units ("Personalpflegestation") for
					//ET200AL. Therefore the driver could not receive reports for MPI slaves 
					//after the cable disconnect because the logic to "transport" reports
					//over ET200AL did not find a corresponding personal maintenance unit.
					//Fix: ET200AL sets during its initialization the value of the PMU to
					//ET200AL.StationId. Now receiving ET200AL DA or DP gives us a pmu,
					//which can be used by reports over from ET200AL."
					retVal =  node.GeoAddress.StationId;
				}
				else
				{
					// The sum is uint arithmetic; it must stay within int range for the conversion
					// to the int result.
					retVal = node.GeoAddress.RackId + node.GeoAddress.StationId;
				}
			}
			else
			{
			    retVal = -1;
			}

            return retVal;
		}

        /// <summary>
        /// Gets Connected IO System Id
        /// Only valid for Controllers and Slaves!
        /// </summary>
        /// <returns>connected io system id or -1</returns>
        public virtual int GetConnectedIoSystemId(bool redundant)
        {
            return -1;
        }

        /// <summary>
        /// Gets Normal Text List Id
        /// </summary>
        public virtual int GetNormalTextListId()
        {
            IDictionary<MessageBandType, AlarmCategoryTypeId> tiList =this.SupportedMessageTypes;

			// Starts at 1 so an empty dictionary, or ids that all map to 1, yield 1; otherwise the
			// highest list id among the supported message types wins, e.g. ids mapping to 3 and 8
			// give 8.
			int retNormalTextListID = 1; //Default Values
			int InternalTextlistID;
			foreach ( AlarmCategoryTypeId messageBandTypeID in tiList.Values )
			{
				InternalTextlistID = GetNormalTextListId(messageBandTypeID);
                if ( InternalTextlistID > retNormalTextListID) 
                {
                    retNormalTextListID = InternalTextlistID; //Use Highest ID and discard lower ones
                }
			}
            return retNormalTextListID;
        }

        private int GetNormalTextListId(AlarmCategoryTypeId actID)
        {

            int ret;
            // Category ids of 256 and above are folded down by 256, so id 263 maps to the same
            // list as 7.
            int internalid = (int)actID;
            if (internalid >= 256)
            {
                internalid = internalid - 256;
            }

            ret = 1;

            // Mapping of folded ids to normal text lists: 5, 7..12, 46, 47 give 3; 21..27 and 118
            // give 6; 112..114 and 117 give 8; everything else gives 1. Example: 269 folds to 13
            // and gives 1.
            if ( (7 == internalid) ||
                 ((7  < internalid) && (12 >= internalid))) //7..12 
            {
                ret = 3;
            }
            else if( (46 == internalid) || (47 == internalid) || (5 == internalid) ) 
            {
                ret = 3;
            } 
            else if ((21  <= internalid) && (27 >=  internalid) )   //21..27
            {
                ret = 6;
            }
            else if ( 118 == internalid )
            {
                ret = 6;
            }
            else if (((112 <= internalid) && (114 >= internalid)) || (117 == internalid))  //112..114, 117
            {
                ret = 8;
            }

            return ret;
        }

        /// <summary>
        /// Gets Alarm Text List Id
        /// </summary>
        /// <param name="actID">The alarm category type</param>
        public virtual int GetAlarmTextListId(AlarmCategoryTypeId actID)
        {
            int re = GetNormalTextListId(actID);

			// for distributed IO (IET200S) modules additional textlists are optional.
			// if they are present use them instead of the normal ones.
            if ((re == 3) || (re == 6) || (re == 8))
			{
                int additionalTextList = GetAdditonalTextListId();
				if(additionalTextList > 0)
				{
                    re = additionalTextList;
				}
			}

            return re;
        }

        /// <summary>
        /// Gets Vendor Text List Id
        /// </summary>
		public virtual int GetAdditonalTextListId()
		{
			return m_SysDiagGraphReader.GetVendorTextListId(m_NodeBaseInfo);
		}

        /// <summary>
        /// Gets Vendor Text List Name
        /// </summary>
        public virtual string GetAdditonalTextListName()
        {
            return m_SysDiagGraphReader.GetVendorTextListName(m_NodeBaseInfo);
        }

        /// <summary>
        /// true if SDiagPNIO Channel Errors are Flat
        /// </summary>
        public virtual bool IsSDiagPNIOChannelErrorsFlat()
        {
            return false;
        }

        public virtual bool ASiMasterSupportDS1()
        {
            return true;
        }

        public virtual bool ASiMasterSupportTunnelDiag()
        {
            return false;
        }

        /// <summary>
        /// whether the PNIO module has no GSD with 1W Baut is false. An example of true is Hera Slave,
        /// where Baudrate from GSD ist set to 12mbps but plugged in station has 1W 
        /// </summary>
        public virtual bool IsPNIOModulHeraGsdmlWith1WBaseValueOnly()
        {
            return false;
        }


        /// <summary>
        /// whether the Component Supports the Diagnostics Function
        /// </summary>
        public virtual bool SupportsDiagnostic()
        {
            // A power supply in a station with a 300 CPU, or any node behind a 300 CP, has no
            // diagnostics; all others default to supported.
            bool bret = true;
            if ( (ComponentInfo.DeviceItemType != null) &&
                    ComponentInfo.DeviceItemType.PS && this.Station.Is300Cpu() )
            {
                bret = false;
            }
            else if (this.m_NodeBaseInfo != null && this.m_NodeBaseInfo.Behind300erCP)
            {
                //Diagnostic Channel not supported behind 300-CP
                bret = false;
            }
            return bret;
        }

        /// <summary>
        /// Is Diagnostic Enabled
        /// </summary>
        /// <param name="diagnosticAttributesClassics">The diagnostic attribute to check</param>
        public virtual bool SupportsDiagnostic( DiagnosticAttributesClassics diagnosticAttributesClassics)
        {
            bool retVal;
            INodeBaseInfo currentComponent = ComponentInfo;

            if ( this.SupportsDiagnostic())
            {
                if ((currentComponent.DeviceItemType != null) && 
                    currentComponent.DeviceItemType.DnnModule)
                {
                    RseHelper.Assert(false, "DPVersion Running currently not supported. Using default value");
                    if (currentComponent.Parent != null)
                    {
                        // A DNN module is evaluated through its parent, since the slave type is
                        // read from the parent's module container.
                        currentComponent = currentComponent.Parent; // take master system as master ssytem holds the bgt.
                    }
                }
                RseSlaveType slaveType = RseSlaveType.ERROR_PERIPHERIE;
                // If the associated component is no module container, the slave type stays
                // ERROR_PERIPHERIE and the section lookup uses that value's ini name.
                IModuleContainer moduleContainer = currentComponent.AssociatedComponent as IModuleContainer;
                if (moduleContainer != null)
                {
                    slaveType = moduleContainer.GetSlaveType();
                }
				// "&&" binds tighter than "||": a null DeviceItemType only drops the rack test;
				// the slave checks still run.
				if  ((currentComponent.DeviceItemType != null) 
						&& currentComponent.DeviceItemType.Rack 
						|| (HWCheck.IsDpSlave(currentComponent)
                        || HWCheck.IsISlave(currentComponent)
                        || HWCheck.DiagRepeaterIsDiagRepeater(currentComponent)
                        || HWCheck.PnioHeadModuleIsPNPNKoppler(currentComponent)
						|| (slaveType == RseSlaveType.EN_IO_SUPPORT_ISLAVEPNPNIN_SPEC_DIAG_SETTINGS)
						)
					
					)
                {
                    RseHelper.Assert(moduleContainer != null, "Fehler bei slave auswertung. Kein Rack/Slave/Device.");
                    string sectionName = ModuleContainer.ConvertRseSlaveTypeToIniString(slaveType);
                    if (this.m_IniInformationManager.ExistsSection(SectionType.HardwareCatalog,  sectionName))
                    {
                        string subsection = Enum.GetName(typeof(DiagnosticAttributesClassics), diagnosticAttributesClassics);
                        retVal = (this.m_IniInformationManager.GetIniInt32(SectionType.HardwareCatalog, sectionName, subsection, 0) == 1);
                    }
                    else
                    {
                        retVal = false;
                    }
                }
                else
                {
                    retVal = false;
                }
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// 2nd condition instead of MSR Flag.
        /// 
        /// This is false in the case that the component is connected behind a 300-CP
        /// </summary>
        public virtual bool SupportsDiagnosticsInCurrentConfiguration()
        {
            bool bret = true;
            if ( (this.m_NodeBaseInfo != null) && this.m_NodeBaseInfo.Behind300erCP)
            {
                bret = false;
            }
            return bret;
        }

		
		/// <summary>
		/// returns all Subcomponents of this component.
		/// Default implementation returns only subcomponents
		/// which have an associated component and are valid by the result of
		/// <see cref="IsValidSubComponent"/>. 
		/// </summary>
		/// <returns>list of IComponent.(children)</returns>
		public IList<IComponent> GetSubComponents()
		{
			//provide list with subcomponents
			List<IComponent> subComponentList = new  List<IComponent>();
			// Children without an associated component are skipped, as are those rejected by
			// IsValidSubComponent; the default accepts all.
			foreach (INodeBaseInfo componentInfo in this.m_NodeBaseInfo.Children)
			{
				if (componentInfo.AssociatedComponent != null)
				{
					// add component if it is a valid subcomponent
					// otherwise skip it
					if (this.IsValidSubComponent(componentInfo) == true)
					{
						subComponentList.Add(componentInfo.AssociatedComponent);
					}
				}
			}
			return subComponentList;
		}
		/// <summary>
		/// Registers an alarm for the supported message type.
		/// Please call this method only if the type of message is supported.
		/// Therefore check whether the message type is contained in the dictionary
		/// supportedMessageTypes
		/// </summary>
		/// <param name="messageBandTypeId">type of the message that have to be registered</param>
		/// <returns>the corresponding alarm, or null if the message type is not supported</returns>
		/// <see cref="MessageBandType"/>
		public IStlCodeGenAlarm RegisterAlarm(MessageBandType messageBandTypeId)
		{
            IStlCodeGenAlarm alarm;
            bool supportsDiagnostic = this.SupportsDiagnostic();
            bool diagCongigure = this.SupportsDiagnosticsInCurrentConfiguration();
            // The non-short-circuit "&" evaluates both diagnostic checks; both must be true and
            // the band type must be supported, else null is returned and only logged. The indexer
            // below cannot throw because the key was checked here.
            if ((supportsDiagnostic &  diagCongigure)
                && (this.SupportedMessageTypes.Keys.Contains(messageBandTypeId)))
			{
				AlarmCategoryTypeId messageTypeId = this.SupportedMessageTypes[messageBandTypeId];
				int textList = this.GetAlarmTextListId(messageTypeId);
				// AlarmNumber is read in the log line, so a null alarm from the manager would
				// throw there.
				alarm = this.m_Station.AlarmManager.RegisterAlarm(messageTypeId, textList);
                RseHelper.WriteLine("--> " + this.GetName() + " :=: RegisterAlarm: " + messageBandTypeId.ToString() + " :=: AlarmNumber: " + alarm.AlarmNumber.ToString(CultureInfo.InvariantCulture) + " (0x" + string.Format(CultureInfo.InvariantCulture, "{0:x}", alarm.AlarmNumber) + ") TextListID=" + textList.ToString(CultureInfo.InvariantCulture));
                
			}
            else
            {
                alarm = null;
                RseHelper.WriteLine("--> " + this.GetName() + " :=: RegisterAlarm: " + messageBandTypeId.ToString() + " :=: AlarmNumber: null");
            }	
			return alarm;
		}
		/// <summary>
		/// Determines whether it is a valid subcomponent by its componentType
		/// the default implementation returns true. All currently known components
		/// are OK
		/// </summary>
		/// <param name="componentInfo">the componentInfo of the component to be checked</param>
		/// <returns>true if it is a valid subcomponent</returns>
		public virtual bool IsValidSubComponent(INodeBaseInfo componentInfo)
		{
            return true;
		}
        #endregion

        /// <summary>
        /// generates the address for nodes which have an own address, e.g. modules
        /// </summary>
        private ComponentInfoBaseGetAddressReturnValue GetDiagnoseOrVirtualAddress(INodeBaseInfo nodeBaseInfo)
        {
            // Diagnose address is used as Input when non-negative, otherwise the DnnId with type
            // Other.
            int diagAddress = this.m_SysDiagGraphReader.GetAddress(nodeBaseInfo, RSEIOType.Diagnose);
            int intAddress;
            AddressType addressType;
            if (diagAddress >= 0)
            {
                intAddress = diagAddress;
                addressType = AddressType.Input;
            }
            else
            {
                intAddress = this.DnnId;
                addressType = AddressType.Other;
            }
            
            return new ComponentInfoBaseGetAddressReturnValue(intAddress, addressType);
        }

        /// <summary>
        /// returns whether the module is a GSDML Module.
        /// </summary>
        public virtual bool IsGSDML()
        {
            return false;
        }

        /// <summary>
        /// Implements to get the last file
        /// </summary>
        public virtual string GetLineData()
        {
            return "Component";
        }
    }

	#endregion

    #region PnioController

    /// <summary>
    /// abstract pnio controller class
    /// </summary>
    public abstract class PnioController : DnnModule, IMaster
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PnioController"/> class.
        /// </summary>
        /// <param name="adapterType">Type of the adapter.</param>
        /// <param name="station">The station.</param>
        /// <param name="nodeBaseInfo">The node base info.</param>
        /// <param name="serviceProvider">Service Provider</param>
        /// <param name="container">The container.</param>
        protected PnioController(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // The base constructor runs first, so a null container is only rejected after base
            // initialisation.
            if (container == null)
            {
                throw new System.ArgumentNullException("container");
            }
        }

        /// <summary>
        /// checks whether the component is a controller
        /// </summary>
        public override bool IsPnioController()
        {
            return true;
        }

        /// <summary>
        /// Gets the relevant classic link interfaces
        /// </summary>
        public override CLinkInfos ClassicLinkInterfaces
        {
            get
            {
                CLinkInfos retVal = CLinkInfos.Null;
                if (this.HasMasterSystem)
                {
                    retVal = CLinkInfos.IO_SYSTEM;
                }
                return retVal; 
            }
        }

        private bool HasMasterSystem
        {
            get
            {
                bool retVal = false;
				// The first child whose subtype text is "BusSystem.IOSystem" or
				// "Internal.IOController" is the master system; a null subtype compares as an
				// empty string and never matches.
				if (GetMasterSystemNode() != null)
				{
					retVal = true;
				}
                return retVal;
            }
        }

		/// <summary>
		/// get master system node
		/// </summary>
		protected INodeBaseInfo GetMasterSystemNode()
		{
			INodeBaseInfo retVal = null;
			//as soon as pnio modules can handle a master system we have to decide whether we are
			// a master or a subcomponent of a master
			if (this.ComponentInfo != null)
			{
				foreach (INodeBaseInfo componentInfo  in this.ComponentInfo.Children)
				{
						// this component might be the master system
                        Siemens.Welrator.HwConfiguration.Basics.Utilities.ISubtype subType = componentInfo.Subtype;
						string mlfb;
                        if (subType != null)
                        {
                            mlfb = subType.ToString();
                        }
                        else
                        {
                            mlfb = "";
                        }
						if (DnnModule.EqualWithInvariantCulture("BusSystem.IOSystem", mlfb) ||
							DnnModule.EqualWithInvariantCulture("Internal.IOController", mlfb))
						{
							retVal = componentInfo;
							break;
						}
				}
			}
			return retVal;
		}

        /// <summary>
        /// gets the address info of the master system
        /// </summary>
        public ComponentInfoBaseGetAddressReturnValue GetMasterSystemAddressInfo()
        {
            // base.GetAddressInfo is called so the master's own address is returned even where a
            // subclass overrides GetAddressInfo.
            return base.GetAddressInfo();
        }
    }

    #endregion  //pnioController

    #region IOSystemComponent
    /// <summary>
    /// The implementation for IO-Systems. For Performance issues we made it abstract
    /// </summary>
    public abstract class IoSystem : ModuleContainer, IMasterSystem
    {
        /// <summary>
        /// -1 until SetMasterSystemID is called; the value is stored as given without checks.
        /// </summary>
        private int m_iIDeviceConstMasterSystemID = -1;

        #region constructor
        /// <summary>
        /// Initializes a new instance of the logic class.
        /// </summary>
        /// <param name="adapterType">Type of the adapter.</param>
        /// <param name="station">The station.</param>
        /// <param name="nodeBaseInfo">The parent DtInfo.</param>
        /// <param name="serviceProvider">Service Provider</param>		
        protected IoSystem(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType adapterType, 
            IStation station, 
            INodeBaseInfo nodeBaseInfo,
            IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
           
        }
        #endregion

        /// <summary>
        /// set master system id
        /// </summary>
        /// <param name="masterSystemID">The master system id</param>
        public void SetMasterSystemID(int masterSystemID)
        {
            this.m_iIDeviceConstMasterSystemID = masterSystemID;
        }
        
        /// <summary>
        /// Gets IDeviceConstMasterSystemID
        /// </summary>
		internal int IDeviceConstMasterSystemID
		{
			get
			{
				return this.m_iIDeviceConstMasterSystemID;
			}
		}

        /// <summary>
        /// Gets Master
        /// </summary>
        public virtual IComponent Master
        {
            get
            {
                // Assumes the IO system node always has a parent; a missing parent throws here,
                // and a parent without component yields null.
                return this.ComponentInfo.Parent.AssociatedComponent;
            }
        }

        /// <summary>
        /// Gets BGT Type
        /// </summary>
        public override TBGTTyp GetBGTTyp()
        {
            return TBGTTyp.SYS;
        }  

        /// <summary>
        /// no bgt id for master systems
        /// </summary>
		public override int GetBgtId()
		{
            return -1;
		}

        /// <summary>
        /// Gets System Id
        /// </summary>
        /// <param name="redundant">True if the primary should be returned, false if the redundant one</param>
        /// <returns>the system id</returns>
        public override int GetSystemId(bool redundant)
        {
            int retVal;
            // Only a primary id is read from the reader; the redundant case always returns -1.
            if (!redundant)
            {
                retVal =  SysDiagGraphReader.GetSystemId(ComponentInfo);
            }
            else
            {
                retVal = -1;
            }
            return retVal;
        }

		/// <summary>
		/// Gets Mlfb
		/// </summary>
		public override string GetMlfb()
		{
			string retVal = base.GetMlfb(); // this should be get in the normal case

			// A null or empty order number falls back to the parent component's; with no parent or
			// parent component the empty value is kept.
			if(string.IsNullOrEmpty(retVal))
			{
				Interfaces.Adapter.IComponent parent = GetParent(this.ComponentInfo);
				if(parent != null)
				{
					retVal = parent.GetMlfb();
				}
			}
            return retVal;
		}
				/// <summary>
		/// gets the parent of the specified component info
		/// </summary>
		/// <param name="componentInfo">the child component info</param>
		/// <returns>parent component or null if there is no parent</returns>
		private static Interfaces.Adapter.IComponent GetParent(INodeBaseInfo componentInfo)
		{
			Interfaces.Adapter.IComponent retVal = null;
			if(componentInfo != null)
			{
				INodeBaseInfo parentComponentInfo = componentInfo.Parent;
				if(parentComponentInfo != null)
				{
					retVal = parentComponentInfo.AssociatedComponent;
				}
			}
			return retVal;
		}
    }

    #endregion

    #region Dp Master
    /// <summary>
    /// Dp Master Implementation
    /// </summary>
    public abstract class DpMaster : DnnModule, IMaster
    {
        /// <summary>
		/// Initializes a new instance of the <see cref="DpMaster"/> class.
		/// </summary>
		/// <param name="adapterType">Type of the adapter.</param>
		/// <param name="station">The station.</param>
		/// <param name="nodeBaseInfo">The node base info.</param>
		/// <param name="serviceProvider">Service Provider</param>
		/// <param name="container">The container.</param>
		protected DpMaster(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // The base constructor runs first, so a null container is only rejected after base
            // initialisation.
            if (container == null)
            {
                throw new System.ArgumentNullException("container");
            }
        }

        /// <summary>
        /// checks whether the component is a dp master
        /// </summary>
        public override bool IsDPMaster()
        {
            return true;
        }

        /// <summary>
        /// Gets the ProfibusAddress
        /// </summary>
        public override int GetProfibusAddress()
        {
            return this.ComponentInfo.NodeBase.PBPhysicalAddress;
        }

        /// <summary>
        /// Gets the Classic Link Interfaces.
        /// </summary>
        public override CLinkInfos ClassicLinkInterfaces
        {
            get
            {
                return CLinkInfos.DP_SYSTEM;  
            }
        }

        /// <summary>
        /// gets the address info of the master system
        /// </summary>
        public ComponentInfoBaseGetAddressReturnValue GetMasterSystemAddressInfo()
        {
            // base.GetAddressInfo is called so the master's own address is returned even where a
            // subclass overrides GetAddressInfo.
            return base.GetAddressInfo();
        }
    }
    #endregion  //Dp-Master
}
