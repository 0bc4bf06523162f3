/*
 * Adapts a decentral PN IO power-supply module, choosing its alarm-category mapping and address
 * from node data gathered in the constructor and from a channel count read lazily on first use.
 * The constructor records whether the container is an IE/PB link, whether the node is flagged for
 * flat PNIO channel errors and the first child's DnnId. Init is called from SupportedMessageTypes,
 * GetAddressInfo and SupportsDiagnostic and runs once to set the channel flag. One of three static
 * dictionaries is returned depending on the flat flag and the channel flag.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    /// <summary>
    /// DNN-Modul für eine dezentrale Stromversorgung (PN IO).
    /// </summary>
    ///
    public class PsuPnioDnnModule : DnnModule
    {
        #region Constructors

        public PsuPnioDnnModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, System.IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // A null node info is rejected here, after the base constructor has already received
            // it.
            if (nodeBaseInfo == null)
            {
                throw new ArgumentNullException("nodeBaseInfo");
            }
            m_xIsInit = false;
            m_IsStationAddrBaugruppe = false;

            // A null container counts as not being inside an IE/PB link.
            if ((container != null) && container.IsIepbLink())
            {
                m_xInsideIEPBLink = true;
            }
            else
            {
                m_xInsideIEPBLink = false;
            }

            m_xSDiag_PNIOChannelErrorsFlat = false;

            if (nodeBaseInfo != null)
            {
                m_xIsMPIDPInSideIEPBLinkWithoutChilds = false;
                // True only when the container is an IE/PB link and Children is non-null with zero
                // entries; a null Children list leaves it false.
                if (m_xInsideIEPBLink && (nodeBaseInfo.Children != null) && (nodeBaseInfo.Children.Count == 0))
                {
                    m_xIsMPIDPInSideIEPBLinkWithoutChilds = true;
                }

                if (nodeBaseInfo.NodeBase != null)
                {
                    // When NodeBase is null the flat-channel-error flag keeps its false default.
                    m_xSDiag_PNIOChannelErrorsFlat = nodeBaseInfo.NodeBase.IsSDiagPNIOChannelErrorsFlat;
                }

                // 65535, the largest ushort value, remains the address source when there is no
                // first child or it has no NodeBase.
                m_FirstChildDNNID = 65535;
                var firstChild = Component.GetFirstChild(nodeBaseInfo);
                if ((firstChild != null) && (firstChild.NodeBase != null))
                {
                    m_FirstChildDNNID = firstChild.NodeBase.DnnId;
                }
            }
        }

        #endregion

        #region Private methods

        private void Init()
        {
            // The guard makes the channel count be read once per instance, on the first call to
            // any of the three members that use it.
            if (!m_xIsInit)
            {
                m_xIsInit = true;
                // Channels count as present only above one: a count of 1 or 0 leaves the flag
                // false, and 2 sets it true.
                if (GetChannelCount() > 1)
                {
                    m_xHatKanaele = true;
                }
                else
                {
                    m_xHatKanaele = false;
                }
            }
        }

        /// <summary>
        /// Diese Methode
        ///  - liefert true, wenn die NodeBaseInfo Children besitzt, sonst false.
        ///  - wenn NodeBaseInfo == null, dann false
        /// </summary>
        internal static bool HasChildren(INodeBaseInfo nodeBaseInfo)
        {
            if ((nodeBaseInfo != null) && (nodeBaseInfo.Children != null) && (nodeBaseInfo.Children.Count > 0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Public methods

        public void SetStationAddrBaugruppe()
        {
            // There is no reset; once set, IsStationAddrBaugruppe returns true for the lifetime of
            // the instance.
            m_IsStationAddrBaugruppe = true;
        }

        public override bool IsSDiagPNIOChannelErrorsFlat()
        {
            return m_xSDiag_PNIOChannelErrorsFlat;
        }

        public override bool IsStationAddrBaugruppe()
        {
            return m_IsStationAddrBaugruppe;
        }

        #endregion

        #region Overrides of BaseModule

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                // Must run before m_xHatKanaele is read, since that field is only meaningful after
                // Init.
                Init();
                // The flat flag takes precedence. A flat-flagged node with 3 channels still gets
                // the flat map, a non-flat node with 2 channels gets the channel map, and a
                // non-flat node with 1 channel gets the base map. The returned dictionaries are
                // the shared static instances.
                if (m_xSDiag_PNIOChannelErrorsFlat)
                {
                    return s_SupportedMessageTypesAndKanalFlat;
                }
                else if (m_xHatKanaele)
                {
                    // nur besitzt Kanäle
                    return s_SupportedMessageTypesAndKanal;
                }
                return s_SupportedMessageTypes;
            }
        }

        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            Init();
            // The address is built from the first child's DnnId captured at construction, or from
            // 65535 when there was none, always with input addressing.
            return new ComponentInfoBaseGetAddressReturnValue(m_FirstChildDNNID, AddressType.Inputs);
        }

        public override HierarchyLevel GetHierarchy()
        {
            // A childless module inside an IE/PB link is treated as the deepest level; every other
            // case uses the base hierarchy.
            if (m_xIsMPIDPInSideIEPBLinkWithoutChilds)
            {
                return HierarchyLevel.DeepestLevel;
            }
            else
            {
                return base.GetHierarchy();
            }
        }

        public override bool SupportsDiagnostic()
        {
            Init();
            // Always false; the Init call only ensures the channel flag is computed.
            return false;
        }

        public override bool IsPNIOModulHeraGsdmlWith1WBaseValueOnly()
        {
            bool retVal = false;
            // Delegates to the parent's associated component and yields false when ComponentInfo,
            // its Parent or that component is null.
            if (ComponentInfo != null)
            {
                if (ComponentInfo.Parent != null)
                {
                    var parentModule = ComponentInfo.Parent.AssociatedComponent;
                    if (parentModule != null)
                    {
                        retVal = parentModule.IsPNIOModulHeraGsdmlWith1WBaseValueOnly();
                    }
                }
            }
            return retVal;
        }

        public override bool IsHeadModule()
        {
            return false;
        }

        #endregion

        #region private members

        /// <summary>
        /// Each map is built once at type initialisation and shared by all instances.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesAndKanal = InternSupportedMessageTypesAndKanal();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesAndKanalFlat = InternSupportedMessageTypesAndKanalFlat();

        /// <summary>
        /// Base map with five entries, including power-supply block signals, logbook text and
        /// maintenance-required categories.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
            {
                {MessageBandType.BMeldungen_Ereignis, AlarmCategoryTypeId.BlockError},
                {MessageBandType.BMeldungen_EA, AlarmCategoryTypeId.BlockSignalPowerSupply},
                {MessageBandType.LogbuchMeldung, AlarmCategoryTypeId.MessageText},
                {MessageBandType.StoerungF, AlarmCategoryTypeId.MaintenanceRequired},
                {MessageBandType.Reine_Meldungen, AlarmCategoryTypeId.BitMessageNonArea}
            };
        }

        /// <summary>
        /// Compared with the base map, the logbook and maintenance entries are dropped, block
        /// signals use the plain category, and two submodule diagnostic bands are added.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesAndKanal()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
            {
                {MessageBandType.BMeldungen_Ereignis, AlarmCategoryTypeId.BlockError},
                {MessageBandType.BMeldungen_EA, AlarmCategoryTypeId.BlockSignal},
                {MessageBandType.Reine_Meldungen, AlarmCategoryTypeId.BitMessageNonArea},
                {MessageBandType.DiagMeldungen_Ereignis, AlarmCategoryTypeId.SubmoduleError},
                {MessageBandType.DiagMeldungen_EA, AlarmCategoryTypeId.SubmoduleSignal}
            };
        }

        /// <summary>
        /// Uses the same five keys as the channel map; all except the block-event entry map to PNIO
        /// channel-error categories.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesAndKanalFlat()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
            {
                {MessageBandType.BMeldungen_Ereignis, AlarmCategoryTypeId.BlockError},
                {MessageBandType.BMeldungen_EA, AlarmCategoryTypeId.BlockErrSubmodulePNIOChannelErrors},
                {MessageBandType.DiagMeldungen_Ereignis, AlarmCategoryTypeId.BlockErrChannelPNIOChannelErrors},
                {MessageBandType.DiagMeldungen_EA, AlarmCategoryTypeId.BlockErrChannelflatPNIOChannelErrors},
                {MessageBandType.Reine_Meldungen, AlarmCategoryTypeId.BitMessageNonAreaPNIOChannelErrors}
            };
        }

        #endregion

        #region members

        /// <summary>
        /// Written only by Init; read only after Init has set m_xIsInit.
        /// </summary>
        bool m_xHatKanaele;
        bool m_IsStationAddrBaugruppe;

        readonly ushort m_FirstChildDNNID;

        /// <summary>
        /// Used only inside the constructor to derive the childless-link flag.
        /// </summary>
        readonly bool m_xInsideIEPBLink;
        readonly bool m_xIsMPIDPInSideIEPBLinkWithoutChilds;

        readonly bool m_xSDiag_PNIOChannelErrorsFlat;
        bool m_xIsInit;

        #endregion
    }
}
