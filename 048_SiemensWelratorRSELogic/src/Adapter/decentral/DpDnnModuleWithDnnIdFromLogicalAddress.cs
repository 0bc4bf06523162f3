/*
 * A DP module adapter that takes its address from the node's logical address and chooses its alarm
 * message types from flags fixed at construction. The constructor reads the container's text list
 * ids, using 1 and -1 without a container, and treats a non-negative additional id as GSD. It
 * combines GSD with DPV0 and an ET200AL subtype check into two flags. SupportedMessageTypes tests
 * the extended channel error flag first, then the normal slave flag, and otherwise falls back to
 * the channel table; each result is a shared static dictionary. GetAddressInfo prefers the logical
 * base address typed as input or output and uses the base class address when neither applies.
 */
namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Rse.Interfaces;
    using Siemens.Welrator.Rse.Interfaces.Adapter;
    using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
    using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
    using Siemens.Welrator.Rse.Interfaces.StlStructures;
    using Siemens.Welrator.RSE.Interfaces.Adapter;
    using Siemens.Welrator.RSE.Interfaces.Logic.Hardware;

    using Rse.Logic.Adapter;

    public class DpDnnModuleWithDnnIdFromLogicalAddress : DpDnnModule
    {
        #region fields
        /// <summary>
        /// True when the container reports a non-negative additional text list id.
        /// </summary>
        private bool m_xGSD;

        /// <summary>
        /// The result of IsDPV0, cached at construction.
        /// </summary>
        private bool m_xIsDPV0;

        /// <summary>
        /// Textlist that is provided by the containing subnet or the GSD
        /// </summary>
        private int m_containerNormalTextListId;

        /// <summary>
        /// Set when the module is GSD, or is DPV0 with container normal list id 3; it is checked
        /// only after the extended channel error flag.
        /// </summary>
        private bool m_xUseMessageTypesNormSlave = false;
        /// <summary>
        /// Set only for an ET200AL subtype that is neither GSD nor DPV0; it takes priority over the
        /// normal slave table.
        /// </summary>
        private bool m_xUseMessageTypesExtChannelError = false;
        #endregion

        #region private static methods

        /// <summary>
        /// Helps to initialize the static member: s_SupportedMessageTypesNormSlave.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesNormSlave()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.Order, AlarmCategoryTypeId.ProcessAsyncLvl3 },
                { MessageBandType.Errors, AlarmCategoryTypeId.DiagnosticAsyncGeneric }
            };
        }

        /// <summary>
        /// Helps to initialize the static member: s_SupportedMessageTypesKanal.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesKanal()
        {
            // The fallback table, whose Associated band maps to Undefined.
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.Order, AlarmCategoryTypeId.ProcessAsyncLvl3 },
                { MessageBandType.Associated, AlarmCategoryTypeId.Undefined }
            };
        }

        /// <summary>
        /// Helps to initialize the static member: s_SupportedMessageTypesExtChannelError.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesExtChannelError()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                { MessageBandType.Order, AlarmCategoryTypeId.ProcessAsyncLvl3 },
                { MessageBandType.Associated, AlarmCategoryTypeId.ModuleErrorExt }
            };
        }

        /// <summary>
        /// The three tables are built once per type and shared by all instances.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesKanal = InternSupportedMessageTypesKanal();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesNormSlave = InternSupportedMessageTypesNormSlave();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesExtChannelError = InternSupportedMessageTypesExtChannelError();
        
        #endregion

        #region ctor
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="adapterType"></param>
        /// <param name="station"></param>
        /// <param name="nodeBaseInfo"></param>
        /// <param name="container"></param>
        /// <param name="serviceProvider"></param>
        public DpDnnModuleWithDnnIdFromLogicalAddress(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            bool isET200AL = false;
            // Each step of nodeBaseInfo.Subtype is null-checked, so a missing node or subtype
            // counts as not ET200AL.
            if (nodeBaseInfo != null && (nodeBaseInfo.Subtype != null) && (nodeBaseInfo.Subtype.ET200AL))
            {
                isET200AL = true;
            }
            // IsDPV0 in this class returns false, so this field is false and the normal slave flag
            // reduces to m_xGSD.
            this.m_xIsDPV0 = IsDPV0();
            // In a first step check whether we are a text list from a GSD for this module
            int addtionalTextListKen;
            if (null != container)
            {
                m_containerNormalTextListId = container.GetNormalTextListId();
                addtionalTextListKen = container.GetAdditonalTextListId();
            }
            else
            {
                m_containerNormalTextListId = 1;
                addtionalTextListKen = -1;
            }
            // Any non-negative additional id, including 0, counts as GSD.
            if (addtionalTextListKen >= 0)
            {
                this.m_xGSD = true;
            }
            else
            {
                this.m_xGSD = false;
            }
            m_xUseMessageTypesNormSlave = this.m_xGSD || ((m_xIsDPV0) && (m_containerNormalTextListId == 3));

            // An ET200AL module without GSD gets the extended table, and an ET200AL module with
            // additional id 2 gets the normal slave table. A non-ET200AL module without GSD gets
            // the channel table.
            if ((!m_xGSD) && (!m_xIsDPV0) && isET200AL)
            {
                m_xUseMessageTypesExtChannelError = true;
            }
            else
            {
                m_xUseMessageTypesExtChannelError = false;
            }
        }
        #endregion
        /// <summary>
        /// Always false for this module, unlike the DS1 tunnel, which asks its parent DpSlave.
        /// </summary>
        public bool IsDPV0()
        {
            return false;
        }
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get 
            {
                if (m_xUseMessageTypesExtChannelError)
                {
                    return s_SupportedMessageTypesExtChannelError;
                }
                else if (m_xUseMessageTypesNormSlave)
                {
                    return s_SupportedMessageTypesNormSlave;
                }
                else
                {
                    return s_SupportedMessageTypesKanal;
                }
            }
        }

        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            ComponentInfoBaseGetAddressReturnValue result = GetLowestAddress(ComponentInfo);

            // An address of -1 from GetLowestAddress means there is no usable logical address;
            // only then is the base address info used.
            if (result.Address == -1)
            {
                result = base.GetAddressInfo();
            }
           
            return result;
        }

        #region private methods
        /// <summary>
        /// Starts as -1 with Undef and is replaced only for the Input or Output IO types, so any
        /// other IO type keeps -1 and triggers the fallback in GetAddressInfo. For example, a base
        /// address of 256 with Output gives (256, Output).
        /// </summary>
        private ComponentInfoBaseGetAddressReturnValue GetLowestAddress(INodeBaseInfo node)
        {
            ComponentInfoBaseGetAddressReturnValue result = new ComponentInfoBaseGetAddressReturnValue(-1, AddressType.Undef);
            Int32 lowAddress;
            ILogicalAddress logicalAddress = GetLogicalAddress(node);

            // Verify the existence of the logical address.
            if (logicalAddress != null)
            {
                // Store the base address value.
                lowAddress = (int)logicalAddress.BaseAddress;
                // Get the type of the hardware address.
                if (logicalAddress.IOType == RSEIOType.Input)
                {
                    result = new ComponentInfoBaseGetAddressReturnValue(lowAddress, AddressType.Input);
                }
                else if (logicalAddress.IOType == RSEIOType.Output)
                {
                    result = new ComponentInfoBaseGetAddressReturnValue(lowAddress, AddressType.Output);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when the node or its NodeBase is null, and GetLowestAddress treats null as
        /// no address.
        /// </summary>
        private static ILogicalAddress GetLogicalAddress(INodeBaseInfo node)
        {
            // Get logical address.
            ILogicalAddress result;
            if (node != null && (node.NodeBase != null))
            {
                result = node.NodeBase.LogicalAddress;
            }
            else
            {
                result = null;
            }
            return result;
        }
        #endregion
    }
}
