/*
 * Chooses which map from message band to alarm category a decentral DP module reports. The
 * constructor reads the node's subtype flag, asks IsDPV0 whether the parent slave is DPV0, and
 * reads the container's two text list ids. From these it fixes two booleans once, and the
 * SupportedMessageTypes getter then picks one of three static maps from them. DpDnnPowerModule
 * keeps all of this and only fixes its channel count at one.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    public class DpDnnModule : Siemens.Welrator.Rse.Logic.Adapter.DnnModule
    {
        /// <summary>
        /// The three maps are built once per type and returned by reference, so every instance that
        /// selects the same variant gets the same dictionary object; each maps Fault to DNNFehler
        /// and differs only in its second entry.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesKanal = InternSupportedMessageTypesKanal();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesNormSlave = InternSupportedMessageTypesNormSlave();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesExtChannelError = InternSupportedMessageTypesExtChannelError();

        private bool m_xGSD;
        private bool m_xIsDPV0;
        private int m_containerNormalTextListId;

        private bool m_xUseMessageTypesNormSlave = false;

        private bool m_xUseMessageTypesExtChannelError;

        public DpDnnModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container,
            IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            bool xIsET200AL;
            // A null nodeBaseInfo or a null Subtype counts as the flag being unset, not as an
            // error.
            if (nodeBaseInfo is not null && nodeBaseInfo.Subtype is not null && nodeBaseInfo.Subtype.ET200AL)
            {
                xIsET200AL = true;
            }
            else
            {
                xIsET200AL = false;
            }

            // This runs after the base constructor. It falls back to true when there is no parent
            // slave to ask.
            m_xIsDPV0 = IsDPV0();
            int xAdditonalTextListId;
            if (container is not null)
            {
                m_containerNormalTextListId = container.GetNormalTextListId();
                xAdditonalTextListId = container.GetAdditonalTextListId();
            }
            else
            {
                // With no container these defaults apply: normal id 1 and additional id -1. That
                // makes m_xGSD false, and since 1 is not 3, the DPV0 branch below also cannot
                // select the NormSlave map.
                m_containerNormalTextListId = 1;
                xAdditonalTextListId = -1;
            }

            // Any non-negative additional text list id, 0 included, marks the module as GSD.
            if (xAdditonalTextListId >= 0)
            {
                m_xGSD = true;
            }
            else
            {
                m_xGSD = false;
            }

            // Example: not GSD, DPV0, normal text list id 3 gives true; the same module with id 1
            // gives false.
            m_xUseMessageTypesNormSlave = m_xGSD || (m_xIsDPV0 && (m_containerNormalTextListId == 3));

            // This needs both !GSD and !DPV0, while the NormSlave flag needs GSD or DPV0, so the
            // two flags are never true together.
            if ((!m_xGSD && !m_xIsDPV0) && xIsET200AL)
            {
                m_xUseMessageTypesExtChannelError = true;
            }
            else
            {
                m_xUseMessageTypesExtChannelError = false;
            }
        }

        public bool IsDPV0()
        {
            // Defaults to true when ComponentInfo or its Parent is null, or when the parent's
            // AssociatedComponent is not a DpSlave.
            bool isDPV0 = true;
            DpSlave? slave = null;
            if (ComponentInfo is not null)
            {
                INodeBaseInfo? nodeBaseInfo = ComponentInfo.Parent;
                if (nodeBaseInfo is not null)
                {
                    slave = nodeBaseInfo.AssociatedComponent as DpSlave;
                }
            }

            if (slave != null)
            {
                isDPV0 = slave.IsDPV0();
            }

            return isDPV0;
        }

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesNormSlave()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
                                                {
                                                    { MessageBandType.Fault, AlarmCategoryTypeId.DNNFehler },
                                                    { MessageBandType.Warning, AlarmCategoryTypeId.DNNWarnung }
                                                };
        }

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesKanal()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
                                                {
                                                    { MessageBandType.Fault, AlarmCategoryTypeId.DNNFehler },
                                                    { MessageBandType.Alarm, AlarmCategoryTypeId.KanalAlarm }
                                                };
        }

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesExtChannelError()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
                                                {
                                                    { MessageBandType.Fault, AlarmCategoryTypeId.DNNFehler },
                                                    { MessageBandType.Alarm, AlarmCategoryTypeId.DNNExternerKanalfehler }
                                                };
        }

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                // Because the two flags exclude each other, the order of these checks only matters
                // for the fallback: the Kanal map is returned when neither flag is set.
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
    }

    public class DpDnnPowerModule : DpDnnModule
    {

        public DpDnnPowerModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
        }

        /// <summary>
        /// Fixed at one whatever the node or container describes.
        /// </summary>
        public override int GetChannelCount()
        {
            return 1;
        }
    }
}
