/*
 * Works out how a PROFINET IO decentral module reports itself: its message map, its address, its
 * hierarchy level and whether it supports diagnostics. The constructor takes fixed facts from the
 * node and the container. Facts that need the channel count or the diagnostic graph reader are
 * left to Init, which runs lazily the first time SupportedMessageTypes, GetAddressInfo or
 * SupportsDiagnostic is called. Two public setters, SetStationAddrBaugruppe and
 * SetToVirtualAdressBG, can raise one-way flags from outside. The overrides then read these flags
 * to choose between their own answer and the base class's.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    public class PnioDnnModule : Siemens.Welrator.Rse.Logic.Adapter.DnnModule
    {
        /// <summary>
        /// Shared static maps, all with Fault mapped to DNNFehler. The plain map has no Comeback or
        /// DisappearException entries. The two channel maps have these entries but no RetE or
        /// NonRetERES entries.
        /// </summary>
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesAndKanal = InternSupportedMessageTypesAndKanal();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesAndKanalFlat = InternSupportedMessageTypesAndKanalFlat();

        private bool m_xIsGSDML;

        private bool m_xHatKanaele;

        private bool m_IsStationAddrBaugruppe;

        private bool m_xVirtualAdressBG = false;

        private bool m_xInsideIEPBLink = false;

        private bool m_xHasVirtualAdress = false;
        private bool m_xHasSubstAdress = false;

        private ISysDiagGraphReader? m_SysDiagGraphReader;

        private bool m_xIsInit = false;

        private bool m_xIsAddrUebergabeBG;

        private bool m_xIsMPIDPInSideIEPBLinkWithoutChilds = false;

        private bool m_xSDiag_PNIOChannelErrorsFlat = false;

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
                                                          {
                                                              { MessageBandType.Fault, AlarmCategoryTypeId.DNNFehler },
                                                              { MessageBandType.NonRetE, AlarmCategoryTypeId.DNNNichtRegress },
                                                              { MessageBandType.NonRetERES, AlarmCategoryTypeId.DNNresNichtRegress },
                                                              { MessageBandType.RetE, AlarmCategoryTypeId.DNNRegressfaehigeMeldung },
                                                              {MessageBandType.Keine, AlarmCategoryTypeId.DNNMeldung}
                                                          };
        }

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesAndKanal()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
                                                          {
                                                              { MessageBandType.Fault, AlarmCategoryTypeId.DNNFehler },
                                                              { MessageBandType.NonRetE, AlarmCategoryTypeId.KanalNonRetE },
                                                              { MessageBandType.Keine, AlarmCategoryTypeId.DNNMeldung },
                                                              { MessageBandType.Comeback, AlarmCategoryTypeId.DNNKanalWiederdaMeldung },
                                                              {MessageBandType.DisappearException, AlarmCategoryTypeId.DNNKanalverschwundenMeldung}
                                                          };
        }

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesAndKanalFlat()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>()
                                                          {
                                                              { MessageBandType.Fault, AlarmCategoryTypeId.DNNFehler },
                                                              { MessageBandType.NonRetE, AlarmCategoryTypeId.DNNKanalfehler },
                                                              { MessageBandType.Comeback , AlarmCategoryTypeId.DNNKanalFaultResMessage },
                                                              { MessageBandType.DisappearException, AlarmCategoryTypeId.DNNKanalFaultDisappearedMessage },
                                                              { MessageBandType.Keine, AlarmCategoryTypeId.DNNKanalFaultMessage }
                                                          };
        }

        public PnioDnnModule(AdapterType adapterType, IStation station, INodeBaseInfo nodeBaseInfo, IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // Both nodeBaseInfo and serviceProvider are required, but container may be null; every
            // container-derived flag then stays false.
            if (nodeBaseInfo is null)
            {
                throw new ArgumentNullException("nodeBaseInfo");
            }

            if (serviceProvider is null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            // Under the IServiceProvider contract this is null when no reader is registered. The
            // reference is kept only until Init passes it on to IsVirtualAdressBG.
            m_SysDiagGraphReader = (ISysDiagGraphReader?)serviceProvider.GetService(typeof(ISysDiagGraphReader));

            m_xIsInit = false;
            m_IsStationAddrBaugruppe = false;
            m_xIsGSDML = false;

            if (container is not null)
            {
                m_xIsGSDML = container.IsGSDML();
            }

            if (container is not null && container.IsIepbLink())
            {
                m_xInsideIEPBLink = true;
            }
            else
            {
                m_xInsideIEPBLink = false;
            }
            m_xHasVirtualAdress = false;
            m_xHasSubstAdress = false;
            m_xSDiag_PNIOChannelErrorsFlat = false;

            if (nodeBaseInfo is not null)
            {
                m_xIsAddrUebergabeBG = Siemens.Welrator.Rse.Logic.Hardware.HWCheck.IsAddrUebergabeBG(nodeBaseInfo);

                if (nodeBaseInfo.NodeBase is not null)
                {
                    // 49152 equals 0xc000, the same limit GetAddressInfo tests against. A DnnId at
                    // or above it counts as a virtual address.
                    if (nodeBaseInfo.NodeBase.DnnId >= 49152)
                    {
                        m_xHasVirtualAdress = true;
                    }

                    // A negative SubstAddress means there is no substitute address; 0 and above
                    // count as having one.
                    if (nodeBaseInfo.SubstAddress >= 0)
                    {
                        m_xHasSubstAdress = true;
                    }
                }

                m_xIsMPIDPInSideIEPBLinkWithoutChilds = false;
                // A null Children list leaves the flag false; only an existing, empty list inside
                // an IE/PB link sets it.
                if (m_xInsideIEPBLink && nodeBaseInfo.Children is not null && nodeBaseInfo.Children.Count == 0)
                {
                    m_xIsMPIDPInSideIEPBLinkWithoutChilds = true;
                }

                if (nodeBaseInfo.NodeBase is not null)
                {
                    m_xSDiag_PNIOChannelErrorsFlat = nodeBaseInfo.NodeBase.IsSDiagPNIOChannelErrorsFlat;
                }
            }
        }

        /// <summary>
        /// Runs its body once per instance, on first use by SupportedMessageTypes, GetAddressInfo
        /// or SupportsDiagnostic. It keeps a flag set by an earlier SetToVirtualAdressBG call.
        /// After Init the reader is null and the result cannot be recomputed.
        /// </summary>
        private void Init()
        {
            if (!m_xIsInit)
            {
                m_xIsInit = true;
                // Zero or one channel counts as having no channels. This value later decides
                // between the channel map and the plain map.
                if (GetChannelCount() > 1)
                {
                    m_xHatKanaele = true;
                }
                else
                {
                    m_xHatKanaele = false;
                }

                m_xVirtualAdressBG |= IsVirtualAdressBG(m_SysDiagGraphReader, ComponentInfo);
                m_SysDiagGraphReader = null;
            }
        }

        internal static bool IsVirtualAdressBG(ISysDiagGraphReader? sysDiagGraphReader, INodeBaseInfo nodeBaseInfo)
        {
            bool isBG = false;

            // Returns false at once for a null node or a node without children. The reader, which
            // may be null, is handed on unchanged to ChildHasSameAdress.
            if (HasChildren(nodeBaseInfo))
            {
                if (IsModule(nodeBaseInfo))
                {
                    if (Siemens.Welrator.Rse.Logic.Adapter.Component.ChildHasSameAdress(sysDiagGraphReader, nodeBaseInfo))
                    {
                        isBG = true;
                    }
                }
            }

            return isBG;
        }

        private static bool IsModule(INodeBaseInfo nodeBaseInfo)
        {
            bool isModule;
            if (nodeBaseInfo is not null && nodeBaseInfo.DeviceItemType is not null && nodeBaseInfo.DeviceItemType.DnnModule)
            {
                isModule = true;
            }
            else
            {
                isModule = false;
            }

            return isModule;
        }

        internal static bool HasChildren(INodeBaseInfo nodeBaseInfo)
        {
            bool hasChildren;
            if (nodeBaseInfo is not null && nodeBaseInfo.Children is not null && nodeBaseInfo.Children.Count > 0)
            {
                hasChildren = true;
            }
            else
            {
                hasChildren = false;
            }

            return hasChildren;
        }

        public void SetStationAddrBaugruppe()
        {
            // One-way: nothing in this type clears it again.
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

        internal override IDictionary<MessageBandType, AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                // Init must run first so that m_xHatKanaele is set. The flat flag wins over the
                // channel count: for example, a flat module with 4 channels still gets the flat
                // map.
                Init();
                if (m_xSDiag_PNIOChannelErrorsFlat)
                {
                    return s_SupportedMessageTypesAndKanalFlat;
                }
                else if (m_xHatKanaele)
                {
                    return s_SupportedMessageTypesAndKanal;
                }
                else
                {
                    return s_SupportedMessageTypes;
                }
            }
        }

        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            Init();
            ComponentInfoBaseGetAddressReturnValue retVal;

            if (this.ComponentInfo is not null && this.ComponentInfo.NodeBase is not null)
            {
                // Either a virtual address module or an MPI/DP node with no children inside an
                // IE/PB link reports a computed address of type Normal instead of the base result.
                if ((m_xVirtualAdressBG) || m_xIsMPIDPInSideIEPBLinkWithoutChilds)
                {
                    System.UInt16 virtAdress = this.ComponentInfo.NodeBase.DnnId;

                    // Example: DnnId 0xc005 is kept as is. DnnId 0x0010 is replaced by the
                    // grandparent's DnnId when parent, grandparent and grandparent NodeBase all
                    // exist, and otherwise stays 0x0010.
                    if (virtAdress < 0xc000)
                    {
                        INodeBaseInfo? nodebase = this.ComponentInfo.Parent;

                        if (nodebase is not null &&
                            nodebase.Parent is not null &&
                            nodebase.Parent.NodeBase is not null
                            )
                        {
                            virtAdress = nodebase.Parent.NodeBase.DnnId;
                        }
                    }

                    retVal = new ComponentInfoBaseGetAddressReturnValue((int)virtAdress, AddressType.Normal);
                }
                else
                {
                    retVal = base.GetAddressInfo();
                }
            }
            else
            {
                // Without a ComponentInfo or NodeBase, the base class decides, even when one of
                // the virtual flags is set.
                retVal = base.GetAddressInfo();
            }

            return retVal;
        }

        public override HierarchyLevel GetHierarchy()
        {
            HierarchyLevel retVal;

            // Needs no Init because this flag is fixed in the constructor.
            if (m_xIsMPIDPInSideIEPBLinkWithoutChilds)
            {
                retVal = HierarchyLevel.Submodule;
            }
            else
            {
                retVal = base.GetHierarchy();
            }

            return retVal;
        }

        public override bool SupportsDiagnostic()
        {
            Init();
            bool retVal;

            // Example: DnnId 50000, GSDML and SubstAddress -1 give false. The same module with
            // SubstAddress 5 goes on to the next test.
            if (m_xHasVirtualAdress && m_xIsGSDML && m_xHasSubstAdress == false)
            {
                retVal = false;
            }
            else if (m_xVirtualAdressBG || m_xInsideIEPBLink)
            {
                retVal = false;
            }
            else
            {
                retVal = base.SupportsDiagnostic();
            }

            return retVal;
        }

        public override bool IsPNIOModulHeraGsdmlWith1WBaseValueOnly()
        {
            bool retVal = false;
            // Delegates to the component attached to the parent node, and answers false when the
            // parent or that component is missing.
            if ((ComponentInfo is not null) && (ComponentInfo.Parent is not null))
            {
                IComponent? moduleIComponent = ComponentInfo.Parent.AssociatedComponent;
                if (moduleIComponent is not null)
                {
                    retVal = moduleIComponent.IsPNIOModulHeraGsdmlWith1WBaseValueOnly();
                }
            }

            return retVal;
        }


        public void SetToVirtualAdressBG()
        {
            // Works whether or not Init has run: before Init the |= there keeps it, and after Init
            // the field is read directly.
            m_xVirtualAdressBG = true;
        }

        public static bool IsAddrUebergabeBG(INodeBaseInfo nodeBaseInfo)
        {
            bool xIsAddrUebergabeBG = false;

            if (nodeBaseInfo is not null)
            {
                // True only for an Output node whose type is a submodule that is neither a port
                // nor an interface submodule, and whose parent's type is a head module; a missing
                // type anywhere gives false.
                if (nodeBaseInfo.Peripherie == Peripherie.Output)
                {
                    IRSEDeviceItemType? devItemType = nodeBaseInfo.DeviceItemType;

                    if (devItemType is not null && devItemType.Submodule && !devItemType.Port && !devItemType.InterfaceSubmodule && nodeBaseInfo.Parent is not null && nodeBaseInfo.Parent.DeviceItemType is not null &&
                        nodeBaseInfo.Parent.DeviceItemType.Headmodule)
                    {
                        xIsAddrUebergabeBG = true;
                    }

                }
            }

            return xIsAddrUebergabeBG;
        }

        public override bool IsHeadModule()
        {
            // When the item type is known, only slots 0 and 2 may go on to the base check; for
            // example, slot 1 gives false. With no item type, the base class decides.
            if (ComponentInfo.DeviceItemType is not null && ComponentInfo.Slot != 0 && ComponentInfo.Slot != 2)
            {
                return false;
            }
            return base.IsHeadModule();
        }
    }
}
