/*
 * Models an ASi link as a module container adapter that answers the component queries used when
 * alarms are generated. The constructor classifies the link once, by its slave type and by whether
 * its parent node's component is an IEPBMasterSystem, and stores the results in fields that later
 * queries read. The alarm answers are fixed: one shared static table maps two message bands to
 * alarm categories, the alarm mode is assembly-and-repair, and IsDPV0 is derived from that mode.
 * The system id comes from the parent IoSystem and the PROFIBUS address from the node base, and
 * each has a fallback when that source is absent.
 */
namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    using Siemens.Welrator.Rse;
    using Siemens.Welrator.Rse.Interfaces;
    using Siemens.Welrator.Rse.Interfaces.Adapter;
    using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
    using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
    using Siemens.Welrator.Rse.Interfaces.StlStructures;
    using Siemens.Welrator.Rse.Logic.Adapter;
    using Siemens.Welrator.RSE.Interfaces.Adapter;
    using RseHelper = Siemens.Welrator.Rse.RseHelper;

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Generator for ASi-Links
    /// </summary>
    public class ASiLink : ModuleContainer
    {
        #region Fields
        /// <summary>
        /// Read by GetNormalTextListId, where it switches the result to list id 3 when there is
        /// also no additional text list.
        /// </summary>
        private bool m_xNeedGSD = false;

        /// <summary>
        /// True when the parent node's associated component is an IEPBMasterSystem; it is computed
        /// once in the constructor.
        /// </summary>
        private bool m_xIsOnIEPBMasterSystem;

        /// <summary>
        /// True only for the IEPB_ASiLink slave type; GetBGTTyp uses it to choose HForce over BG.
        /// </summary>
        private bool m_xIsDP_ASiLink = false;
        #endregion

        #region Ctor
        /// <summary>
        /// Helps to initialize the static member: s_SupportedMessageTypes.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.Order, AlarmCategoryTypeId.ProcessAsyncLvl4 },
                { MessageBandType.SlaveAssociated, AlarmCategoryTypeId.AssemblyASiLink }
            };
        }

        /// <summary>
        /// Built once per type, and SupportedMessageTypes returns this same dictionary for every
        /// instance, so all callers share it.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="adapterType"></param>
        /// <param name="station"></param>
        /// <param name="nodeBaseInfo"></param>
        /// <param name="serviceProvider"></param>
        public ASiLink(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
                                                                        : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
            m_xNeedGSD = false;
            // Runs after the base constructor has run, so it reads ComponentInfo from there; a
            // missing ComponentInfo or parent yields false.
            m_xIsOnIEPBMasterSystem = this.IsOnIEPBMasterSystem();

            // The slave type alone decides the DP ASi link flag, and any type other than
            // IEPB_ASiLink leaves it false.
            if (GetSlaveType() == RseSlaveType.IEPB_ASiLink)
            {
                m_xIsDP_ASiLink = true;
            }
            else
            {
                m_xIsDP_ASiLink = false;
            }
        }

        /// <summary>
        /// Walks one level up, from ComponentInfo to its Parent to the parent's
        /// AssociatedComponent; a null at any step gives false.
        /// </summary>
        private bool IsOnIEPBMasterSystem()
        {
            bool result = false;
            if (null != ComponentInfo)
            {
                INodeBaseInfo parent = ComponentInfo.Parent;
                if (null != parent)
                {
                    result = (parent.AssociatedComponent is IEPBMasterSystem);
                }
            }
            return result;
        }
        #endregion

        #region IComponent implementation

        /// <summary>
        /// Gets the Text-Id-List used for the alarms ("Normal")
        /// </summary>
        /// <returns>The id of the textlist</returns>
        public override int GetNormalTextListId()
        {
            int result = base.GetNormalTextListId();

            // Replaces the base id with 3 only when the additional text list id is negative and a
            // GSD is needed; otherwise the base value passes through unchanged.
            if ((GetAdditonalTextListId() < 0) && this.m_xNeedGSD)
            {
                result = 3;
            }
            return result;
        }

        public override TBGTTyp GetBGTTyp()
        {
            TBGTTyp result;
            if (m_xIsDP_ASiLink == true)
            {
                result = TBGTTyp.HForce;
            }
            else
            {
                result = Siemens.Welrator.Rse.Interfaces.Adapter.TBGTTyp.BG;
            }
            return result;
        }

        /// <summary>
        /// Gets the Alarm mode of this slave.
        /// </summary>
        /// <returns></returns>
        public override SlaveAlarmModes GetSlaveAlarmMode()
        {
            return SlaveAlarmModes.ByAssemblyAndRepair; // Slavealarms
        }

        /// <summary>
        /// A non-redundant request is delegated to the parent's IoSystem. If the parent component
        /// is not an IoSystem, the assertion fires and 0 is returned. A redundant request always
        /// returns 0.
        /// </summary>
        public override int GetSystemId(bool redundant)
        {
            int result;
            if (redundant == false)
            {
                IoSystem module = ComponentInfo.Parent.AssociatedComponent as IoSystem;

                if (module != null)
                {
                    result = module.GetSystemId(redundant);
                }
                else
                {
                    RseHelper.Assert(false, "Workaround for RseISlave without Mastersytem is aktiv");
                    result = 0; // Workaround for RseISlave without Mastersytem
                }
            }
            else
            {
                result = 0;
            }
            return result;
        }
        public override int GetProfibusAddress()
        {
            int result = -1;

            // Returns -1 to mean no address when ComponentInfo or its NodeBase is missing;
            // otherwise it returns the node base's physical PROFIBUS address.
            if ((null != ComponentInfo) && (null != ComponentInfo.NodeBase))
            {
                result = ComponentInfo.NodeBase.PBPhysicalAddress;
            }
            return result;
        }
        #endregion

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                return s_SupportedMessageTypes;
            }
        }

        /// <summary>
        /// Starts from true and clears it if the alarm mode has either the ByEachAssemblyStandby
        /// flag or the ByAssemblyAndRepair flag. With the mode that GetSlaveAlarmMode returns in
        /// this class, ByAssemblyAndRepair is set, so the result is false.
        /// </summary>
        public bool IsDPV0()
        {
            bool result = true;
            SlaveAlarmModes alarmMode = this.GetSlaveAlarmMode();

            if ((alarmMode & SlaveAlarmModes.ByEachAssemblyStandby) != 0)
            {
                result = false;
            }

            if ((alarmMode & SlaveAlarmModes.ByAssemblyAndRepair) != 0)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// A static test on node info alone: it is true only when there is no device item type, the
        /// peripherie is Central and the hierarchy level is Subnetwork. A null argument throws
        /// instead of returning false.
        /// </summary>
        public static bool IsDpSlave(INodeBaseInfo componentInfo)
        {
            if (componentInfo == null)
            {
                throw new ArgumentNullException("componentInfo");
            }
            return ((componentInfo.DeviceItemType == null) && (componentInfo.Peripherie == Peripherie.Central) && (componentInfo.HierarchyLevel == HierarchyLevel.Subnetwork));
        }
    }
}
