/*
 * Classifies nodes of a hardware-configuration tree and reshapes parts of that tree. It reads each
 * node's subtype string, order ID, peripheral kind, hierarchy level and device-item flags. Most
 * checks are pure predicates that take an INodeBaseInfo and return false for null input, though
 * several throw ArgumentNullException instead. GetSlaveType combines many of these predicates into
 * one slave category, and IsISlave depends on it. A few methods change the tree instead: they set
 * a flag on all descendants, move a controller under an IO system, or splice a new master-system
 * node between a device and its parent. Those methods rewrite Parent and Children links in place,
 * so callers see the change immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.RSE.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Subtype = Siemens.Welrator.RSE.Logic.Services.Subtype;
using Siemens.Welrator.RSE.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.Hardware
{
    /// <summary>
    /// Stateless helper class: every member is static and keeps no fields, so calls can be made in
    /// any order and only the mutating methods affect anything beyond their return value.
    /// </summary>
    static internal class HWCheck
    {
        #region CentralRackIsWinLCCPU
        /// <summary>
        /// Compares the subtype text with the exact, case-sensitive == operator, unlike most checks
        /// below, which go through the invariant-culture helper.
        /// </summary>
        internal static bool CentralRackIsWinLCCPU(INodeBaseInfo nodeBaseInfo)
        {
            // Stays false when the node or its subtype is null, so a missing central rack is
            // simply reported as "not this CPU" instead of throwing.
            bool isWinLC = false;
            if ( nodeBaseInfo != null && nodeBaseInfo.Subtype != null &&
                ( nodeBaseInfo.Subtype ).ToString() == "PC.CPU.WinLC" )
            {
                isWinLC = true;
            }
            return isWinLC;
        }
        #endregion

        #region CentralRackIsHMIMPx77
        /// <summary>
        /// Same pattern as CentralRackIsWinLCCPU, but tests for a different subtype string; null
        /// node or subtype yields false.
        /// </summary>
        internal static bool CentralRackIsHMIMPx77(INodeBaseInfo nodeBaseInfo)
        {
            bool isHmiMPx77 = false;
            if ( nodeBaseInfo != null && nodeBaseInfo.Subtype != null &&
                ( nodeBaseInfo.Subtype ).ToString() == "PC.CPU.WinACMP" )
            {
                isHmiMPx77 = true;
            }
            return isHmiMPx77;
        }
        #endregion

        #region IDeviceExternController
        /// <summary>
        /// Takes the subtype as a string rather than a node, so the caller must already have called
        /// ToString on the subtype; the comparison goes through the invariant-culture helper.
        /// </summary>
        internal static bool IDeviceExternControllerIsVirtualPnSubmodule(string sSubType)
        {
            return DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnSubmodule", sSubType); 
        }
        #endregion

        #region GetSlaveType
        /// <summary>
        /// Maps a node to an RseSlaveType by walking an if/else-if chain in which the first
        /// matching branch wins, so the order of the tests decides the result. For example, a
        /// System300 subtype with DP peripherals returns eSlaveTypET200M; with PNP it returns
        /// ePerDP; with any other peripheral kind it falls through to the later plain System300
        /// test and returns eSlaveTypUnknown.
        /// </summary>
        internal static RseSlaveType GetSlaveType(INodeBaseInfo componentInfo)
        {
            // A null node is a caller error here, in contrast to the null-tolerant predicates in
            // this class.
            if (componentInfo == null)
            {
                throw new ArgumentNullException("componentInfo");
            }
            ISubtype subtype = componentInfo.Subtype;
            // Default result, returned unchanged when the node has no subtype at all.
            RseSlaveType result = RseSlaveType.eSlaveTypUnknown;
            if (subtype != null)
            {
                // The subtype's string form is computed once and reused by all the exact string
                // comparisons in the chain.
                string sSubtype = ( subtype ).ToString();
                if (DnnModule.EqualWithInvariantCulture("ET200R.Device", sSubtype))
                {
                    result = RseSlaveType.eSlaveTypET200;
                }
                else if (DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnDevice.PnPn", sSubtype))
                {
                    result = RseSlaveType.eSlaveTypPnPnKoppler;
                }
                else if (DnnModule.EqualWithInvariantCulture("ET200L.Device", sSubtype))
                {
                    result = RseSlaveType.eSlaveTypET200L;
                }
                else if (subtype.ET200B)
                {
                    // Inside the ET200B branch the result depends on the signal type; if it is
                    // neither eM200D nor eM200, the result stays eSlaveTypUnknown.
                    RSESignalType signalType = componentInfo.NodeBase.SignalType;
                    if (signalType == RSESignalType.eM200D)
                    {
                        // Two RseSlaveType values are combined with a bitwise OR, so callers
                        // comparing with == against a single value will not match this result.
                        result = RseSlaveType.eSlaveTypETB | RseSlaveType.eSlaveTypM200D;
                    }
                    if (signalType == RSESignalType.eM200)
                    {
                        result = RseSlaveType.eSlaveTypETB | RseSlaveType.eSlaveTypM200;
                    }
                }
                else if (subtype.ET200L_SC)
                {
                    result = RseSlaveType.eSlaveTypET200L;
                }
                else if (subtype.System300 && componentInfo.Peripherie == Peripherie.DP)
                {
                    result = RseSlaveType.eSlaveTypET200M;
                }
                else if (subtype.System300 && componentInfo.Peripherie == Peripherie.PNP)
                {
                    result = RseSlaveType.ePerDP;
                }
                else if (subtype.ET200S && componentInfo.Peripherie == Peripherie.DP)
                {
                    result = RseSlaveType.eSlaveTypET200;
                }
                else if (subtype.ET200S && componentInfo.Peripherie == Peripherie.PNP)
                {
                    result = RseSlaveType.ePerDP;
                }
                else if (subtype.ET200X)
                {
                    result = RseSlaveType.eSlaveTypET200X;
                }
                else if (subtype.System300)
                {
                    result = RseSlaveType.eSlaveTypUnknown;
                }
                else if (subtype.GSD)
                {
                    // Within GSD devices the diagnostic-repeater test runs before the PN/PN
                    // coupler test, so a node meeting both criteria is classed as
                    // eSlaveTypeDpKoppler.
                    if (DiagRepeaterIsDiagRepeater(componentInfo))
                    {
                        result = RseSlaveType.eSlaveTypeDpKoppler;
                    }
                    else if (PnioHeadModuleIsPNPNKoppler(componentInfo))
                    {
                        result = RseSlaveType.eSlaveTypPnPnKoppler;
                    }
                    else
                    {
                        // A missing NodeBase or a null order ID leaves isET200M false, so such GSD
                        // devices end up as ePerGSD.
                        string identDataOrderId = string.Empty;
                        bool isET200M = false;
                        if(componentInfo.NodeBase!=null)
                        {
                            identDataOrderId = componentInfo.NodeBase.IdentDataOrderId;
                            if (identDataOrderId != null)
                            {
                                isET200M = DpSlaveIsET200M(identDataOrderId);
                            }
                        }
                        if (isET200M)
                        {
                            result = RseSlaveType.eSlaveTypET200M;
                        }
                        else
                        {
                            result = RseSlaveType.ePerGSD;
                        }
                    }
                }
                else if (subtype.ET200iSP)
                {
                    result = RseSlaveType.ePerDPET200iSP;
                }
                else if (subtype.ET200Pro)
                {
                    result = RseSlaveType.eSlaveTypET200P;
                }
                else if (subtype.GSDML)
                {
                    result = RseSlaveType.ePerGSDML;
                }
                else if (subtype.Foreign)
                {
                    result = RseSlaveType.ePerCDP;
                }
                else if (DnnModule.EqualWithInvariantCulture("ET200eco.Device", sSubtype))
                {
                    result = RseSlaveType.ePerDP_eco;
                }
                else if (DnnModule.EqualWithInvariantCulture("ET200AL.Device", sSubtype) && componentInfo.Peripherie == Peripherie.PNP)
                {
                    result = RseSlaveType.ePerDP;
                }
                else if (DnnModule.EqualWithInvariantCulture("ET200SP.Device", sSubtype) && componentInfo.Peripherie == Peripherie.DP)
                {
                    result = RseSlaveType.eSlaveTypET200SP;
                }
                else if (DpSlaveOfPseudoISlaveIsDrive(sSubtype))
                {
                    result = RseSlaveType.eSlaveTypET200;
                }
                else if (DpSlaveOfPseudoISlaveIsDalrilin(sSubtype))
                {
                    result = RseSlaveType.eSlaveTypET200;
                }
                else if (DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnDevice.Drive", sSubtype))
                {
                    result = RseSlaveType.eSlaveTypET200;
                }
                else if (DnnModule.EqualWithInvariantCulture("Internal.ISlave.Slave.CPU", sSubtype))
                {
                    result = RseSlaveType.eSlaveTypT_CPU;
                }
                else if (DnnModule.EqualWithInvariantCulture("Internal.ISlave.Slave.CP", sSubtype))
                {
                    result = RseSlaveType.eSlaveTypT_CPU;
                }
                else if (DnnModule.EqualWithInvariantCulture("Internal.ISlave.Slave.CP1200", sSubtype))
                {
                    result = RseSlaveType.eSlaveTypT_CPU;
                }
                else if (DnnModule.EqualWithInvariantCulture("Internal.ISlave.Slave.CP1500", sSubtype))
                {
                    result = RseSlaveType.eSlaveTypT_CPU;
                }
                else if (subtype.IePbLink)
                {
                    result = RseSlaveType.eSlaveTypIE_PB_LK;
                }
                else if (ASiCPMasterisDPASiLink(componentInfo))
                {
                    result = RseSlaveType.eSlaveTypAS_Interface_Linkmode;
                }
                else if (DnnModule.EqualWithInvariantCulture("CALRATIA.Device", sSubtype))
                {
                    result = RseSlaveType.ePerCALRATIA;
                }
                else
                {
                    result = RseSlaveType.eSlaveTypUnknown;
                }
            }
            return result;
        }

        /// <summary>
        /// String-based subtype test used by GetSlaveType; it expects the subtype already converted
        /// to text.
        /// </summary>
        internal static bool DpSlaveOfPseudoISlaveIsDalrilin(string sSubType)
        {
            return DnnModule.EqualWithInvariantCulture("Internal.ISlave.Slave.Dalrilin", sSubType);
        }

        /// <summary>
        /// String-based subtype test used by GetSlaveType; it expects the subtype already converted
        /// to text.
        /// </summary>
        internal static bool DpSlaveOfPseudoISlaveIsDrive(string sSubType)
        {
            return DnnModule.EqualWithInvariantCulture("Internal.ISlave.Slave.Drive", sSubType);
        }

        /// <summary>
        /// Returns true when the order ID equals any one of five fixed order-ID strings under the
        /// invariant-culture comparison; every other value, including an empty one, returns false.
        /// </summary>
        internal static bool DpSlaveIsET200M(string sOrderID)
        {
            bool result = false;
            if (DnnModule.EqualWithInvariantCulture("6ES7 153-2BA*2-0XB0", sOrderID) ||
                DnnModule.EqualWithInvariantCulture("6ES7 153-1AA03-0XB0", sOrderID) ||
                DnnModule.EqualWithInvariantCulture("6ES7 153-2BB00-0XB0", sOrderID) ||
                DnnModule.EqualWithInvariantCulture("6ES7 153-2BA02-0XB0", sOrderID) ||
                DnnModule.EqualWithInvariantCulture("6ES7 153-2BA82-0XB0", sOrderID))
            {
                result = true;
            }
            return result;
        }

        // ASi CP Master ist ein Slave im DP Netz
        internal static bool ASiCPMasterisDPASiLink(INodeBaseInfo node)
        {
            // Null node or null subtype gives false; otherwise the subtype text must equal the
            // DP/ASi link device string. ASiCPMasterisHeadFromASiLink reuses this on a parent
            // node.
            bool result = false;
            if (node != null && node.Subtype != null && DnnModule.EqualWithInvariantCulture("Link.DpAsi.Device", ( node.Subtype ).ToString()))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Throws on a null node, then looks for the first child that has a NodeBase and a
        /// non-empty order ID.
        /// </summary>
        internal static bool PnioHeadModuleIsPNPNKoppler(INodeBaseInfo componentInfo)
        {
            if (componentInfo == null)
            {
                throw new ArgumentNullException("componentInfo");
            }
            bool result = false;
            // Starts empty so that, when no child supplies an order ID, the comparison below still
            // runs with a non-null value.
            string identDataOrderId = "";
            foreach (INodeBaseInfo current in componentInfo.Children)
            {
                if (current.NodeBase != null)
                {
                    identDataOrderId = current.NodeBase.IdentDataOrderId;
                    if (!String.IsNullOrEmpty(identDataOrderId))
                    {
                        // Stops at the first usable order ID; later children are never examined,
                        // even if one of them would match.
                        break;
                    }
                }
            }
            // Only two fixed order-ID strings count as a match.
            if (DnnModule.EqualWithInvariantCulture("6ES7 158-3AD00-0XA0", identDataOrderId) || DnnModule.EqualWithInvariantCulture("6ES7 158-3AD01-0XA0", identDataOrderId))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Only the first child is examined; its NodeBase order ID must equal one fixed order-ID
        /// string. No children, a null first child or a missing order ID all give false.
        /// </summary>
        internal static bool DiagRepeaterIsDiagRepeater(INodeBaseInfo componentInfo)
        {
            if (componentInfo == null)
            {
                throw new ArgumentNullException("componentInfo");
            }
            bool result = false;
            List<INodeBaseInfo> children = componentInfo.Children;
            if (children != null && children.Count > 0)
            {
                INodeBaseInfo nodeBaseInfo = children[0];
                if (nodeBaseInfo != null)
                {
                    IRSENodeBase nodeBase = nodeBaseInfo.NodeBase;
                    if (nodeBase != null)
                    {
                        string identDataOrderId = nodeBase.IdentDataOrderId;
                        if (identDataOrderId != null && DnnModule.EqualWithInvariantCulture(identDataOrderId, "6ES7 972-0AB01-0XA0"))
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the repeater and PN/PN checks, this looks at the node's own order ID, not a
        /// child's, and returns false instead of throwing on null input.
        /// </summary>
        internal static bool DPV0HeadModuleIsDPDPKoppler(INodeBaseInfo componentInfo)
        {
            bool result = false;
            if (componentInfo != null)
            {
                IRSENodeBase nodeBase = componentInfo.NodeBase;
                if (nodeBase != null)
                {
                    string identDataOrderId = nodeBase.IdentDataOrderId;
                    if (identDataOrderId != null && DnnModule.EqualWithInvariantCulture(identDataOrderId, "6ES7 158-0AD01-0XA0"))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
        #endregion

        /// Arbeiten mit 300er CP
        internal static bool CentralCPMasterPBIs300erCP(INodeBaseInfo node)
        {
            // Any subtype whose text contains ".ASi." is excluded first, so an ASi CP master is
            // never counted even when its CP flag and family flags would otherwise match.
            bool result = false;
            bool isASIMaster = false;
            if (node != null && node.Subtype != null)
            {
                if ((node.Subtype).ToString().Contains(".ASi."))
                {
                    isASIMaster = true;
                }
                if (node.Subtype.CP && !isASIMaster) // Master für einen Bus mit Slaves
                {
                    // Besides the CP flag, the node must belong to the System300, ET200Pro or
                    // ET200S family.
                    if(node.Subtype.System300 || node.Subtype.ET200Pro || node.Subtype.ET200S)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the tree depth-first and sets Behind300erCP on every descendant; the node passed
        /// in is not flagged itself. For a CP with one child A that has children B and C, the flag
        /// ends up on A, B and C. The depth of recursion equals the depth of the subtree.
        /// </summary>
        internal static void CentralCPMasterPBSetBehind300erCPForAllComponentsBehind300erCPs(INodeBaseInfo node)
        {
            if (node != null)
            {
                foreach (INodeBaseInfo iCompo in node.Children)
                {
                    iCompo.Behind300erCP = true;
                    CentralCPMasterPBSetBehind300erCPForAllComponentsBehind300erCPs(iCompo);
                }
            }
        }

        /// <summary>
        /// Requires both the LINK flag on the subtype and an exact match on the DP/ASi link master
        /// subtype string.
        /// </summary>
        internal static bool ASiCPMasterisDPASiLinkMaster(INodeBaseInfo node)
        {
            bool result = false;
            if (node != null && node.Subtype != null && node.Subtype.LINK && (
                DnnModule.EqualWithInvariantCulture("Link.Dp.ASi.Master", ( node.Subtype ).ToString())))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// When a node has both an IO-system child and a virtual PN controller child, the
        /// controller is moved from the node under the IO system. If several children match the
        /// same subtype, the last one in child order is used.
        /// </summary>
        internal static void MoveIDeviceUser2MasterSystemIfNeeded(INodeBaseInfo node)
        {
            INodeBaseInfo pnioController = null;
            INodeBaseInfo pnIOSystem = null;
            string sSubType;
            foreach (INodeBaseInfo subComponent in node.Children)
            {
                if (subComponent.Subtype != null)
                {
                    sSubType = (subComponent.Subtype).ToString();
                    if (DnnModule.EqualWithInvariantCulture("BusSystem.IOSystem", sSubType))
                    {
                        pnIOSystem = subComponent;
                    }
                    else if (DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnDevice.CPU", sSubType))
                    {
                        pnioController = subComponent;
                    }
                }
                else
                {
                    sSubType = "";
                }
            }
            // Nothing is moved unless both children were found. The move runs after the foreach
            // has finished, so the Children list is not changed while it is being enumerated.
            if (pnioController != null && pnIOSystem != null)
            {
                // Removing before adding keeps the controller from being listed under two parents.
                // Parent and Peripherie are then updated so the node's links and its PNP
                // classification agree with its new position.
                node.Children.Remove(pnioController);
                pnIOSystem.Children.Add(pnioController);
                pnioController.Parent = pnIOSystem;
                pnioController.Peripherie = Peripherie.PNP;
            }
        }

        /// <summary>
        /// True only for a PNP submodule that is neither a port nor an interface submodule and
        /// whose parent's device-item type is a head module; any missing DeviceItemType or parent
        /// gives false.
        /// </summary>
        internal static Boolean IsAddrUebergabeBG(INodeBaseInfo nodeBaseInfo)
        {
            Boolean result = false;
            if (nodeBaseInfo != null && nodeBaseInfo.Peripherie == Peripherie.PNP)
            {
                IRSEDeviceItemType iType = nodeBaseInfo.DeviceItemType;
                if (iType != null && iType.Submodule && !iType.Port && !iType.InterfaceSubmodule && nodeBaseInfo.Parent != null && nodeBaseInfo.Parent.DeviceItemType != null
                    && nodeBaseInfo.Parent.DeviceItemType.Headmodule)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// True when the node sits at module level and its parent's first child is one of the two
        /// virtual PN/PN module subtypes; that first child may be the node itself.
        /// </summary>
        internal static Boolean IsPNPNCouplerHead(INodeBaseInfo node)
        {
            Boolean result = false;
            if (node != null)
            {
                if (node.Parent != null)
                {
                    if (node.HierarchyLevel== HierarchyLevel.eModul)
                    {
                        result = IsFirstChildPnPnCoupler_Virtual_PnModule(node.Parent);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Looks only at the first child of the given node. A missing child or a null subtype gives
        /// false.
        /// </summary>
        private static bool IsFirstChildPnPnCoupler_Virtual_PnModule(INodeBaseInfo node)
        {
            Boolean result = false;
            INodeBaseInfo firstChild = GetFirstChild(node);
            if (firstChild != null && firstChild.Subtype != null)
            {
                if (DnnModule.EqualWithInvariantCulture("PnPn.Virtual.PnModule", ( firstChild.Subtype ).ToString()) || // z.B. Al-Koppler
                    DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnModule.PnPn", ( firstChild.Subtype ).ToString())) // z.B. IE/PB-Link
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null rather than throwing when Children is null or empty, but throws when the
        /// node itself is null.
        /// </summary>
        private static INodeBaseInfo GetFirstChild(INodeBaseInfo nodeBaseInfo)
        {
            if (nodeBaseInfo == null)
            {
                throw new ArgumentNullException("nodeBaseInfo");
            }
            INodeBaseInfo iNodeBaseInfo = null;
            if (nodeBaseInfo.Children != null && nodeBaseInfo.Children.Count > 0)
            {
                iNodeBaseInfo = nodeBaseInfo.Children[0];
            }
            return iNodeBaseInfo;
        }

        /// <summary>
        /// Überprüft ob ein angegebenes Modul in einem IDevice steckt.
        /// </summary>
        /// <param name="node">Das Module bzw. NodeBaseInfo.</param>
        /// <returns>True, wenn das Modul in einem IDevice steckt.</returns>
        internal static bool IsInsideIDevice(INodeBaseInfo node)
        {
            // Needs a parent with a non-null subtype. If that holds, the result is true when the
            // parent is an IO system or when the node itself is PNP. A PNP node whose parent has
            // no subtype therefore returns false.
            bool result = false;
            if (node != null)
            {
                INodeBaseInfo parent = node.Parent;
                if ((parent != null) && (parent.Subtype != null))
                {
                    result = (DnnModule.EqualWithInvariantCulture("BusSystem.IOSystem", parent.Subtype.ToString()) || (node.Peripherie == Peripherie.PNP));
                }
            }
            return result;
        }

        /// <summary>
        /// Überprüft, ob das angegebene IDevice im Projekt eine Mastersystem Knoten hat. Zusätzlich
        /// wird bereits intern ein Mastersystem Knoten erkannt, wenn ein PnIO-Controller vorhanden ist.
        /// </summary>
        /// <param name="node">Das IDevice bzw. NodeBaseInfo.</param>
        /// <returns>True, wenn das IDevice bereits ein Mastersystem hat.</returns>
        internal static bool IsMasterSystemVorhanden(INodeBaseInfo node)
        {
            // A null parent subtype is compared as an empty string instead of being dereferenced.
            // Two parent subtypes count as a master system: the IO-system string and the internal
            // IO-controller string.
            bool result = false;
            if (node != null)
            {
                INodeBaseInfo parent = node.Parent;
                if (parent != null)
                {
                    ISubtype subtype = parent.Subtype;
                    string pSubTyp = "";
                    if (subtype != null)
                    {
                        pSubTyp = subtype.ToString();
                    }
                    result = (DnnModule.EqualWithInvariantCulture("BusSystem.IOSystem", pSubTyp) || DnnModule.EqualWithInvariantCulture("Internal.IOController", pSubTyp));
                }
            }
            return result;
        }

        /// <summary>
        /// Daten für ein MasterSystem-Knoten erstellt
        /// </summary>
        /// <param name="node">Das Parent-Objekt des Mastersystem-Knoten</param>
        /// <returns>Ein IODevice Knoten - Mastersystem.</returns>
        internal static INodeBaseInfo CreateMasterSystemNode(INodeBaseInfo node)
        {
            // The subtype is created from the same IO-system string that IsInsideIDevice and
            // IsMasterSystemVorhanden test for, so nodes made here satisfy those checks.
            ISubtype subtype = new Subtype("BusSystem.IOSystem");

            // The given node is passed to the constructor as the parent argument; this method does
            // not add the new node to any Children list itself. InsertMasterSystemNode can splice
            // such a node into the tree.
            return new NodeBaseInfo(node, subtype)
            {
                Peripherie = Peripherie.PNP,
                HierarchyLevel = HierarchyLevel.eBusUnit,
                DeviceItemType = null
            };
        }

        /// <summary>
        /// Matches five fixed subtype strings: one DS starter module and four motor-starter
        /// variants.
        /// </summary>
        internal static bool IsM200DModule(string sSubType)
        {
            return DnnModule.EqualWithInvariantCulture("DSStarter.Module", sSubType) ||
                    DnnModule.EqualWithInvariantCulture("M200D.Motorstarter.DS", sSubType) ||
                    DnnModule.EqualWithInvariantCulture("M200D.Motorstarter.DSS", sSubType) ||
                    DnnModule.EqualWithInvariantCulture("M200D.Motorstarter.RS", sSubType) ||
                    DnnModule.EqualWithInvariantCulture("M200D.Motorstarter.RSS", sSubType);
        }

        /// <summary>
        /// Gets a value that controls whether the specified module is an M200D module.
        /// </summary>
        /// <param name="slot">
        /// Specifies the slot number of hardware object that includes the M200D interface.
        /// </param>
        /// <param name="sSubType">
        /// Describes the subtype of an M200D module that is returned by the Hardware Editor.
        /// </param>
        /// <returns>
        /// True if the module is either an M200D motor starter or an M200D module, otherwise false.
        /// </returns>
        internal static bool IsM200D(int slot, string sSubType)
        {
            // The slot test applies only to the listed module subtypes. A DS-starter subtype
            // ending in ".BaseUnit.HF" counts at any slot, slot 0 included. So
            // "M200D.Motorstarter.DS" gives false at slot 0 and true at slot 2.
            return ((slot != 0 &&
                   IsM200DModule(sSubType))
                 || IsDSStarterEndWith(sSubType, ".BaseUnit.HF"));
        }

        /// <summary>
        /// Gets a value that controls whether the M200D interface module is plugged in.
        /// </summary>
        /// <param name="slot">
        /// Specifies the slot number of hardware object that includes the M200D interface.
        /// </param>
        /// <param name="sSubType">
        /// Describes the subtype of an M200D module that is returned by the Hardware Editor.
        /// </param>
        /// <returns>
        /// True if slot number and device type match the M200D module is plugged in.
        /// </returns>
        internal static bool IsM200DOrDSStarterIM(int slot, string sSubType)
        {
            // The counterpart of IsM200D for slot 0: only there does the interface-module subtype,
            // or a DS-starter subtype ending in ".IM.PN", return true.
            return (slot == 0 && (DnnModule.EqualWithInvariantCulture("M200D.IM.PN", sSubType) || IsDSStarterEndWith(sSubType, ".IM.PN")));
        }

        internal static bool IsDSStarterEndWith(string sSubType, string sEndWith)
        {
            // Both conditions must hold: the subtype starts with "DSStarter" and ends with the
            // given suffix. An M200D subtype with the same suffix fails the prefix test.
            return DnnModule.StartsWithInvariantCulture(sSubType, "DSStarter") && DnnModule.EndsWithInvariantCulture(sSubType, sEndWith);
        }

        /// <summary>
        /// Places masterSystemNode between iDeviceNode's parent and that parent's previous
        /// children. The parent is left with the master-system node as its only child, and every
        /// former child, including iDeviceNode, moves under it. iDeviceNode must already have a
        /// parent.
        /// </summary>
        internal static void InsertMasterSystemNode(INodeBaseInfo iDeviceNode, INodeBaseInfo masterSystemNode)
        {
            List<INodeBaseInfo> newChildren = new List<INodeBaseInfo>() { masterSystemNode };
            // The former children are copied before the Clear below, because the list is emptied
            // in place and its contents would otherwise be lost.
            List<INodeBaseInfo> formerChildren = new List<INodeBaseInfo>(iDeviceNode.Parent.Children);
            iDeviceNode.Parent.Children.Clear();
            iDeviceNode.Parent.Children.AddRange(newChildren);
            masterSystemNode.Parent = iDeviceNode.Parent;
            // Any children the master-system node already had are discarded before the former
            // siblings are added.
            masterSystemNode.Children.Clear();
            masterSystemNode.Children.AddRange(formerChildren);
            iDeviceNode.Parent = masterSystemNode;
        }

        /// <summary>
        /// Überprüft, ob es sich bei dem angegebenen Knoten um einen ASi als CP Master handelt.
        /// </summary>
        /// <param name="node">Das IDevice bzw. NodeBaseInfo.</param>
        /// <returns>True, wenn es sich um ASi als CP-Master handelt.</returns>
        internal static bool ASiCPMasterisASiCP(INodeBaseInfo node)
        {
            // Requires both the CP flag and a subtype string ending in ".CP.ASi.Master".
            bool result = false;
            if (node != null && node.Subtype != null)
            {
                string pSubType = (node.Subtype).ToString();
                result = node.Subtype.CP && DnnModule.EndsWithInvariantCulture(pSubType, ".CP.ASi.Master");
            }
            return result;
        }

        /// <summary>
        /// Überprüft, ob es sich bei dem Eltern-Knoten des angegebenen Knoten um einen ASi Linkmode Kopfmodul handelt.
        /// </summary>
        /// <param name="node">Das IDevice bzw. NodeBaseInfo.</param>
        /// <returns>True, wenn bei dem Eltern-Knoten um einen ASi Linkmode Kopfmodul handelt.</returns>
        private static bool ASiCPMasterisHeadFromASiLink(INodeBaseInfo node)
        {
            // Checks the node's parent against the DP/ASi link device string.
            bool result = false;
            if (node != null)
            {
                INodeBaseInfo parent = node.Parent;
                if (parent != null)
                {
                    result = ASiCPMasterisDPASiLink(parent);
                }
            }
            return result;
        }

        /// <summary>
        /// Überprüft, ob es sich bei dem Eltern-Knoten des angegebenen Knoten um einen ASi Linkmode Master handelt.
        /// </summary>
        /// <param name="node">Das IDevice bzw. NodeBaseInfo.</param>
        /// <returns>True, wenn bei dem Eltern-Knoten um einen ASi Linkmode Master handelt.</returns>
        private static bool ASiCPMasterisMasterFromASiLink(INodeBaseInfo node)
        {
            // Goes up two levels: the node's grandparent must be the DP/ASi link device.
            bool result = false;
            if (node != null)
            {
                INodeBaseInfo parent = node.Parent;
                if (parent != null)
                {
                    result = ASiCPMasterisHeadFromASiLink(parent);
                }
            }
            return result;
        }
        /// <summary>
        /// Überprüft, ob es sich bei dem Eltern-Knoten des angegebenen Knoten um einen ASi Bus handelt.
        /// </summary>
        /// <param name="node">Das IDevice bzw. NodeBaseInfo.</param>
        /// <returns>True, wenn bei dem Eltern-Knoten um einen ASi Bus handelt.</returns>
        internal static bool ASiCPMasterisASiBus(INodeBaseInfo node)
        {
            // A bus sits either directly under an ASi CP master (its parent is the CP) or three
            // levels below a DP/ASi link device (parent, then the head and link levels above it).
            bool result = false;
            if (node != null)
            {
                INodeBaseInfo parent = node.Parent;
                if (parent != null)
                {
                    if (ASiCPMasterisASiCP(parent) || ASiCPMasterisMasterFromASiLink(parent))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Überprüft ob der angegebene Knoten, man unter einer ASi-Station befindet.
        /// </summary>
        /// <param name="node">Der Knoten von der ASi-Moduls.</param>
        /// <returns>True, wenn der angegebene Knoten unter ASi-Station ist.</returns>
        internal static bool ASiCPMasterisASiStation(INodeBaseInfo node)
        {
            // One level above the bus test: node.Parent must satisfy ASiCPMasterisASiBus, so the
            // ASi CP is two levels up or the link device four levels up.
            bool result = false;
            if (node != null)
            {
                INodeBaseInfo parent = node.Parent;
                if (parent != null)
                {
                    result = ASiCPMasterisASiBus(parent);
                }
            }
            return result;
        }

        /// <summary>
        /// Überprüft ob der angegebene Knoten, der Kopfknoten von der Asi-Station ist.
        /// </summary>
        /// <param name="node">Der Knoten von der ASi-Moduls.</param>
        /// <returns>True, wenn der angegebene Knoten der Kopfknoten von der ASi-Station ist.</returns>
        internal static bool ASiCPMasterisASiStationHead(INodeBaseInfo node)
        {
            // Adds one more level: the ASi CP is three ancestors up, or the link device five.
            bool result = false;
            if (node != null)
            {
                INodeBaseInfo parent = node.Parent;
                if (parent != null)
                {
                    result = ASiCPMasterisASiStation(parent);
                }
            }
            return result;
        }

        /// <summary>
        /// Überprüft ob der angegebene Knoten, ein Modul von der ASi-Station ist.
        /// </summary>
        /// <param name="node">Der Knoten von der ASi-Moduls.</param>
        /// <returns>True, wenn der angegebene Knoten ein Modul von der ASi-Station ist.</returns>
        // Modul von einer ASI-Station?
        internal static bool ASiCPMasterisASiStationModule(INodeBaseInfo node)
        {
            // The deepest level of the ASi chain: the ASi CP must be four ancestors up, or the
            // DP/ASi link device six. Each missing parent along the way ends the walk with false.
            bool result = false;
            if (node != null)
            {
                INodeBaseInfo parent = node.Parent;
                if (parent != null)
                {
                    result = ASiCPMasterisASiStationHead(parent);
                }
            }
            return result;
        }

        /// <summary>
        /// Identifies a DP master-system node by its subtype string; a null subtype gives false, a
        /// null node throws.
        /// </summary>
        private static bool IsDPMasterSystem(INodeBaseInfo componentInfo)
        {
            if (componentInfo == null)
            {
                throw new ArgumentNullException("componentInfo");
            }
            return (componentInfo.Subtype != null) && DnnModule.EqualWithInvariantCulture((componentInfo.Subtype).ToString(), "BusSystem.Mastersystem");
        }

        /// <summary>
        /// Prüft, ob es sich bei dem übergebenen RseComponentInfo um einen normalen DP-Slave handelt
        /// (also weder slave-seitige Slot-Module bzw. -Submodule noch den Mastersystem oder das Aufrufmodul
        /// besitzen).
        /// </summary>
        /// <param name="componentInfo">Die Information zur Komponente aus der Hardware-Konfiguration.</param>
        /// <returns>true, wenn es sich um einen DP-Slave handelt, ansonsten false.</returns>
        internal static bool IsDpSlave(INodeBaseInfo componentInfo)
        {
            if ( componentInfo == null )
            {
                throw new ArgumentNullException("componentInfo");
            }

            // All three conditions must hold: no device-item type, DP peripherals and slave
            // hierarchy level.
            return ( componentInfo.DeviceItemType == null &&
                     componentInfo.Peripherie == Peripherie.DP &&
                     componentInfo.HierarchyLevel == HierarchyLevel.eSlave );
        }

        /// <summary>
        /// Gets a value that controls whether the node is a DP pseudo I-slave.
        /// </summary>
        /// <param name="componentInfo">
        /// The node that should be checked.
        /// </param>
        /// <returns>
        /// True if the module is DP pseudo I-slave, otherwise false.
        /// </returns>
        internal static bool IsISlave(INodeBaseInfo componentInfo)
        {
            if ( componentInfo == null )
            {
                throw new ArgumentNullException("componentInfo");
            }
            // Runs the full GetSlaveType chain, so a node counts as an I-slave only if no earlier
            // branch in that chain matched first.
            return GetSlaveType(componentInfo) == RseSlaveType.eSlaveTypT_CPU;
        }

        internal static bool IsDPMaster(INodeBaseInfo componentInfo)
        {
            if ( componentInfo == null )
            {
                throw new ArgumentNullException("componentInfo");
            }
            bool result = false;
            // DeviceItemType is used without a null check, so this method expects it to be set.
            // The node must be a master and must not be an IE interface.
            if ( componentInfo.DeviceItemType.Master && !componentInfo.IsIE )
            {
                INodeBaseInfo firstChild = GetFirstChild(componentInfo);
                // A DP master is recognised by its first child being a DP master-system node; an
                // empty child list gives false.
                if ( firstChild != null && IsDPMasterSystem(firstChild) )
                {
                    result = true;
                }
            }
            return result;
        }

        internal static bool IsPnioController(INodeBaseInfo componentInfo)
        {
            if ( componentInfo == null )
            {
                throw new ArgumentNullException("componentInfo");
            }
            bool result = false;
            // Only IE nodes with a subtype that are interface submodules with ZN peripherals are
            // considered. DeviceItemType must be non-null here.
            if ( componentInfo.IsIE )
            {
                ISubtype subtype = componentInfo.Subtype;
                if ( subtype != null &&
                     componentInfo.DeviceItemType.InterfaceSubmodule &&
                     componentInfo.Peripherie == Peripherie.ZN )
                {
                    string sSubtype = ( subtype ).ToString();
                    // Any CPU or CP interface subtype ending in ".CPU.Interface" or
                    // ".CP.Interface" qualifies at once.
                    if ( DnnModule.EndsWithInvariantCulture(sSubtype, ".CPU.Interface") ||
                         DnnModule.EndsWithInvariantCulture(sSubtype, ".CP.Interface") )
                    {
                        result = true;
                    }
                    else if ( DnnModule.EqualWithInvariantCulture("PC.CPU.Interface.IE", sSubtype) )
                    {
                        // The PC interface subtype qualifies only when it has exactly one child
                        // and that child is an IO-system node; zero children or several children
                        // give false.
                        if ( componentInfo.Children != null && componentInfo.Children.Count == 1 )
                        {
                            ISubtype subType = componentInfo.Children[0].Subtype;
                            result = subType != null && DnnModule.EqualWithInvariantCulture("BusSystem.IOSystem", ( subType ).ToString());
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Prüft, ob es sich bei der angegebenen Hardware-Node um ein DP-Unterstecksockel-Modul handelt.
        /// </summary>
        /// <param name="componentInfo">Die von einem RseComponentInfoGenerator erzeugte RseComponentInfo.</param>
        /// <returns>true, wenn es sich bei der Node um ein DP-Unterstecksockel-Modul handelt, ansonsten false.</returns>
        internal static bool IsDpSubModule(INodeBaseInfo componentInfo)
        {
            if ( componentInfo == null )
            {
                throw new ArgumentNullException("componentInfo");
            }
            bool result = false;
            if ( componentInfo.NodeBase != null )
            {
                // Reports the flag stored on NodeBase; a node without NodeBase counts as not being
                // a DP submodule.
                result = componentInfo.NodeBase.IsDpSubModule;
            }
            return result;
        }

        /// <summary>
        /// Checks the parent rather than the node itself, so a module is classed by the device it
        /// is plugged into.
        /// </summary>
        internal static bool Is3RW5xModule(INodeBaseInfo node)
        {
            bool result = false;
            if (node != null)
            {
                result = Is3RW5xDevice(node.Parent);
            }
            return result;
        }

        internal static bool Is3RW5xDevice(INodeBaseInfo node)
        {
            bool result = false;
            // The null-conditional chain gives a null order ID when the node or its NodeBase is
            // null, and a null order ID makes the result false.
            string sOrderId = node?.NodeBase?.IdentDataOrderId;
            // Only 14-character order IDs are examined, so the fixed-position Substring calls
            // below stay in range.
            if (sOrderId != null && sOrderId.Length == 14)
            {
                // sA takes characters 0 to 5 and sB characters 8 to 12, skipping positions 6, 7
                // and 13. For "3RW5 5AB-CHADE", sA is "3RW5 5" and sB is "-CHAD".
                string sA = sOrderId.Substring(0, 6);
                string sB = sOrderId.Substring(8, 5);
                // The two old order IDs are excluded first; after that, the two sliced checks or
                // two full-string comparisons can yield true.
                result =
                    !Is3RW5_Old(sOrderId) &&
                    (
                        Is3RW50(sA, sB) ||
                        Is3RW50F(sA, sB) ||
                        DnnModule.EqualWithInvariantCulture(sOrderId, "3RW5 0**-**B**") ||
                        DnnModule.EqualWithInvariantCulture(sOrderId, "3RW5 2**-**C**"));
            }
            return result;
        }

        /// <summary>
        /// Compares the full order ID against two fixed strings; a match excludes the device in
        /// Is3RW5xDevice.
        /// </summary>
        private static bool Is3RW5_Old(string sOrderId)
        {
            return DnnModule.EqualWithInvariantCulture("3RW5 513-*HA**", sOrderId) ||
                   DnnModule.EqualWithInvariantCulture("3RW5 517-*HA**", sOrderId);
        }

        /// <summary>
        /// Both slices must match: sA against "3RW5 5" and sB against a pattern containing "HA".
        /// </summary>
        private static bool Is3RW50(string sA, string sB)
        {
            return DnnModule.EqualWithInvariantCulture("3RW5 5", sA) &&
                   DnnModule.EqualWithInvariantCulture("-*HA*", sB);
        }

        /// <summary>
        /// Same prefix test as Is3RW50, but sB is compared with a pattern containing "HF" instead
        /// of "HA".
        /// </summary>
        private static bool Is3RW50F(string sA, string sB)
        {
            return DnnModule.EqualWithInvariantCulture("3RW5 5", sA) &&
                   DnnModule.EqualWithInvariantCulture("-*HF*", sB);
        }
    }
}
