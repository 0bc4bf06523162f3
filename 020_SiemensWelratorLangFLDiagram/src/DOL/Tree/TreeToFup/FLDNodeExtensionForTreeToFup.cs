/*
 * Turns a tree of IFLDNode objects into diagram parts and wires inside the tree's net, as
 * extension methods on IFLDNode. ToPart walks the tree children first, runs the sanity check, and
 * creates one part per node whose gate type gets a part; it also creates operand references, sets
 * cardinality, negations and comment ids. ToWire walks the tree again children first and lets
 * ToWireImplementation wire each node, either as a whole tab wire (TabToWire, TabOperandToWire,
 * AddNegatedConnection) or by joining the node's operand and output to the parent pin
 * (ConnectTreeReferenceToPart, AddOperand). ToWire expects the parts made by ToPart, because wires
 * are joined to parts looked up by PartKey in net.Parts. Both passes number son pins the same way
 * through incPinNumberIfNecessary, so a son's index maps to the same parent pin in each pass.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateOperand;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.TreeToFup
{
    /// <summary>
    /// Only ToPart and ToWire are public; every other method is a helper reached from those two.
    /// </summary>
    static internal class FLDNodeExtensionForTreeToFup
    {

        /// <summary>
        /// Looks the part up in the wire's own net by key and hands it to the IFLDWire.AddPart
        /// overload that takes a part; the key is read through the indexer without a presence
        /// check, unlike SetNegated, which uses TryGetValue.
        /// </summary>
        private static bool AddPart(this IFLDWire wire, int iPart, IFLDPartConnectionInternalUId pid, bool bCheckForExistingConnection=true){
            IFLDPart part = wire.Net.Parts[iPart];
            return wire.AddPart(part,pid,bCheckForExistingConnection);
        }
    
        /// <summary>
        /// Wires one node after its sons have been wired by ToWire; nSon is this node's index among
        /// its parent's sons and picks the parent pin through Parent.PinId(nSon). The first failed
        /// connection returns false at once, and any wires made before that point are left as they
        /// are.
        /// </summary>
        private static bool ToWireImplementation(this IFLDNode node, int nSon)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            Boolean ret = true;

            // NOTE: 2016-07-28 FixedIssue-WECO-2226: Generate MC7+ if net is generated without code (XAP55)
            TargetType targetType = CompilerSettingsFLD.GetTargetType(node.Tree.Net);
            // A default TargetType from the settings is treated as not set, so the pin lookups
            // below use the fixed fallback type on the next line.
            if (targetType == default(TargetType))
            {
                targetType = TargetType.MC7Plus;
            }

            #region Tab
            // A Tab node gets its whole wire from TabToWire; a null wire (a node on the chain has
            // no line-in pin) or a wire that turns out to be a direct short circuit fails the
            // node, so only a usable wire is stored as WireKey and added to FldParts.
            if (node.GateType == GateTypeInternal.Tab)
            {

                var tabWire = TabToWire(node, targetType);

                if (tabWire == null)
                {
                    return false;
                }
                else
                {
                    if (tabWire.IsShortCircuitWire() == true)
                    {
                        return false;
                    }

                    node.WireKey = tabWire.UId;
                    node.AddFldPart(tabWire,false);

                }
            }
            #endregion
            else
            {
                #region FBFC Call
                // Only gates with an operand pin for the target type join their own operand here;
                // Contact, CallBox, Nop, DataOut and DataIn are skipped, and contacts are joined
                // to the parent pin in the next region instead.
                if(node.Gate.GetOperandPin(targetType) != null)
                {
               
                    switch(node.Gate.Type){

                        case GateTypeInternal.Contact:
                        case GateTypeInternal.CallBox:
                        case GateTypeInternal.Nop:
                        case GateTypeInternal.DataOut:
                        case GateTypeInternal.DataIn:
                            {
                                break;
                            }

                        default:
                        {
                            IFLDWire iTreeWire = null;
                            // Passing a null wire makes ConnectTreeReferenceToPart create a new
                            // one, and true makes it create a tree reference if the node has none;
                            // the resulting wire id becomes the node's WireKey.
                            if (!node.ConnectTreeReferenceToPart(true, ref iTreeWire, node.PartKey, node.OperandPin(targetType)))
                            {
                                return false;
                            }
                            else
                            {
                                node.WireKey = iTreeWire.UId;
                            }
                            break;
                        }
                    }

                    
                }
                #endregion
                #region Parent
                // Runs for every non-Nop node whose parent is neither Tab nor MultiRungRoot.
                // Despite its name, sonOperandPin is the parent's operand pin; the two branches
                // below decide whether this son feeds the parent's operand pin or an ordinary
                // input of the parent.
                if (node.Gate.Type != GateTypeInternal.Nop && node.Parent != null && node.Parent.GateType != GateTypeInternal.Tab && node.Parent.GateType != GateTypeInternal.MultiRungRoot)
                {//Parent existiert und ist nicht Tab
                    IFLDWire iPartToPartWire = null;
                    IFLDPartConnectionInternalUId parentPinId = node.Parent.PinId(nSon); //Pin auf dem Parent-Bauteil
                    IFLDPartConnectionInternalUId sonOperandPin = node.Parent.OperandPin(targetType);

                    if (parentPinId != null)
                    {
                        // Pins are compared by Name, so a son sitting on the parent's operand pin
                        // gets its operand wired there, except under a call-box family parent,
                        // where nothing is connected for it here.
                        if (sonOperandPin != null && parentPinId.Name == sonOperandPin.Name)
                        {
                            if (node.Parent.Gate.Family.Type != FamilyType.CallBox)
                            {
                                // IdentType.FBIFC_xx
                                if (!node.ConnectTreeReferenceToPart(true, ref iPartToPartWire, node.Parent.PartKey, parentPinId))
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // A contact has no output wire of its own: its operand reference is
                            // joined directly to the parent pin, so the contact itself appears
                            // only as that operand wire.
                            if (node.Gate.Type == GateTypeInternal.Contact)
                            {
                                if (!node.ConnectTreeReferenceToPart(true, ref iPartToPartWire, node.Parent.PartKey, parentPinId))
                                {
                                    return false;
                                }
                                else
                                {
                                    // FixedIssue-D-FI--40905---DOL_---mit-neuen-Grafik-kompiliert---Kommentar-wird-auf-eine-falsche-Wire-kompiliert

                                    if ( (node.CommentId > 0)
                                        && (iPartToPartWire.AccessHelper.ConnectionCount == 2)
                                        && (iPartToPartWire.Connections[1] is IFLDPartConnection)
                                        )
                                    {
                                        // The comment id is placed on the second connection only
                                        // when the wire holds exactly two connections and that
                                        // second one is a part connection; otherwise the comment
                                        // is not moved onto the wire.
                                        iPartToPartWire.Connections[1].AsPartConnection.CommentId = node.CommentId;
                                    }
                                    node.WireKey = iPartToPartWire.UId;

                                }
                            }
                            else
                            {
                                // Here the wire has not been assigned yet, so a fresh wire is
                                // appended to the net and recorded both in FldParts and as the
                                // node's WireKey before any pin is joined.
                                if (iPartToPartWire == null)
                                {
                                    iPartToPartWire = node.Tree.Net.NetBuilder.CreateWire(default(int?), ElementAddMode.Append, -1);
                                    node.AddFldPart(iPartToPartWire,false);
                                    node.WireKey = iPartToPartWire.UId;
                                }
                                // Start
                                if (!iPartToPartWire.AddPart(node.PartKey, node.GetOutPinID(), true))
                                {
                                    return false;
                                }
                                // Ziel
                                if (!iPartToPartWire.AddPart(node.Parent.PartKey, node.Parent.PinId(nSon), true))
                                {
                                    return false;
                                }
                                // Direkte Verbindung von 2 Pins
                                if (iPartToPartWire.IsShortCircuitWire() == true)
                                {
                                    return false;
                                }
                                // Hides the new connections when the node is not visible.
                                node.CheckForInvisibleConnection(nSon);
                            }
                        }
                    }


                }
                else if (node.Gate.Type == GateTypeInternal.Nop && node.Parent != null)
                {
                    // Verbindung Direkt des Operanden an die Zielbox / MCoil legen
                    if ( (node.Parent.Gate.IsBoxType())
                       ||(node.Parent.Gate.IsCoilType())
                       ) 
                    {

                       
                        // Ist der NOP auf einem Eingang und ist noch nichts verbunden
                        IFLDPartConnectionInternalUId parentPinId = node.Parent.PinId(nSon); //Pin auf dem Parent-Bauteil
                        // A null pin means the parent has no pin for this son index, and then the
                        // Nop is left unconnected.
                        if (parentPinId != null )
                        {
                            // Pins the gate reports as not connectable are skipped, so the Nop
                            // stays without a connection there.
                            if (node.Parent.Gate.IsPinConnectable(parentPinId))
                            {
                                TargetType targeType = targetType;
                                if (!node.Parent.Gate.IsOutPinID(targeType, parentPinId, node.Parent.Part.PartAttributes))
                                {
                                    // A Nop on an input pin of a box or coil parent is turned into
                                    // a Contact on the normal layer so its operand is joined
                                    // straight to that input; a Nop on an output pin gets no
                                    // connection.
                                    node.GateType = GateTypeInternal.Contact;
                                    node.Layer = new Layer(ElementLayer.Normal);
                                    IFLDWire iPartWire = null;
                                    if (!node.ConnectTreeReferenceToPart(true, ref iPartWire, node.Parent.PartKey, parentPinId))
                                    {
                                        return false;
                                    }
                                    node.CheckForInvisibleConnection(nSon);
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            return ret;

        }


        /// <summary>
        /// Builds the single wire of a Tab node. The node's WireKey is reused or first taken from
        /// the net so wire and node share one id; First anchors the wire at its out pin, then each
        /// node in First's Right chain adds its matching tab operands (when the tab has a tree
        /// reference) or its line-in pin. Returns null if a node on the chain has no line-in pin
        /// for the target type.
        /// </summary>
        private static IFLDWire TabToWire(this IFLDNode node, TargetType targetType)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            IFLDWire wire;
            IFLDNet net = node.Tree.Net;

            // WireKey 0 means no id yet; the new id is written to the node before the wire is
            // created so later matches by WireKey find it.
            if (node.WireKey == 0)
            {
                node.WireKey = net.NextUID();
            }
            wire = net.NetBuilder.CreateWire(node.WireKey, ElementAddMode.Append, -1);

            bool negate = false;

            // The anchor of a Set or Reset gate is never negated; any other gate type passes on
            // First.Negated.
            switch (node.First.GateType)
            {
                case GateTypeInternal.Set:
                case GateTypeInternal.Reset:
                    negate = false;
                    break;
                default:
                    negate = node.First.Negated;
                    break;
            }

            //Anchor
            AddNegatedConnection(node.First, wire, negate, node.First.GetOutPinID());


           

            // Walks sideways along Right links, e.g. First→A→B visits A then B and stops at the
            // null after B; the tab's own sons are not visited here.
            IFLDNode rightOfFirst = node.First.Right;

            if (rightOfFirst != null)
            {
                while (rightOfFirst != null)
                {
                    if (node.TreeReference != null)
                    {
                        // Pin number 0 and the tab's operand and WireKey are passed so that
                        // TabOperandToWire matches only TabOperand nodes in this subtree that
                        // belong to this tab.
                        TabOperandToWire(rightOfFirst, targetType, wire, 0, node.TreeReference.Operand, node.WireKey);
                    }
                    else
                    {
                        IFLDPinInstance linInPin = rightOfFirst.Gate.GetLineInPin(targetType, rightOfFirst.PartAttributes);
                        if (linInPin == null)
                        {
                            // One missing line-in pin fails the whole tab, and
                            // ToWireImplementation then returns false.
                            return null;
                        }
                        else
                        {
                            // Line-in connections along the chain are never negated.
                            AddNegatedConnection(rightOfFirst, wire, false, linInPin.UId);
                        }
                    }
                    rightOfFirst = rightOfFirst.Right;
                }
            }

            return wire;
        }


        /// <summary>
        /// Joins the node's operand reference and a target part pin on one wire. It creates a
        /// missing tree reference when asked, creates the diagram reference when FLDRefID is 0,
        /// creates the wire when none is passed, and asks the net which end goes first. Returns
        /// true only if every step succeeded; a newly created wire is handed back through wire even
        /// on failure.
        /// </summary>
        private static bool ConnectTreeReferenceToPart(this IFLDNode node, bool createTreeRef, ref IFLDWire wire, int targetPartKey, IFLDPartConnectionInternalUId targetPinID)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            Boolean ret = true;

            // NOTE: 2019-03-04: FixedIssue-FLWIRE-4757-GRAPH_-Wert-am-Wire-wird-nicht-angezeigt
            if (createTreeRef == true && node.TreeReference == null)
            {
                // The new tree reference starts without a diagram reference, so its FLDRefID check
                // below leads to creating one.
                node.TreeReference = new TreeReference((IFLDReference)null, node.Tree.Net);
            }

            // Reached only when createTreeRef is false and the node has no tree reference; the
            // wire is then not touched.
            if (node.TreeReference == null)
            {
                ret = false;

            }
            else
            {
                // FLDRefID 0 means no diagram reference exists yet; it is created from the tree
                // reference and added to FldParts once, so later nodes can find it there.
                if (node.TreeReference.FLDRefID == 0)
                {
                    // IDE is set inside 
                    // idef still valid
                    node.TreeReference.CreateFLDRefFromAwlRef(node.Tree.Net, OperandReferenceType.Reference);
                    node.AddReferenceToFldParts();
                }

                Boolean bUseTargetPinOfDirectCommectToOperandfBlock;

                if (wire == null)
                {
                    // A nonzero WireKey on the tree reference gives the new wire that id;
                    // otherwise the wire gets a new id from the net.
                    wire = node.Tree.Net.NetBuilder.CreateWire(node.TreeReference.WireKey != 0 ? node.TreeReference.WireKey : default(int?), ElementAddMode.Append, -1);
                    node.AddFldPart(wire,false);
                }

                // Direkt uebernahme von FBFCCALL - da kann Operanden-Bauteil und Pin impliziet gefunden werde (und muss u.U. angelegt werden)

                // NOTE: shwortcurt-wires are not connected on place but after fix tree 
                // to care fore wires without connections at tree-import. 
                // FixedIssue-FI-35253-FUP_-XPLUSDIALOG-Tree-to-Fup_-CRASH-in-der-while-Schleife 
                if (node.Tree.Net.ShortWireConnectReferenceFirst(targetPartKey, targetPinID, out bUseTargetPinOfDirectCommectToOperandfBlock) == false)
                {
                    // A false answer from ShortWireConnectReferenceFirst fails the method without
                    // joining anything to the wire.
                    ret = false;
                }
                else if (bUseTargetPinOfDirectCommectToOperandfBlock == false)
                {

                    // start
                    if (!wire.AddPart(targetPartKey, targetPinID, true))
                    {
                        ret = false;
                    }
                    // target
                    else if (!node.AddOperand(wire, node.TreeReference))
                    {
                        ret = false;
                    }
                    // NOTE: 2017-11-29: FixedIssue-FI-50273-XPLUS-Fup-to-Tree-_-FMDLG+Bausteinaufruf-mit-kurzem-Wire--vorher-lange-Verbindung-im-Tree
                    // keine shortWire-connection
	                else
	                {
                        // With the part pin first, Connections[1] is the reference AddOperand
                        // appended when the wire started empty, and the wire copies that
                        // reference's layer.
                        wire.Layer.ElementLayer = ((IFLDReference)wire.Connections[1]).Layer.ElementLayer;
	                }
                }
                else
                {
                    // NOTE: 2017-08-28 
                    // FixedIssue-FI-48195-XPLUS-Tree-to-Fup_-doppelter-Operand-auf-FMDLG-Bausteinaufruf
                    // Bei Optimierung eines Wire, der am begin mit einer Verbindung anfängt - in diesem Fall
                    // ist der 
                    // Gate-Operand auf 
                    // zielgerichtete Verbindung reduziert wurde, wird der andere Gate-Operand (On Begin of Wire immer 
                    // mit doppeltem Namen  - verbindung durch einen "WIRE Direkt" durchgefuehrt.
                    // Darf nur an dieser Stelle erfolgen -> doppelter Wire SHORTWIRENUMARKER in der gleichen Wired 
                    //

                    // der "Bausteinaufruf gleich dem Zielbaustein - ein "FMDLG verursacht einen doppeten Output am Wire-Anfang
                    if (node.AddOperand(wire, node.TreeReference) == false)
                    {
                         ret = false;
                    }
                    else if (!wire.AddPart(targetPartKey, targetPinID, true))
                    {
                        ret = false;
                    }
                    else
                    {
	                    // In this order Connections[0] is the reference when the wire started
	                    // empty, so the wire copies its layer.
	                    wire.Layer.ElementLayer = ((IFLDReference)wire.Connections[0]).Layer.ElementLayer;
                    }

                }
            }

            return ret;
        }


        /// <summary>
        /// Acts only for invisible nodes and copies their visibility onto connections; pin is the
        /// node's index among its parent's sons. A node without a parent or under a Tab hides a
        /// connection on its own part, otherwise connections on the parent's part are hidden.
        /// </summary>
        private static void CheckForInvisibleConnection(this IFLDNode node, int pin)
        {
           
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            if (!node.Visible)
            {
                // Verb. an Tab und an Parent gibt's nicht waehrend bei allen anderen immer eine Verbindung am Parent existiert
                if ((node.Parent == null) || ((node.Parent != null) && (node.Parent.GateType == GateTypeInternal.Tab)))
                { 
                    // Reads the node's own part through the indexer, so the node must already have
                    // a part under its PartKey.
                    IFLDPart part = node.Tree.Net.Parts[node.PartKey];
                    // Verbindung zum Operand setzen
                    IFLDPartConnection connection;
                    part.AccessHelper.TryGetConnection((PinNames)ConnectorType.ID, out connection);
                    // The ID connection is tried first and the method stops at the first
                    // connection found.
                    if (connection != null)
                    {
                        connection.Visible = node.Visible;
                        return;
                    }

                    // Wird sie dort nicht gefunden, muss es bein Operanden die Verbindung
                    // auf den Ausgang geben (und natürlich umgekehrt)
                    IFLDPartConnection connection2;
                    // Without an ID connection the pn_q output connection is hidden instead; if
                    // neither exists nothing changes.
                    part.AccessHelper.TryGetConnection(PinNames.pn_q, out connection2);
                    if (connection2 != null)
                    {
                        connection2.Visible = node.Visible;
                        return;
                    }
                }
                else
                {
                    IFLDPart targetPart = null;
                    // A parent whose gate type ToPart skips has a PartKey but no part in the net,
                    // and then nothing is hidden.
                    if (node.Tree.Net.Parts.ContainsKey(node.Parent.PartKey))
                    {
                        targetPart = node.Tree.Net.Parts[node.Parent.PartKey];
                    }
                    if (targetPart != null)
                    {
                        // Wenn die Operanden der Son-Boxen unsichtbar sind, muss 
                        // auch die Verbindung am Operanden unsichtbar sein
                        // (Der Operand ist von Boxen uninteressant (AWL/BRIVOBEX) - bzw. wird extra kompilier 
                        // - aber von MCOils oder Move muessen diese Verbindungen an den Operanden
                        // versteckt werden.
                        if ((node.TreeReference != null)
                            && ((node.GateType != GateTypeInternal.Contact)
                                && (node.GateType != GateTypeInternal.CallBox)
                                && (node.GateType != GateTypeInternal.TabOperand)
                                && (node.GateType != GateTypeInternal.Tab)
                                )
                               )
                        {
                            TargetType targetType = CompilerSettingsFLD.GetTargetType(node.Tree.Net);
                            if (targetType == default(TargetType))
                            {
                                targetType = TargetType.MC7Plus;
                            }
                            IFLDPartConnection connection;
                            // The node's operand pin for the target type is looked up on the
                            // parent's part, and only an existing connection is hidden.
                            targetPart.AccessHelper.TryGetConnection(node.OperandPin(targetType), out connection);
                            if (connection != null)
                                connection.Visible = node.Visible; 
                            
                        }
                        // Bei Parent's, die nicht TAB sind - muss die Verbindung 
                        // zum Parent auch verborgen werden 
                        if ((node.Parent != null) && (node.Parent.GateType != GateTypeInternal.Tab))
                        {
                            IFLDPartConnection connection;
                            // The parent pin for this son index is hidden as well when the parent
                            // is not a Tab.
                            targetPart.AccessHelper.TryGetConnection(node.Parent.PinId(pin), out connection);
                            if (connection != null)
                                connection.Visible = node.Visible;
                        }
                        
                    }
                }
            }
        }


        /// <summary>
        /// Adds the node's diagram reference to FldParts once: a null reference is ignored and a
        /// reference already in the list is not added again.
        /// </summary>
        private static void AddReferenceToFldParts(this IFLDNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            IFLDReference reference = node.TreeReference.FLDRef;
            if (reference != null)
            {
                // An empty or missing list always takes the reference; otherwise Contains decides.
                if (((node.FldParts.ReferenceList == null) || (node.FldParts.ReferenceList.Count == 0)) || !node.FldParts.ReferenceList.Contains(reference))
                {
                    node.FldParts.Add(reference);
                }
            }
        }


        /// <summary>
        /// Appends the tree reference's diagram reference to the wire and links wire, reference and
        /// tree reference to each other; the wire's plus generator data gets the reference even
        /// when it is null. Returns false when the reference already sits on another wire, or when
        /// there is no reference and the node is on the code layer.
        /// </summary>
        private static bool AddOperand(this IFLDNode node, IFLDWire wire, IFLDTreeReference treeRef)
        {
           
            bool ret = true;

            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            if (wire == null)
            {
                throw new System.ArgumentNullException("wire");
            }

            // treeRef is not null-checked; both callers pass node.TreeReference after
            // ConnectTreeReferenceToPart has ensured it exists.
            IFLDReference reference = treeRef.FLDRef;
            ((IPlusGeneratorWireData)wire.ClientData).Reference = reference;
            if (reference != null)
            {

                wire.Connections.Add(reference);
                // A reference already bound to another wire trips the debug assertion and makes
                // the result false.
                if (reference.Wire != null && (reference.Wire.UId != wire.UId))
                {
                    // DEV-HiNT: reference->Wire should be wire
                    string message = "The Reference with UId " + reference.UId.ToString()
                        + " is already connected to Wire " + reference.Wire.UId.ToString()
                        + " but we try to connect it to Wire " + wire.UId.ToString()
                        + ", too. That's not okay. Aborting to FUP!";
                    System.Diagnostics.Debug.Assert(reference.Wire.UId == wire.UId, message);
                    ret = false;
                }
                // The reference is moved to this wire even when the check above failed.
                reference.Wire = wire;
                treeRef.Wire = wire;
            }
            else
            {
                // NOTE: 2017-04-13: FixedIssue-FI-71191-XPLUS-Geht-auch-bei-O.K.-in--Access-_FIX_
                // Hier ist die Wire am schnellsten 
                // PRE: Der Knoten ist ein Operand
                if (node.Layer.IsLayerCode)
                {
                    // NOTE: 2017-10-20: FixedIssue-FI-48195-XPLUS-Tree-to-Fup_-doppelter-Operand-auf-FMDLG-Bausteinaufruf 
                    // FBFCCALL
                    System.Diagnostics.Debug.Assert(node.FldParts.ReferenceList.Count <= 1);
                    // A code-layer node without a diagram reference fails, so its caller does not
                    // treat the wire as complete; other layers return true.
                    ret = false;
                }
            }
            return ret;
        }

     

        /// <summary>
        /// Searches the subtree below a tab chain node for TabOperand nodes of this tab. On a match
        /// it adds a connection at the match's parent, an open branch for a TabOpenbranch parent or
        /// the parent's pin pinNumber otherwise, and records the wire on the match. Otherwise it
        /// recurses into the sons, numbering them from 0, or from 1 when incPinNumberIfNecessary
        /// shifts the count.
        /// </summary>
        private static void TabOperandToWire(this IFLDNode node, TargetType targetType, IFLDWire wire, int pinNumber, IOperand tab_operand, int tabWireKey)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // A match needs the TabOperand gate type, a tree reference, and ownership by this tab;
            // any other node is only searched through.
            if (node.GateType == GateTypeInternal.TabOperand && (node.TreeReference != null) && node.TabOperandBelongsToTab(tab_operand, tabWireKey))
            {

                // A match is expected to have a parent, because Parent is read without a null
                // check.
                if (node.Parent.GateType == GateTypeInternal.TabOpenbranch)
                {
                    wire.WireBuilder.AddOpenBranch(ElementAddMode.Append, -1);
                }
                else
                {
                    // pinNumber is the match's index under its parent as counted by the caller,
                    // mapped to a pin for the target type, and the match's own Negated flag is
                    // applied there.
                    AddNegatedConnection(node.Parent, wire, node.Negated, node.Parent.Gate.GetPinID(targetType, pinNumber, node.Parent.PartAttributes));
                }
                node.WireKey = wire.UId;
                node.AddFldPart(wire,false);
                // The search stops at a match, so its sons are not visited.
                return;
            }
            else
            {
                int sonPinNumber = 0;
                // For a call box with an IFCBlock operand the sons start at pin 1, e.g. three sons
                // map to pins 1, 2 and 3.
                incPinNumberIfNecessary(node, ref sonPinNumber);

                foreach (IFLDNode childNode in node.GetSonNodes())
                {
                    childNode.TabOperandToWire(targetType, wire, sonPinNumber, tab_operand, tabWireKey);
                    sonPinNumber++;
                }
            }
        }
        /// <summary>
        /// Shifts son pin numbering by one when the node's operand is an IFCBlock and its gate is
        /// in the CallBox family but is not PolymorphicCallBoxGate, so the first pin is left out.
        /// ToPart, ToWire and TabOperandToWire all call it, which keeps their son-to-pin mapping
        /// the same.
        /// </summary>
        private static void incPinNumberIfNecessary(this IFLDNode node, ref int pinNumber)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            // FI: Hi150
            if ((node.TreeReference != null)
                && (node.TreeReference.Operand is IFCBlock)
                // for IDT-FBConstructor inside the CallBox gate we don't add the operands 
                // to the wire
                && (node.Gate.Family.Type == FamilyType.CallBox)
                && (node.Gate.Type != GateTypeInternal.PolymorphicCallBoxGate)
                )
            {
                pinNumber++;
            }
        }
        /// <summary>
        /// Decides whether a TabOperand node belongs to a tab: by operand identity when the tab has
        /// an operand, otherwise by equal WireKey. E.g. a tab without operand and WireKey 17 owns a
        /// TabOperand whose WireKey is 17.
        /// </summary>
        private static bool TabOperandBelongsToTab(this IFLDNode node, IOperand tab_operand, int tabWireKey)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            if (node.GateType != GateTypeInternal.TabOperand)
            {
                return false;
            }

            if (tab_operand != null)
            {
                if (node.TreeReference == null)
                {
                    return false;
                }
                else
                {
                    // Both sides are typed as interfaces, so == compares references, not operand
                    // contents.
                    return tab_operand == node.TreeReference.Operand;
                }
            }
            else
            {
                return tabWireKey == node.WireKey;
            }
        }

        /// <summary>
        /// Adds one end of a tab wire for a node. Nodes with a part (PartKey above 0) and a gate
        /// type other than Tab, TabOperand, Nop, Undef or Contact join the wire at pin pid, with
        /// the negation placed on the part; all other nodes add a reference by their FLDRefID
        /// instead, 0 when they have no tree reference. The result only reflects AddPart; the
        /// result of SetNegated is not checked.
        /// </summary>
        private static bool AddNegatedConnection(this IFLDNode node, IFLDWire wire, bool negated, IFLDPartConnectionInternalUId pid)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            Boolean ret = true;
            int fldRefId = 0;

            if (node.TreeReference != null)
            {
                fldRefId = node.TreeReference.FLDRefID;
            }

            if ((node.PartKey > 0) && (node.GateType != GateTypeInternal.Tab)
                // 2016-09-20: IDE
                && (node.GateType != GateTypeInternal.TabOperand) 
                && (node.GateType != GateTypeInternal.Nop) && (node.GateType != GateTypeInternal.Undef) 
                // FI: 20061016 OperandReference
                && (node.GateType != GateTypeInternal.Contact)) 
            {
                ret = wire.AddPart(node.PartKey, pid, true);
                if (negated)
                {
                    // negation am offenen Ausgang bei Mcoil passiert automatisch im folgenden if
                    if ((node.GateType != GateTypeInternal.Coil) || (pid.Name != PinNames.CoilOutPin))
                    {
                        node.Tree.Net.SetNegated(node.PartKey, pid);
                    }
                }

                // NOTE: 2017-02-10: OnBegin of a wire connect the wire to the Gate on DataOut Connection - but with no id
                // because here the wire is still empty.
                // FixedIssue-D-FI-64833-fp-after-4hrs-39-mins-reported-test-dol-compare-16-of-21-xpdiaproEd
                if (node.First != null && node.First.GateType == GateTypeInternal.TabOperand)
                {
                    // A First TabOperand already on this wire only gets the wire added to
                    // FldParts; one without a wire (WireKey 0) is bound to it; one bound to
                    // another wire is left unchanged.
                    if (node.First.WireKey == wire.UId)
                    {
                        node.First.AddFldPart(wire,false);
                    }
                    else if (node.First.WireKey == 0)
                    {
                        node.First.WireKey = wire.UId;
                        node.First.AddFldPart(wire,false);
                    }
                }

            }
            else
            {
                // Nodes without their own part are put on the wire as a reference.
                wire.WireBuilder.AddReference(fldRefId, ElementAddMode.Append, -1);
            }
            return ret;
        }
        /// <summary>
        /// Negates one pin of a part in the net; returns false and changes nothing when the part
        /// key is not in Parts or the pin is null.
        /// </summary>
        private static bool SetNegated(this IFLDNet net, int iPart, IFLDPartConnectionInternalUId pid)
        {
            IFLDPart part;
            net.Parts.TryGetValue(iPart, out part);
            if(part == null)
            {
                return false;
            }
            if(pid == null)
            {
                return false;
            }

            part.SetNegated(pid);
            return true;
        }



        /// <summary>
        /// First pass of the conversion, called per node with its index among its parent's sons. It
        /// clears the node's parts and wires, converts all sons first and stops at the first
        /// failure, then checks the node, fixes it through its gate, creates its operand reference,
        /// assigns a PartKey, creates the part where the gate type needs one, and sets negations
        /// and the comment id.
        /// </summary>
        public static bool ToPart(this IFLDNode node, int pin, ITreeSanityCheck check)
        {
           

            bool ret = true;

            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            if (node.FldParts != null)
            {
                // Clearing first lets a tree be converted again without the node keeping parts and
                // wires from an earlier run.
                node.FldParts.ClearPartsWires();
            }

            IFLDPart targetPart;

            #region Kinder
            int pinNumber = 0;
            incPinNumberIfNecessary(node, ref pinNumber);
            // Sons are numbered from 0, or from 1 under a call box that reserves its first pin,
            // matching ToWire.
            foreach (IFLDNode childNode in node.GetSonNodes())
            {
                if (!childNode.ToPart( pinNumber, check))
                {
                    return false;
                }
                pinNumber++;
            }
            #endregion
            #region Checks
            // The check runs only after all sons were converted, and a failing check stops before
            // this node gets a part.
            if (!check.Check(node))
            {
                return false;
            }
            #endregion

            node.Gate.FixNode(node);

            // Tab, TabOperand and TabOpenbranch nodes get their references while the tab wire is
            // built; others create one here unless the tree reference's ident is an
            // IBlockInterfaceInfo.
            if (node.TreeReference != null
                && node.GateType != GateTypeInternal.Tab
                && node.GateType != GateTypeInternal.TabOperand
                && node.GateType != GateTypeInternal.TabOpenbranch
                )
            {
                if (node.TreeReference == null || !(node.TreeReference.Ident is IBlockInterfaceInfo))
                {
                    // 2016: CODE: x2.5 see xxxx change fp from e2.3
                    node.TreeReference.CreateFLDRefFromAwlRef(node.Tree.Net, OperandReferenceType.Reference);
                    node.AddReferenceToFldParts();
                }
            }

            targetPart = null;

            // PartKey 0 means no key yet; a key is assigned even for gate types that get no part
            // below, so later lookups by that key find no part.
            if (node.PartKey == 0)
            {
                node.PartKey = node.Tree.Net.NextUID();
            }

            // INFO: Bautissue: In der AWLPart fehlt noch Unterstuetzung fuer: 
            // MCoil, Nop und Undef. Siehe auch AWLPart.Convert()
            // NOTE: 2017-06-02: FixedIssue-Tree-2-Fup-_-Contact-C6622071-fehlt
            if (node.GateType != GateTypeInternal.Tab &&                            //OnBegin = none
                node.GateType != GateTypeInternal.TabOperand &&                     //Operand on OnBegin
                node.GateType != GateTypeInternal.TabOpenbranch && //Erst beim Hinzufuegen von Operanden zum Wire!
                // NOP + UNDEF
                node.GateType != GateTypeInternal.Nop &&
                node.GateType != GateTypeInternal.Undef &&
                // FI: 20061016 Operandreferenzen
                node.GateType != GateTypeInternal.Contact &&
                // 2016-08-08 CODE: Bagage of FLDWIRING - but CGW is crashing without it
                // NOTE: 2019-05-14: FixedIssue-FLWIRE-4779-GRAPH-CRASH-in-CGW-bekommen-bei-Kompilieren
                // NOTE: 2019-05-13: GRAPH_tab_wire_issue_01.xxx offene Zeile
                // Problerm wird verursacht, wenn die WIRE an pin 1 offen ist
                // ABER der Operand am Part anliegt. Dann wird der Part im FP erkannt als Tab, weil er an Pin 1 hängt
                // Tree to FUP erkennt aber, dass der Operand des TAB nicht leer ist und daher wird ein PART mit der
                // ID des wires erzeugt, wo keine Wire ist -> CRASH beim Kompilieren
                node.GateType != GateTypeInternal.MultiRungRoot &&
                node.GateType != GateTypeInternal.Wire)
            {
                // 2016-07-01 DOLFUP_RESPECT_VALUE
                if (node.Gate.HasVariablePinCount() && !(node.Gate is IFLDLREFGate))
                {
                    // The cardinality is stored as text in the CARD template, e.g. a result of 3
                    // becomes "3", before the part is created so it is built with that pin count.
                    node.PartAttributes.SetTemplateValue(TemplateType.CARD,
                        "Card",
                        node.Gate.CalcCardinality(node).ToString()
                        );
                }
                // The part is created under the node's PartKey with the gate and attributes the
                // node now carries.
                targetPart = ((IFLDLanguageConvertNetBuilderHelper)node.Tree.Net.NetBuilder).CreatePart(node.PartKey, node.Gate, node.PartAttributes);
                
                // NOTE: 2019-04-05: Suppot prefix
                node.Part.GetFldReferenceFromNode(node);

                // Registers the new part with the node, so the next ToPart run clears it again.
                node.AddFldPart(targetPart, false);

                // Sichtbarkeit der OOB-CON-in-Verbindungen ueberpruefen (EN-ENO usw.)
                node.CheckForInvisibleConnection(pin);

            }


            // Negationen der Eingaenge setzen
            int pinNumber1 = 0;

            // 2016-08-01 CODE: see changelist 815562.
            // First pin of a custom call box is the connection for the FB_Feature
            // as there is no FB-Feature support in legacy code, we ignore this input pin.
            if (node.GateType == GateTypeInternal.CallBox && node.PartAttributes != null && node.PartAttributes.BlockIfIsFcOrSFc())
            {
                // For an FC or SFC call box the first pin is skipped, so son 0 maps to pin 1.
                pinNumber1++;
            }

            foreach (IFLDNode childNode in node.GetSonNodes())
            {
                // Negation muss am Part gesetzt werden damit SIMATIC 
                // dies bei der Kompilierung beruecksichtigt
                if (childNode.Negated && childNode.GateType == GateTypeInternal.Contact)
                {
                    // Only negated contact sons are marked, on this node's pin for the son; if no
                    // part exists under this node's PartKey the method fails.
                    if (!node.Tree.Net.SetNegated(node.PartKey, node.PinId(pinNumber1)))
                    {
                        return false;
                    }
                }
                pinNumber1++;
            }


            #region IFLDWireGateInfo.InConnections[].nogetNegate();
            // Negation of the node itself goes on the In pin for a coil and on the line-out
            // connection for other gates with a part; nodes without a part are not negated here.
            if (node.Negated && targetPart != null)
            {
                // NOTE: 2016-07-28: FixedIssue-WECO-2226: Mov-Array Part 1: Coil Issues
                // For MOV we do NOT negate connection to the coil, as COIL 
                // negates the connection itself while generating parts 
                switch (node.GateType)
                {
                    case GateTypeInternal.Coil:
                    {
                        // Negate non-MOV coils pin
                        targetPart.AccessHelper.GetConnection(PinNames.In).Negated = true;
                        break;
                    }
                    case GateTypeInternal.Tab:
                    {
                        // we are not able to negate the connection in the case above if the node is already a tab
                        node.Negated = true;
                        break;
                    }
                    default:
                    {
                        targetPart.AccessHelper.GetLineOutConnection().Negated = true;
                        break;
                    }
                }
            }
#endregion
            if (targetPart != null) 
            {
                // The comment id goes on the part only; nodes without a part keep it in the tree.
                targetPart.CommentId = node.CommentId; 
            }

            return ret;

        }
        /// <summary>
        /// Second pass of the conversion, run after ToPart. Undef, TabOperand and Wire nodes with a
        /// null Layer only have their visibility applied, and their sons are not visited. Every
        /// other node wires all sons first, with the same pin numbering as ToPart, then wires
        /// itself through ToWireImplementation; the first false stops the walk.
        /// </summary>
        public static bool ToWire(this IFLDNode node, int pin)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            bool ret = true;

            if (node.GateType == GateTypeInternal.Undef || node.GateType == GateTypeInternal.TabOperand || node.GateType == GateTypeInternal.Wire)
            {
                if (node.Layer == null)
                {
                    node.CheckForInvisibleConnection(pin);
                    return ret;
                }
            }
            // Baum traversieren Kinder zuerst - weil bei NOP-Wand 
            // Reihenfolge der Kinder in.Node keine Bedeutung hat!
            //  Traverse Root-Closefed-ClosestDown
            int pin1 = 0;
            // Uses the same son-to-pin shift as ToPart, so each son's index maps to the same
            // parent pin in both passes.
            node.incPinNumberIfNecessary(ref pin1);
            foreach (IFLDNode childNode in node.GetSonNodes())
            {
                if (!childNode.ToWire(pin1))
                {
                    return false;
                }
                pin1++;
            }

            ret = node.ToWireImplementation(pin);

            return ret;
        }
    }
}
