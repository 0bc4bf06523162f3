/*
 * Three adapter classes describe nodes of a hardware tree for diagnostics: a PNIO head module, a
 * DP head module and an IO device container. Each returns one of its static, shared maps from
 * message band type to alarm category, picked by flags that are computed in its constructor or
 * lazily from parent and child nodes of the INodeBaseInfo tree. Text list ids come from nearby
 * components: the PNIO head module asks an ISysDiagGraphReader service about its parent's
 * children, and the IO device asks its first child; a non-negative id marks a node as GSDML or GSD
 * based. Address lookups also walk the tree, and several results are cached on first call, so the
 * tree links must be in place before those first calls.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using AdapterType = Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    /// <summary>
    /// Helper Class for PNIO Head Modules to create components and able to deal with Module folder item.
    /// </summary>
    public class PnioHeadDnnModule : Siemens.Welrator.Rse.Logic.Adapter.DnnModule
    {
        /// <summary>
        /// Kept so that GetAdditonalTextListIdFromChilds can resolve an ISysDiagGraphReader long
        /// after construction.
        /// </summary>
        private IServiceProvider m_ServiceProvider;
        private bool m_xIsPNPNKoppler;
        /// <summary>
        /// Set in the constructor when any child of this node's parent reports
        /// IsSDiagPNIOChannelErrorsFlat, this node included.
        /// </summary>
        private bool m_xSDiag_PNIOChannelErrorsFlat;
        /// <summary>
        /// Lazy cache for GetAdditonalTextListId: -2 means not yet computed, -1 means no id was
        /// found, and zero or above is a real id.
        /// </summary>
        private int m_iAdditonalTextListIdOrMinus2;
        /// <summary>
        /// Cached answer of the parent component; it counts only once the flag on the next field is
        /// true.
        /// </summary>
        private bool m_IsPNIOModulHeraGsdmlWith1WBaseValueOnly;
        /// <summary>
        /// Becomes true only when a parent component was actually found, so calls made before the
        /// parent is linked return false and retry on the next call.
        /// </summary>
        private bool m_InitPNIOModulHeraGsdmlWith1WBaseValueOnly;
        /// <summary>
        /// Computed once at the end of the constructor and checked first by SupportedMessageTypes.
        /// </summary>
        private bool m_xIsHeraWithWAWB;

        /// <summary>
        /// Built once per type and shared by every instance, which is why callers must never change
        /// the returned dictionaries.
        /// </summary>
        private static readonly IDictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        private static readonly IDictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesPNPNKoppler = InternSupportedMessageTypesPNPNKoppler();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesGSDML = InternSupportedMessageTypesGSDML();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesAndKanalFlat = InternSupportedMessageTypesAndKanalFlat();

        // Invariant: Never do any modification, add or remove on this contents! 
        internal override System.Collections.Generic.IDictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> SupportedMessageTypes
        {
            // The checks run in a fixed order, so the first matching flag wins: a PN/PN coupler
            // that also has a text list id gets the coupler map, not the GSDML map. The WAWB case
            // and the final fallback both return the default map.
            get
            {
                if (m_xIsHeraWithWAWB)
                {
                    return s_SupportedMessageTypes;
                }
                if (m_xIsPNPNKoppler)
                {
                    return s_SupportedMessageTypesPNPNKoppler;
                }
                if (m_xSDiag_PNIOChannelErrorsFlat)
                {
                    return s_SupportedMessageTypesAndKanalFlat;
                }
                // IsGSDML can trigger the lazy text list lookup, including a service query, on the
                // first access.
                if (IsGSDML())
                {
                    return s_SupportedMessageTypesGSDML;
                }
                return s_SupportedMessageTypes;
            }
        }

        /// <summary>
        /// Get the supported message types (alarm types)
        /// </summary>
        private static System.Collections.Generic.Dictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            // Five band types, each mapped to its own head module category; the flat channel-error
            // map reuses these same five keys.
            return new System.Collections.Generic.Dictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId>
            {
                {
                    Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType.PBMsgCodeOne,
                    Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId.PnioHeadModuleBmkPrzl
                },
                {
                    Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType.TextList4SlaveDiagError,
                    Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId.PnioHeadModuleBmkSystemextented
                },
                {
                    Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType.PBMsgNcmPn,
                    Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId.PnioHeadModuleBmkKanalfehler
                },
                {
                    Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType.PBMsgErrAlg,
                    Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId.PnioHeadModuleBmkSystemfehler
                },
                {
                    Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType.TextList4DpDiagMsgData,
                    Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId.PnioHeadModuleBmkDpDiagMsgData
                }
            };
        }

        /// <summary>
        /// Only three keys here, and both extended band types share the Systemextented category.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesPNPNKoppler()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {
                    MessageBandType.PBMsgCodeOne,
                    AlarmCategoryTypeId.PnioHeadModuleBmkPrzl
                },
                {
                    MessageBandType.PBMsgErrAlgEx,
                    AlarmCategoryTypeId.PnioHeadModuleBmkSystemextented
                },
                {
                    MessageBandType.PBMsgNcmPn3,
                    AlarmCategoryTypeId.PnioHeadModuleBmkSystemextented
                }
            };
        }

        /// <summary>
        /// Same keys as the coupler map, but both extended band types go to the GSDML category.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesGSDML()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {
                    MessageBandType.PBMsgCodeOne,
                    AlarmCategoryTypeId.PnioHeadModuleBmkPrzl
                },
                {
                    MessageBandType.PBMsgErrAlgEx,
                    AlarmCategoryTypeId.PnioHeadModuleBmkGSDML
                },
                {
                    MessageBandType.PBMsgNcmPn3,
                    AlarmCategoryTypeId.PnioHeadModuleBmkGSDML
                }
            };
        }

        /// <summary>
        /// Same five keys as the default map; the first and last entries are unchanged, and the
        /// three middle ones are replaced by the flat channel-error categories.
        /// </summary>
        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesAndKanalFlat()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {
                    MessageBandType.PBMsgCodeOne,
                    AlarmCategoryTypeId.PnioHeadModuleBmkPrzl
                },
                {
                    MessageBandType.TextList4SlaveDiagError,
                    AlarmCategoryTypeId.DnnModuleBmkFlatKanalfehler
                },
                {
                    MessageBandType.PBMsgNcmPn,
                    AlarmCategoryTypeId.DnnModuleBmkFlatKanalfehler1
                },
                {
                    MessageBandType.PBMsgErrAlg,
                    AlarmCategoryTypeId.DnnModuleBmkFlatKanalfehler2
                },
                {
                    MessageBandType.TextList4DpDiagMsgData,
                    AlarmCategoryTypeId.PnioHeadModuleBmkDpDiagMsgData
                }
            };
        }

        public PnioHeadDnnModule(AdapterType adapterType, Siemens.Welrator.Rse.Interfaces.Adapter.IStation station, Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo nodeBaseInfo, Siemens.Welrator.Rse.Interfaces.Adapter.IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // A null container is rejected here, after the base constructor has already run with
            // it.
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            // Start with no cached parent answer and the -2 sentinel, so the first
            // GetAdditonalTextListId call performs the lookup.
            m_IsPNIOModulHeraGsdmlWith1WBaseValueOnly = false;
            m_InitPNIOModulHeraGsdmlWith1WBaseValueOnly = false;
            m_iAdditonalTextListIdOrMinus2 = -2;
            m_ServiceProvider = serviceProvider;
            // Two independent checks: either the node test or a slave type of PnPnCoupler marks
            // the module as a coupler.
            m_xIsPNPNKoppler = HWCheck.PnioHeadModuleIsPNPNKoppler(nodeBaseInfo);
            if (HWCheck.GetSlaveType(nodeBaseInfo) == RseSlaveType.PnPnCoupler)
            {
                m_xIsPNPNKoppler = true;
            }
            m_xSDiag_PNIOChannelErrorsFlat = false;
            // Legacy stays in force when there is no parent or the parent's component is not a
            // ModuleContainer.
            SlaveAlarmModes slaveAlarmModes = SlaveAlarmModes.Legacy;
            // The parent's children are checked for null because the loop below walks them to find
            // the flat channel-error setting.
            if (nodeBaseInfo != null && nodeBaseInfo.Parent != null && nodeBaseInfo.Parent.Children != null)
            {
                ModuleContainer parentContainer = nodeBaseInfo.Parent.AssociatedComponent as ModuleContainer;
                if (parentContainer != null)
                {
                    slaveAlarmModes = parentContainer.GetSlaveAlarmMode();
                }
                // Stops at the first sibling whose node base has the flat setting; later siblings
                // are not examined.
                foreach (Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo item in nodeBaseInfo.Parent.Children)
                {
                    if (item != null && item.NodeBase != null && item.NodeBase.IsSDiagPNIOChannelErrorsFlat)
                    {
                        m_xSDiag_PNIOChannelErrorsFlat = true;
                        break;
                    }
                }
            }
            // IsGSDML already runs the lazy text list lookup here, so it relies on the service
            // provider being stored earlier in the constructor. Example: text list id 5, not flat,
            // not a coupler, parent mode ErrorMode3 gives true, and SupportedMessageTypes then
            // returns the default map.
            m_xIsHeraWithWAWB = IsGSDML() && !m_xSDiag_PNIOChannelErrorsFlat && !m_xIsPNPNKoppler && slaveAlarmModes == SlaveAlarmModes.ErrorMode3;
        }

        /// <summary>
        /// Asks the parent's component once and caches the answer; while no parent component exists
        /// it returns the field's initial false without caching.
        /// </summary>
        public override bool IsPNIOModulHeraGsdmlWith1WBaseValueOnly()
        {
            if (!m_InitPNIOModulHeraGsdmlWith1WBaseValueOnly && ComponentInfo != null && ComponentInfo.Parent != null)
            {
                IComponent associatedComponent = ComponentInfo.Parent.AssociatedComponent;
                if (associatedComponent != null)
                {
                    m_IsPNIOModulHeraGsdmlWith1WBaseValueOnly = associatedComponent.IsPNIOModulHeraGsdmlWith1WBaseValueOnly();
                    m_InitPNIOModulHeraGsdmlWith1WBaseValueOnly = true;
                }
            }
            return m_IsPNIOModulHeraGsdmlWith1WBaseValueOnly;
        }

        /// <summary>
        /// True exactly when the text list id is zero or above; the -1 from a failed child search
        /// makes it false.
        /// </summary>
        public override bool IsGSDML()
        {
            bool result;
            if (GetAdditonalTextListId() >= 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Starts from the base address and compares it with the parent component's address. If
        /// both are equal, for example both 100, the module's own address is replaced by one
        /// derived from its DnnId so it does not report the same address as its parent.
        /// </summary>
        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            ComponentInfoBaseGetAddressReturnValue addressInfo = base.GetAddressInfo();
            INodeBaseInfo parent = base.ComponentInfo.Parent;
            if (parent != null)
            {
                IComponent associatedComponent = parent.AssociatedComponent;
                if (associatedComponent != null)
                {
                    ComponentInfoBaseGetAddressReturnValue addressInfo2 = associatedComponent.GetAddressInfo();
                    if (addressInfo2.Address == addressInfo.Address)
                    {
                        addressInfo = DnnModule.GetAddress(base.DnnId);
                    }
                }
            }
            return addressInfo;
        }

        public override bool IsSDiagPNIOChannelErrorsFlat()
        {
            return m_xSDiag_PNIOChannelErrorsFlat;
        }

        /// <summary>
        /// Computed on the first call only. With a parent node the id comes from the parent's
        /// children, without one from the base class. A result of -1 is cached as well, so a failed
        /// search is not repeated.
        /// </summary>
        public override int GetAdditonalTextListId()
        {
            if (m_iAdditonalTextListIdOrMinus2 == -2)
            {
                INodeBaseInfo componentInfo;
                if (base.ComponentInfo != null)
                {
                    componentInfo = base.ComponentInfo.Parent;
                }
                else
                {
                    componentInfo = null;
                }
                if (componentInfo != null)
                {
                    m_iAdditonalTextListIdOrMinus2 = GetAdditonalTextListIdFromChilds(componentInfo);
                }
                else
                {
                    m_iAdditonalTextListIdOrMinus2 = base.GetAdditonalTextListId();
                }
            }
            return m_iAdditonalTextListIdOrMinus2;
        }

        /// <summary>
        /// Returns the first vendor text list id of zero or above, in the order of the parent's
        /// children. It returns -1 when no service provider or reader is available or no child has
        /// an id.
        /// </summary>
        private int GetAdditonalTextListIdFromChilds(Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo componentInfo)
        {
            int vendorTextListId;
            ISysDiagGraphReader sysDiagGraphReader;
            if (m_ServiceProvider != null)
            {
                sysDiagGraphReader = (ISysDiagGraphReader)m_ServiceProvider.GetService(typeof(ISysDiagGraphReader));
            }
            else
            {
                sysDiagGraphReader = null;
            }
            int result = -1;
            if (sysDiagGraphReader != null)
            {
                foreach (INodeBaseInfo child in componentInfo.Children)
                {
                    vendorTextListId = sysDiagGraphReader.GetVendorTextListId(child);
                    if (vendorTextListId >= 0)
                    {
                        result = vendorTextListId;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A head module is always reported as having a single channel.
        /// </summary>
        public override int GetChannelCount()
        {
            return 1;
        }

        /// <summary>
        /// Specific subtypes count as head modules only at a fixed slot: the two IM.PN starter
        /// subtypes at slot 0 and the safety relay subtype at slot 2. A safety relay at slot 0
        /// falls through to the base check. A null subtype becomes an empty string, which matches
        /// none of them.
        /// </summary>
        public override bool IsHeadModule()
        {
            bool result;
            string str = "";
            if (base.ComponentInfo.Subtype != null)
            {
                str = base.ComponentInfo.Subtype.ToString();
            }
            if ((base.ComponentInfo.Slot == 0 && (DnnModule.EqualWithInvariantCulture("M200D.IM.PN", str) || DnnModule.EqualWithInvariantCulture("DSStarter.IM.PN", str))) || (base.ComponentInfo.Slot == 2 && DnnModule.EqualWithInvariantCulture("SafetyRelay.IM.PN", str)))
            {
                result = true;
            }
            else
            {
                result = base.IsHeadModule();
            }
            return result;
        }
    }
    /// <summary>
    /// Helper Class for DP Head Modules to create components and able to deal with Module folder item.
    /// </summary>
    public class DpHeadDnnModule : Siemens.Welrator.Rse.Logic.Adapter.DnnModule
    {
        /// <summary>
        /// True when the container's additional text list id is zero or above, and it selects the
        /// GSD message map.
        /// </summary>
        private bool m_xIsGSD;
        private bool m_xIsIEPBHeadModule;
        private bool m_xIsDPV0;
        /// <summary>
        /// Container's normal text list id, read once in the constructor to decide whether text
        /// list 3 is forced.
        /// </summary>
        private int m_containerNormalTextListId;
        private bool m_xUseErrTextLibExForDebugOutput;
        /// <summary>
        /// Null until SetMaster is called; GetIEPBMaster returns it unchanged.
        /// </summary>
        private IEPBMaster m_iepbMaster;
        private bool m_xIsDP_ASiHead;

        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();
        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypesForGSD = InternSupportedMessageTypesForGSD();

        // Invariant: Never do any modification, add or remove on this contents! 
        internal override System.Collections.Generic.IDictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> SupportedMessageTypes
        {
            // The GSD map is the default map plus one slave diagnostic entry.
            get
            {
                if (m_xIsGSD)
                {
                    return s_SupportedMessageTypesForGSD;
                }
                return s_SupportedMessageTypes;
            }
        }

        /// <summary>
        /// Get the supported message types (alarm types)
        /// </summary>
        private static System.Collections.Generic.Dictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            // Only the PBMsgCodeOne entry, so a non-GSD DP head module supports a single message
            // band type.
            return new System.Collections.Generic.Dictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId>
            {
                {
                    MessageBandType.PBMsgCodeOne,
                    AlarmCategoryTypeId.PnioHeadModuleBmkPrzl
                }
            };
        }

        private static Dictionary<MessageBandType, AlarmCategoryTypeId> InternSupportedMessageTypesForGSD()
        {
            return new Dictionary<MessageBandType, AlarmCategoryTypeId>
            {
                {
                    MessageBandType.PBMsgCodeOne,
                    AlarmCategoryTypeId.PnioHeadModuleBmkPrzl
                },
                {
                    MessageBandType.PBMsgSSlave,
                    AlarmCategoryTypeId.DpHeadModuleBmkGSDMLDiag
                }
            };
        }

        public DpHeadDnnModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType adapterType, Siemens.Welrator.Rse.Interfaces.Adapter.IStation station, Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo nodeBaseInfo, Siemens.Welrator.Rse.Interfaces.Adapter.IModuleContainer container, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, container, serviceProvider)
        {
            // Because a null container throws here, the else branch below that uses 1 and -1 is
            // never reached.
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            // Reads the parent DpSlave, so the parent link must already be in place when the
            // constructor runs.
            m_xIsDPV0 = IsDPV0();
            int additionalTextListId;
            if (container != null)
            {
                m_containerNormalTextListId = container.GetNormalTextListId();
                additionalTextListId = container.GetAdditonalTextListId();
            }
            else
            {
                m_containerNormalTextListId = 1;
                additionalTextListId = -1;
            }
            // Example: a DPV0 slave whose container uses normal text list 3 sets this flag, and
            // GetNormalTextListId then returns 3.
            m_xUseErrTextLibExForDebugOutput = m_xIsDPV0 && m_containerNormalTextListId == 3;
            m_xIsIEPBHeadModule = IsIEPBHeadModul();
            m_xIsGSD = false;
            if (additionalTextListId >= 0)
            {
                m_xIsGSD = true;
            }
            // A container of slave type AsiMaster makes this module count as a head module in
            // IsHeadModule.
            if (container.GetSlaveType() == RseSlaveType.AsiMaster)
            {
                m_xIsDP_ASiHead = true;
            }
            else
            {
                m_xIsDP_ASiHead = false;
            }
        }

        /// <summary>
        /// Three sources are tried in order, and a later one is used only while the result is still
        /// false: the device item type's Headmodule flag, the ASi master container, then the two
        /// internal slave subtype strings.
        /// </summary>
        public override bool IsHeadModule()
        {
            bool isHeadModule;
            if (base.ComponentInfo.DeviceItemType != null)
            {
                isHeadModule = base.ComponentInfo.DeviceItemType.Headmodule;
            }
            else
            {
                isHeadModule = false;
            }
            if (!isHeadModule && m_xIsDP_ASiHead)
            {
                isHeadModule = true;
            }
            if (!isHeadModule && base.ComponentInfo.Subtype != null)
            {
                string value = base.ComponentInfo.Subtype.ToString();
                isHeadModule = (DnnModule.EqualWithInvariantCulture("Internal.ISlave.Module", value) || DnnModule.EqualWithInvariantCulture("Internal.ISlave.Module.DriveHead", value));
            }
            return isHeadModule;
        }

        /// <summary>
        /// Depends only on the IePbLink flag of the subtype; a null subtype gives false.
        /// </summary>
        public bool IsIEPBHeadModul()
        {
            bool result = false;
            if (base.ComponentInfo.Subtype != null && base.ComponentInfo.Subtype.IePbLink)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The IE/PB head check comes first, so such a module gets 6 even when the forced-3 flag is
        /// also set; otherwise the base id is kept.
        /// </summary>
        public override int GetNormalTextListId()
        {
            int normalTextListId = base.GetNormalTextListId();
            if (m_xIsIEPBHeadModule)
            {
                normalTextListId = 6;
            }
            else if (m_xUseErrTextLibExForDebugOutput)
            {
                normalTextListId = 3;
            }
            return normalTextListId;
        }

        /// <summary>
        /// DP head modules report no diagnostic support of their own.
        /// </summary>
        public override bool SupportsDiagnostic()
        {
            return false;
        }

        public override int GetChannelCount()
        {
            return 1;
        }

        /// <summary>
        /// The PROFIBUS address is always the container's, never one of its own.
        /// </summary>
        public override int GetProfibusAddress()
        {
            return Container.GetProfibusAddress();
        }

        /// <summary>
        /// Defaults to true when there is no component info, no parent, or the parent's component
        /// is not a DpSlave.
        /// </summary>
        public bool IsDPV0()
        {
            bool result = true;
            DpSlave dpSlave = null;
            if (base.ComponentInfo != null)
            {
                INodeBaseInfo parent = base.ComponentInfo.Parent;
                if (parent != null)
                {
                    dpSlave = (parent.AssociatedComponent as DpSlave);
                    if (dpSlave != null)
                    {
                        result = dpSlave.IsDPV0();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only stores the reference; nothing in these classes validates it or acts on it.
        /// </summary>
        internal void SetMaster(IEPBMaster iepbMaster)
        {
            m_iepbMaster = iepbMaster;
        }

        public IEPBMaster GetIEPBMaster()
        {
            return m_iepbMaster;
        }
    }
    /// <summary>
    /// Container for an IO device that decides lazily, from its first child, whether it is GSDML
    /// based, and picks its address from a head module child when one exists.
    /// </summary>
    public class IoDevice : Siemens.Welrator.Rse.Logic.Adapter.ModuleContainer
    {
        /// <summary>
        /// Lazy cache pair for IsGSDML. GetAdditonalTextListId and GetAdditonalTextListName read
        /// the second field directly, so until IsGSDML has run they use base values.
        /// </summary>
        private bool m_xGSDMLInit;
        private bool m_xIsGSDML;
        /// <summary>
        /// Filled by SetHashEntryABN during the first GSDML check and returned by GetGSDABN.
        /// </summary>
        private ABN m_aBN;

        private static readonly Dictionary<MessageBandType, AlarmCategoryTypeId> s_SupportedMessageTypes = InternSupportedMessageTypes();

        // Invariant: Never do any modification, add or remove on this contents! 
        internal override System.Collections.Generic.IDictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> SupportedMessageTypes
        {
            get
            {
                return s_SupportedMessageTypes;
            }
        }

        /// <summary>
        /// Get the supported message types (alarm types)
        /// </summary>
        private static System.Collections.Generic.Dictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId> InternSupportedMessageTypes()
        {
            // Two entries: the PBMsgCodeOne entry and the device diagnostic entry.
            return new System.Collections.Generic.Dictionary<Siemens.Welrator.Rse.Interfaces.StlStructures.MessageBandType, Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.AlarmCategoryTypeId>
            {
                {
                    MessageBandType.PBMsgCodeOne,
                    AlarmCategoryTypeId.IoDevicePrzl
                },
                {
                    MessageBandType.TextList4DevDiagError,
                    AlarmCategoryTypeId.IoDeviceDevdiag
                }
            };
        }

        public IoDevice(AdapterType adapterType, Siemens.Welrator.Rse.Interfaces.Adapter.IStation station, Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
            m_xGSDMLInit = false;
            // Init runs before any GSDML check can overwrite the value.
            m_aBN.Init();
        }

        /// <summary>
        /// Uses the first child's component id, or the base id when there are no children or the
        /// child has no component. A non-negative id also stores the ABN, but only when a child
        /// component exists. Example: a first child with id 4 gives true and the ABN comes from
        /// NodeBase.GetABN(4).
        /// </summary>
        private bool IsFirstChildGSDML()
        {
            bool result;
            int additionalTextListId;
            IComponent component = null;
            if (ComponentInfo != null && ComponentInfo.Children != null && ComponentInfo.Children.Count > 0)
            {
                component = ComponentInfo.Children[0].AssociatedComponent;
                if (component != null)
                {
                    additionalTextListId = component.GetAdditonalTextListId();
                }
                else
                {
                    additionalTextListId = base.GetAdditonalTextListId();
                }
            }
            else
            {
                additionalTextListId = base.GetAdditonalTextListId();
            }
            if (additionalTextListId >= 0)
            {
                result = true;
                SetHashEntryABN(additionalTextListId, component);
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Leaves the current ABN in place when the child, its component info or its node base is
        /// missing.
        /// </summary>
        private void SetHashEntryABN(int iAdditonalTextListId, IComponent child1)
        {
            if (child1 != null && child1.ComponentInfo != null && child1.ComponentInfo.NodeBase != null)
            {
                m_aBN = child1.ComponentInfo.NodeBase.GetABN(iAdditonalTextListId);
            }
        }

        /// <summary>
        /// The first result is kept even if children are added later.
        /// </summary>
        public override bool IsGSDML()
        {
            if (!m_xGSDMLInit)
            {
                m_xIsGSDML = IsFirstChildGSDML();
                m_xGSDMLInit = true;
            }
            return m_xIsGSDML;
        }

        public override TBGTTyp GetBGTTyp()
        {
            return TBGTTyp.Ione;
        }

        /// <summary>
        /// Without an additional text list id the device uses text list 6; otherwise the base id.
        /// </summary>
        public override int GetNormalTextListId()
        {
            int normalTextListId = base.GetNormalTextListId();
            if (GetAdditonalTextListId() < 0)
            {
                normalTextListId = 6;
            }
            return normalTextListId;
        }

        /// <summary>
        /// Delegates to the first child only after IsGSDML has set the GSDML flag; otherwise, or
        /// without a child component, it uses the base id.
        /// </summary>
        public override int GetAdditonalTextListId()
        {
            int additionalTextListId;
            if (m_xIsGSDML && ComponentInfo != null && ComponentInfo.Children != null && ComponentInfo.Children.Count > 0)
            {
                IComponent associatedComponent = ComponentInfo.Children[0].AssociatedComponent;
                if (associatedComponent != null)
                {
                    additionalTextListId = associatedComponent.GetAdditonalTextListId();
                }
                else
                {
                    additionalTextListId = base.GetAdditonalTextListId();
                }
            }
            else
            {
                additionalTextListId = base.GetAdditonalTextListId();
            }
            return additionalTextListId;
        }

        /// <summary>
        /// Same delegation rule as GetAdditonalTextListId, applied to the list name.
        /// </summary>
        public override string GetAdditonalTextListName()
        {
            string result;
            IComponent component = null;
            if (m_xIsGSDML && ComponentInfo != null && ComponentInfo.Children != null && ComponentInfo.Children.Count > 0)
            {
                component = ComponentInfo.Children[0].AssociatedComponent;
            }
            if (component != null)
            {
                result = component.GetAdditonalTextListName();
            }
            else
            {
                result = base.GetAdditonalTextListName();
            }
            return result;
        }

        /// <summary>
        /// Fixed to ErrorMode1, so a PnioHeadDnnModule whose parent container answers through this
        /// method never gets the WAWB flag, which needs ErrorMode3.
        /// </summary>
        public override SlaveAlarmModes GetSlaveAlarmMode()
        {
            return SlaveAlarmModes.ErrorMode1;
        }

        /// <summary>
        /// For the non-redundant case the parent must be an IoSystem or an RseException is thrown;
        /// the redundant case always returns -1.
        /// </summary>
        public override int GetSystemId(bool redundant)
        {
            int result;
            if (!redundant)
            {
                IoSystem ioSystem = ComponentInfo.Parent.AssociatedComponent as IoSystem;
                if (ioSystem != null)
                {
                    result = ioSystem.GetSystemId(redundant);
                }
                else
                {
                    throw new RseException("Unexpected behaviour. Component is not a IOSystem.");
                }
            }
            else
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Gives callers the plain base address, bypassing the head module search below.
        /// </summary>
        public ComponentInfoBaseGetAddressReturnValue GetBaseAddressInfo()
        {
            return base.GetAddressInfo();
        }

        /// <summary>
        /// Walks the children and uses the first head module child: its first submodule child if it
        /// has one, otherwise the head module itself. A later head module child cannot overwrite it
        /// because every branch after the first match is guarded by headModuleFound. Example: head
        /// module children A then B, where A has a submodule S, give S's address.
        /// </summary>
        public override ComponentInfoBaseGetAddressReturnValue GetAddressInfo()
        {
            ComponentInfoBaseGetAddressReturnValue result = new ComponentInfoBaseGetAddressReturnValue(-1, AddressType.AdrNull);
            bool headModuleFound = false;
            foreach (INodeBaseInfo child in ComponentInfo.Children)
            {
                IRSEDeviceItemType iRSEDeviceItemType = null;
                if (child != null)
                {
                    iRSEDeviceItemType = child.DeviceItemType;
                }
                if (iRSEDeviceItemType != null && iRSEDeviceItemType.Headmodule)
                {
                    foreach (INodeBaseInfo child2 in child.Children)
                    {
                        if (!headModuleFound && child2.Subtype.Submodule)
                        {
                            result = GetAddressInfo(child2);
                            headModuleFound = true;
                            break;
                        }
                    }
                    if (!headModuleFound)
                    {
                        result = GetAddressInfo(child);
                        headModuleFound = true;
                    }
                }
            }
            if (!headModuleFound)
            {
                // With no head module child, the device's own address is used, adjusted for DALRILIN
                // motor starters.
                result = GetAddressInfoIntern();
            }
            return result;
        }

        /// <summary>
        /// Starts from the base address; for the motor-starter subtypes it takes the first child's
        /// logical base address instead, when that address is zero or above.
        /// </summary>
        private ComponentInfoBaseGetAddressReturnValue GetAddressInfoIntern()
        {
            ComponentInfoBaseGetAddressReturnValue addressInfo = base.GetAddressInfo();
            if (IsDALRILINMotorStarterDevice())
            {
                INodeBaseInfo firstChild = Component.GetFirstChild(ComponentInfo);
                if (firstChild != null)
                {
                    int firstBaseAddress = GetFirstBaseAddress(firstChild);
                    if (firstBaseAddress >= 0)
                    {
                        addressInfo = DnnModule.GetAddress(firstBaseAddress);
                    }
                }
            }
            return addressInfo;
        }

        /// <summary>
        /// Only the two motor-starter device subtype strings qualify; a null subtype gives false.
        /// </summary>
        private bool IsDALRILINMotorStarterDevice()
        {
            bool result = false;
            if (ComponentInfo != null && ComponentInfo.Subtype != null)
            {
                string value = ComponentInfo.Subtype.ToString();
                result = (DnnModule.EqualWithInvariantCulture("M200D.Device", value) || DnnModule.EqualWithInvariantCulture("DSStarter.Device", value));
            }
            return result;
        }

        /// <summary>
        /// Returns -1 when the child or its node base is missing, and the caller then keeps the
        /// base address.
        /// </summary>
        private static int GetFirstBaseAddress(INodeBaseInfo child)
        {
            int result = -1;
            if (child != null && child.NodeBase != null)
            {
                result = child.NodeBase.LogicalAddress0;
            }
            return result;
        }

        /// <summary>
        /// Holds the value set by Init until IsGSDML has found a first child with a text list id.
        /// </summary>
        public override ABN GetGSDABN()
        {
            return m_aBN;
        }
    }
}
