/*
 * Head module of a DP slave whose behavior is fixed at construction from its container and its
 * parent slave. The constructor caches several flags: DPV0 from the parent slave, GSD (the
 * container's additional text list id is 0 or greater), IE/PB link from the node subtype, and
 * DP/ASi from the container's slave type. These flags then drive GetNormalTextListId,
 * SupportsDiagnostic, SupportedMessageTypes and IsHeadModule. IsDPV0 and IsIEPBHeadModul run
 * inside the constructor, so ComponentInfo and the parent's associated component must already be
 * set when the module is created. An IEPBMaster can be attached later with SetMaster and read back
 * with GetIEPBMaster.
 */
using System;
using Siemens.Welrator.RSE;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    public class Dpv0HeadDnnModule : DnnModule
    {
        #region Fields
        /// <summary>
        /// True when the container's additional text list id is 0 or greater; it selects the larger
        /// message map and is half of the diagnostic condition.
        /// </summary>
        private bool m_xIsGSD;
        private bool m_xIsIEPBHeadModule;
        private bool m_xIsDPV0;
        private int m_containerNormalTextListId;
        /// <summary>
        /// True only for a DPV0 module in a container whose normal text list id is 3.
        /// </summary>
        private bool m_xUseErrTextLibExForDebugOutput;
        /// <summary>
        /// Stays null until SetMaster is called.
        /// </summary>
        private IEPBMaster m_iepbMaster;
        /// <summary>
        /// True when the container reports RseDpASiSlave; it makes IsHeadModule return true.
        /// </summary>
        private bool m_xIsDP_ASiHead;
        #endregion
        #region Private

        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        /// <summary>
        /// The GSD map has one more entry than the plain map: Ident mapped to MODULE_UPDATE.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesForGSD = InternSupportedMessageTypesForGSD();

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            Dictionary<MessageBandType, AlarmCategoryTypeId> temp = new Dictionary<MessageBandType, AlarmCategoryTypeId>();
            temp.Add(MessageBandType.Diagnostics, AlarmCategoryTypeId.DEV_DIAGNOSTICS);
            return temp;
        }
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesForGSD()
        {
            Dictionary<MessageBandType, AlarmCategoryTypeId> temp = new Dictionary<MessageBandType, AlarmCategoryTypeId>();
            temp.Add(MessageBandType.Diagnostics, AlarmCategoryTypeId.DEV_DIAGNOSTICS);
            temp.Add(MessageBandType.Ident, AlarmCategoryTypeId.MODULE_UPDATE);
            return temp;
        }
        #endregion
        #region Constructor

        public Dpv0HeadDnnModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            if (null == container)
            {
                throw new ArgumentNullException("container");
            }

            // Read from the parent slave at construction, so the parent's associated DpSlave must
            // already exist; without it the value defaults to true.
            m_xIsDPV0 = IsDPV0();
            m_containerNormalTextListId = container.GetNormalTextListId();
            int containerAdditonalTextListId = container.GetAdditonalTextListId();
            if (true == m_xIsDPV0)
            {
                // Example: for a DPV0 module whose container uses normal text list 3, the flag
                // becomes true and GetNormalTextListId later returns 3; with container id 2 it
                // stays false.
                if (3 == m_containerNormalTextListId)
                {
                    m_xUseErrTextLibExForDebugOutput = true;
                }
                else
                {
                    m_xUseErrTextLibExForDebugOutput = false;
                }
            }
            else
            {
                m_xUseErrTextLibExForDebugOutput = false;
            }
            m_xIsIEPBHeadModule = IsIEPBHeadModul();
            m_xIsGSD = false;
            // Example: an additional text list id of -1 leaves m_xIsGSD false, while 0 or 5 sets
            // it true.
            if (0 <= containerAdditonalTextListId)
            {
                m_xIsGSD = true;
            };
            if (RseSlaveType.RseDpASiSlave == container.GetSlaveType())
            {
                m_xIsDP_ASiHead = true;
            }
            else
            {
                m_xIsDP_ASiHead = false;
            }
        }
        #endregion


        #region Overridden Members

        /// <summary>
        /// Checks three sources in order and stops at the first that says yes: the device item
        /// type's Headmodule flag, a DP/ASi container, then a subtype whose text equals
        /// "Internal.ISlave.Module".
        /// </summary>
        public override bool IsHeadModule()
        {
            bool retVal;
            var deviceItemType = ComponentInfo.DeviceItemType;
            if (null != deviceItemType)
            {
                retVal = deviceItemType.Headmodule;
            }
            else
            {
                retVal = false;
            }
            if ((false == retVal) && (true == m_xIsDP_ASiHead))
            {
                retVal = true;
            }
            if ((false == retVal) && (null != ComponentInfo.Subtype) && EqualWithInvariantCulture("Internal.ISlave.Module", ComponentInfo.Subtype.ToString()))
            {
                retVal = true;
            };
            return retVal;
        }

        /// <summary>
        /// A null subtype, or one without the IePbLink flag, gives false.
        /// </summary>
        public bool IsIEPBHeadModul()
        {
            bool retVal = false;
            if (null != ComponentInfo.Subtype)
            {
                if (true == ComponentInfo.Subtype.IePbLink)
                {
                    retVal = true;
                }
            }
            return retVal;
        }


        /// <summary>
        /// Provides the id of the error text library: 6 for an IE/PB head module,
        /// 3 for a DPV0 head module inside a container that uses text library 3.
        /// </summary>
        /// <returns>The new id of the error text library.</returns>
        public override int GetNormalTextListId()
        {
            // The IE/PB check comes first, so an IE/PB head module returns 6 even when the
            // text-library flag is also set.
            int nRetVal = base.GetNormalTextListId();
            if (true == m_xIsIEPBHeadModule)
            {
                nRetVal = 6;
            }
            else if (true == m_xUseErrTextLibExForDebugOutput)
            {
                nRetVal = 3;
            };
            return nRetVal;
        }

        public override bool SupportsDiagnostic()
        {
            // Needs both GSD and DPV0; the base implementation is not consulted, so any other
            // combination returns false.
            if ((true == m_xIsGSD) && (true == m_xIsDPV0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
        #region Interface
        /// <summary>
        /// Retrieves the number of channels
        /// </summary>
        /// <returns></returns>
        public override int GetChannelCount()
        {
            // Always reports zero channels.
            return 0;
        }

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                // GSD modules get the two-entry map with Ident; all others get the
                // Diagnostics-only map. Both maps are static and shared.
                if (true == m_xIsGSD)
                {
                    return s_SupportedMessageTypesForGSD;
                }
                else
                {
                    return s_SupportedMessageTypes;
                }
            }
        }

        /// <summary>
        /// Retrieves the profibus physical addres.
        /// </summary>
        /// <returns></returns>
        public override int GetProfibusAddress()
        {
            // The head module reports its container's PROFIBUS address rather than one of its own.
            return Container.GetProfibusAddress();
        }

        /// <summary>
        /// Returns true unless the parent's associated component is a DpSlave, in which case that
        /// slave's IsDPV0 result is used; a missing ComponentInfo or parent also yields true.
        /// </summary>
        public bool IsDPV0()
        {
            bool xRetVal = true;
            DpSlave associate = null;
            if (null != ComponentInfo)
            {
                INodeBaseInfo parent = ComponentInfo.Parent;
                if (null != parent)
                {
                    associate = parent.AssociatedComponent as DpSlave;
                    if (null != associate)
                    {
                        xRetVal = associate.IsDPV0();
                    }
                }
            }
            return xRetVal;
        }

        internal void SetMaster(IEPBMaster iepbMaster)
        {
            // Overwrites any master set earlier, and null is accepted.
            m_iepbMaster = iepbMaster;
        }

        public IEPBMaster GetIEPBMaster()
        {
            return m_iepbMaster;
        }

        #endregion
    }
}
