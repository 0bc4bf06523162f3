/*
 * Adapts a central SM part of a DNN-CPU configured as IO device, which can be a PM-E module, an
 * IO-Link module or a plain signal module. The constructor reads the node's subtype text and the
 * base channel count once and stores three flags. GetChannelCount, IsPME and SupportedMessageTypes
 * later answer only from those flags. For example, subtype "X.IOLink" with a base count of 0 gives
 * m_HasChannels true, GetChannelCount 8 and the table mapping Channel to Channel. A subtype with
 * neither suffix and a base count of 0 gets the table that maps Channel to Module.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;

namespace Siemens.Welrator.Rse.Logic.Adapter
{
    /// <summary>
    /// Represents a central SM-RD-Part with DNN-CPU configured as IO-Device.
    /// </summary>
    internal class CentralSmDnnModule : DnnModule
    {
        /// <summary>
        /// Table used when the module has channels: channel messages get the Channel alarm
        /// category.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        /// <summary>
        /// Table used when the module has no channels: channel messages fall back to the Module
        /// category.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesNoChannel = InternSupportedMessageTypesNoChannel();
        /// <summary>
        /// Set once in the constructor from the ".PM-E" subtype suffix and never changed
        /// afterwards.
        /// </summary>
        private bool m_IsPME;
        /// <summary>
        /// Decides which of the two static tables SupportedMessageTypes returns.
        /// </summary>
        private bool m_HasChannels;
        /// <summary>
        /// Set once in the constructor from the ".IOLink" subtype suffix and never changed
        /// afterwards.
        /// </summary>
        private bool m_IsIOLink;

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {
                    MessageBandType.Process,
                    AlarmCategoryTypeId.Module
                },
                {
                    MessageBandType.Channel,
                    AlarmCategoryTypeId.Channel
                }
            };
        }

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesNoChannel()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {
                    MessageBandType.Process,
                    AlarmCategoryTypeId.Module
                },
                {
                    MessageBandType.Channel,
                    AlarmCategoryTypeId.Module
                }
            };
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="adapterType"></param>
        /// <param name="station"></param>
        /// <param name="nodeBaseInfo"></param>
        /// <param name="container"></param>
        /// <param name="serviceProvider"></param>
        public CentralSmDnnModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // Empty default, so a null node info or null subtype makes both suffix checks false
            // instead of throwing.
            string subType = "";
            if (nodeBaseInfo != null && nodeBaseInfo.Subtype != null)
                subType = nodeBaseInfo.Subtype.ToString();
            m_IsIOLink = EndsWithInvariantCulture(subType, ".IOLink");
            m_IsPME = EndsWithInvariantCulture(subType, ".PM-E");
            // Calls base.GetChannelCount directly, bypassing this class's override. A PM-E module
            // whose base count is 0 therefore gets m_HasChannels false, even though
            // GetChannelCount later returns 1.
            if (base.GetChannelCount() > 0)
                m_HasChannels = true;
            else
            {
                // An IO-Link module counts as having channels even when the base reports none.
                if (m_IsIOLink)
                    m_HasChannels = true;
                else
                {
                    m_HasChannels = false;
                }
            }
        }

        /// <summary>
        /// Is the module a PME
        /// </summary>
        public override bool IsPME()
        {
            return m_IsPME;
        }

        /// <summary>
        /// Returns the channel count.
        /// </summary>
        public override int GetChannelCount()
        {
            // PM-E is tested first and reports one channel regardless of the base count.
            if (m_IsPME)
            {
                return 1;
            }
            if (m_IsIOLink)
            {
                // IO-Link modules always report 8 channels, overriding the base count.
                return 8;
            }
            // Plain modules use the base count unchanged.
            return base.GetChannelCount();
        }

        /// <summary>
        /// Return the supported message types.
        /// </summary>
        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                // The flag is fixed at construction, so one instance always returns the same
                // table.
                if (m_HasChannels)
                {
                    return s_SupportedMessageTypes;
                }
                else
                {
                    // In this table the Channel band maps to the Module category.
                    return s_SupportedMessageTypesNoChannel;
                }
            }
        }
    }
}
