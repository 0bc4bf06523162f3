/*
 * Abstract base, built on Component, for components that hold modules. The constructor stores the
 * adapter type and fixes two facts from the node info once: the slave type via
 * HWCheck.GetSlaveType, and whether the node is a slave below an Iepb-Link master. Later queries
 * return those cached answers. Modules are collected through Add into a private list that callers
 * see only as a read-only view. The other members classify the component from ComponentInfo and
 * its geo addresses, and a static helper turns slave types into text.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.Hardware;
using Siemens.Welrator.RSE.Interfaces.Adapter;

using System.Collections.ObjectModel;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
    public abstract class ModuleContainer : Component, IModuleContainer
    {
        private AdapterType m_AdapterType;
        /// <summary>
        /// Filled only by Add, in call order; no duplicate or null check is made.
        /// </summary>
        private List<IModule> m_Modules;
        private ISysDiagGraphReader m_SysDiagGraphReader;
        /// <summary>
        /// This field and the next are computed once in the constructor, so IsIepbLink,
        /// GetSlaveType and IsPBStationOnIepbLink do not see later changes to the node info.
        /// </summary>
        private RseSlaveType m_SlaveType;
        private bool m_IsPBStationOnIepbLink;

        /// <summary>
        /// Each read wraps the live list in a new ReadOnlyCollection. A view a caller holds
        /// therefore also shows modules added later, but the caller cannot add or remove through
        /// it.
        /// </summary>
        public ReadOnlyCollection<IModule> Modules
        {
            get
            {
                return new ReadOnlyCollection<IModule>(m_Modules);
            }
        }

        protected ModuleContainer(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(station, nodeBaseInfo, serviceProvider) 
        {
            if (serviceProvider == null) { throw new ArgumentNullException(nameof(serviceProvider)); }
            m_AdapterType = adapterType;
            m_SysDiagGraphReader = (ISysDiagGraphReader)serviceProvider.GetService(typeof(ISysDiagGraphReader));
            m_Modules = new List<IModule>();
            m_SlaveType = HWCheck.GetSlaveType(nodeBaseInfo);
            m_IsPBStationOnIepbLink = IsPBStationOnIepbLink(nodeBaseInfo);
        }

        public void Add(IModule module)
        {
            m_Modules.Add(module);
        }

        /// <summary>
        /// Returns false when Subtype is null; ComponentInfo itself must already be set.
        /// </summary>
        public bool IsS5Rack()
        {
            if (ComponentInfo.Subtype != null && ComponentInfo.Subtype.S5)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Decides from the slave type cached at construction: only RseSlaveType.Iwlan counts as an
        /// Iepb-Link.
        /// </summary>
        public bool IsIepbLink()
        {
            if (m_SlaveType == RseSlaveType.Iwlan)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsPBStationOnIepbLink()
        {
            return m_IsPBStationOnIepbLink;
        }

        /// <summary>
        /// Walks two steps up from a slave node: first to its parent, then to that parent's parent.
        /// The result is true only if that grandparent exists, has HierarchyLevel.Master and
        /// HWCheck reports it as Iwlan. A node that is not a slave, or one with fewer than two
        /// ancestors, gives false. Example: slave S under master M under node L, where L has level
        /// Master and type Iwlan, gives true; without L it gives false.
        /// </summary>
        private bool IsPBStationOnIepbLink(INodeBaseInfo nodeBase)
        {
            bool result = false;
            INodeBaseInfo currentlyViewedNode = nodeBase;

            // If the given node is a slave with HierarchyLevel 1, 
            // then check if currently viewed hwnode is above Iepb-Link
            if (currentlyViewedNode.HierarchyLevel == HierarchyLevel.Slave)
            {
                // Go to Master
                if (currentlyViewedNode != null && currentlyViewedNode.Parent != null)
                {
                    currentlyViewedNode = currentlyViewedNode.Parent;

                    // Go to Master Parent. It should have Hierarchy Level 2
                    if (currentlyViewedNode.Parent != null)
                    {
                        currentlyViewedNode = currentlyViewedNode.Parent;
                        // Check if the Master Parent is an Iepb-Link
                        if (currentlyViewedNode != null && currentlyViewedNode.HierarchyLevel == HierarchyLevel.Master && (HWCheck.GetSlaveType(currentlyViewedNode) == RseSlaveType.Iwlan))
                        {
                            result = true;
                        }
                    }                    
                }
            }
            
            return result;
        }

        /// <summary>
        /// Unlike IsS5Rack, this also returns false when ComponentInfo itself is null.
        /// </summary>
        public bool IsCP()
        {
            bool result = false;
            
            if (ComponentInfo != null && ComponentInfo.Subtype != null && ComponentInfo.Subtype.CP) 
            {
                result = true;
            }
            
            return result;
        }

        /// <summary>
        /// Treats the component as internal when its geo address matches its parent's in subsystem,
        /// rack and slot. For example, own 1/0/2 against parent 1/0/2 gives true, and against 1/0/3
        /// gives false. ComponentInfo.Parent must be set.
        /// </summary>
        public virtual bool IsInternal()
        {
            IRSEGeoAddress modGA = ComponentInfo.GeoAddress;
            IRSEGeoAddress containerGA = ComponentInfo.Parent.GeoAddress;

            return (modGA.SubSystemId == containerGA.SubSystemId) && (modGA.RackId == containerGA.RackId) && (modGA.SlotId == containerGA.SlotId);
        }

        /// <summary>
        /// Delegates to the virtual IsInternal, so an override in a derived class changes both
        /// answers.
        /// </summary>
        public bool IsDPInternal()
        {
            return IsInternal();
        }

        public RseSlaveType GetSlaveType()
        {          
            return m_SlaveType;
        }

        /// <summary>
        /// Compares the inherited GetPeripherie result, cast to int, with 256; any other value
        /// gives false.
        /// </summary>
        public bool IsISlaveMaster()
        {
            return ((int) GetPeripherie()) == 256;
        }

        public AdapterType AdapterType 
        {
            get 
            {
                return m_AdapterType;
            }
        }

        /// <summary>
        /// Read from ComponentInfo on every access, whereas AdapterType is the value passed to the
        /// constructor, so the two can differ.
        /// </summary>
        public AdapterType ExpectedAdapterType
        {
            get
            {
                return ComponentInfo.ExpectedAdapterType;
            }
        }

        /// <summary>
        /// Scans children in order and returns true as soon as one with a non-null NodeBase reports
        /// flat channel errors. Null children and null NodeBase entries are skipped, and a
        /// component with no children gives false.
        /// </summary>
        public override bool IsSDiagPNIOChannelErrorsFlat()
        {
            bool isFlat = false;
            foreach(INodeBaseInfo child in ComponentInfo.Children)
            {
                if (child != null && child.NodeBase != null)
                {
                    isFlat = child.NodeBase.IsSDiagPNIOChannelErrorsFlat;
                    if (isFlat)
                        break;
                }
            }
            
            return isFlat;
        }

        public abstract SlaveAlarmModes GetSlaveAlarmMode();

        public virtual TBGTTyp GetBGTTyp()
        {
            // falls der Adapter kein BGSM-Master ist, einfach -1 liefern.
            return unchecked(TBGTTyp.cBgtUndefined);
        }

        public virtual int GetSubSystemId()
        {
            return ComponentInfo.GeoAddress.SubSystemId;
        }

        /// <summary>
        /// Default for derived classes that do not override it: an ABN with all four parts set to
        /// -1.
        /// </summary>
        public virtual ABN GetGSDABN()
        {
            return new ABN(-1, -1, -1, -1);
        }

        /// <summary>
        /// Most listed slave types map to fixed text that differs from the member name; for
        /// example, ET_200S gives "ET200S" and Asi gives "DP/AS-i". Any other value goes to
        /// Enum.GetName, which returns the member name, or null for a number that is not a defined
        /// RseSlaveType member.
        /// </summary>
        public static String ConvertRseSlaveTypeToIniString(RseSlaveType rseSlaveType)
        {
            String string_RseSlaveType;

            switch (rseSlaveType)
            {
                case RseSlaveType.ET_200S:
                    string_RseSlaveType = "ET200S";
                    break;

                case RseSlaveType.Repeater:
                    string_RseSlaveType = "Diagnose_Repeater";
                    break;

                case RseSlaveType.FC:
                    string_RseSlaveType = "FremdkomponenteProfibus";
                    break;

                case RseSlaveType.Asi:
                    string_RseSlaveType = "DP/AS-i";
                    break;

                case RseSlaveType.ET_200S_PNIO:
                    string_RseSlaveType = "ET200S ProfiNet";
                    break;

                case RseSlaveType.Switch:
                    string_RseSlaveType = "CALRATIA Switch ProfiNet";
                    break;

                case RseSlaveType.EtPro:
                    string_RseSlaveType = "ET200PRO";
                    break;

                case RseSlaveType.FcPnio:
                    string_RseSlaveType = "FremdkomponenteProfinet";
                    break;

                case RseSlaveType.CpAsi:
                    string_RseSlaveType = "AS-i CP";
                    break;

                case RseSlaveType.IeAsiLink:
                    string_RseSlaveType = "IE/AS-i Link";
                    break;

                case RseSlaveType.PnPnCpl:
                    string_RseSlaveType = "PN/PN-Coupler";
                    break;

                case RseSlaveType.ET200B_Digital:
                    string_RseSlaveType = "ET200B_DIGITAL";
                    break;

                case RseSlaveType.ET200B_Analog:
                    string_RseSlaveType = "ET200B_ANALOG";
                    break;

                case RseSlaveType.ET200C_Digital:
                    string_RseSlaveType = "ET200C_DIGITAL";
                    break;

                case RseSlaveType.ET200C_Analog:
                    string_RseSlaveType = "ET200C_ANALOG";
                    break;

                case RseSlaveType.ET200X_Desina:
                    string_RseSlaveType = "ET200X_DESINA";
                    break;

                case RseSlaveType.ET_200SP:
                    string_RseSlaveType = "ET200SP";
                    break;

                default:
                    string_RseSlaveType = Enum.GetName(typeof(RseSlaveType), rseSlaveType);
                    break;
            }

            return string_RseSlaveType;
        }
    }
}
