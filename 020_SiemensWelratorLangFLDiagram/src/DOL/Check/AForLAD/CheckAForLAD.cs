using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.AForLAD
{
    /// <summary>
    /// for POU.Check
    /// </summary>
    class CheckAForLAD
    {
        /// <summary>
            /// constructor
            /// </summary>
        public CheckAForLAD()
        {
        }

        /// <summary>
        /// finds outer and for lad creation
        /// </summary>
        /// <param name="tree">the tree of the block UDOL.uddolTree</param>
        /// <returns>true/false</returns>
        public bool Check(IFLDTree tree)
        {
            // An absent tree or root counts as valid, so callers can run the check before a block
            // is loaded.
            if (tree == null)
            {
                //no block tdl loaded already, nothing to check!
                return true;
            }
            if (tree.Root == null)
            {
                //no block tdl loaded already, nothing to check!
                return true;
            }
            return this.FindOuterAnd(tree.Root);
        }

        /// <summary>
        /// Checkes whether it is possible to create lad code for outer ANDs in a (fbd or lad) net. (calles by graph compile!)
        /// </summary>
        /// <param name="net">net</param>   
        /// <param name="wiring">Kind of net</param>
        /// <param name="ands">returns a list of all outer and gates in the net</param>
        /// <returns>true/false</returns>
        public bool Check(IFLDNet net, CheckTreeForKopWiring wiring, out IFLDList<IFLDPart> ands)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }
            // The out list is recreated on each call. If the call returns false, it holds only the
            // ANDs collected before the failure.
            ands = TypedVector<IFLDPart>.Create();
            IFLDList<IFLDPart> innerAnds;
            switch (wiring)
            {
                // Only the default wiring kind tracks inner ANDs. A null innerAnds changes several
                // rules further down: OR gates are rejected, ENO boxes are accepted, and
                // fanned-out wires are allowed.
                case default(CheckTreeForKopWiring):
                    innerAnds = TypedVector<IFLDPart>.Create();
                    break;
                default:
                    innerAnds = null;
                    break;
            }
            foreach (IFLDPart part in net.Parts.Values)
            {
                // Only AND gates are starting points. Other parts are reached only through the
                // recursion from an AND.
                if (part.GateFacade.GateType != GateTypeInternal.A)
                {
                    continue;
                }
                // The first AND that cannot be converted ends the check, and the remaining parts
                // are not visited.
                if (!this.CanFdToLdForAND(part, ands, innerAnds, 0))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This test is for LAD creation, it is only for OUTER and-gates. 
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="ands">a list of it all outer ands in the network container</param>
        /// <param name="wiring">The kind of network container (Fbd, Lad, TDL_KOP_STL)</param>
        /// <param name="depth">recursion depth</param>
        /// <returns>true is it is an out of contact</returns>
        public bool IsOutOfContact(IFLDWireConnection connection, IList<IFLDPart> ands, CheckTreeForKopWiring wiring, int depth = 0)
        {
            IFLDList<IFLDPart> innerAnds;
            switch (wiring)
            {
                // Same selection as in Check. Each public call starts with a fresh inner list, so
                // inner ANDs are never shared between calls.
                case default(CheckTreeForKopWiring):
                    innerAnds = TypedVector<IFLDPart>.Create();
                    break;
                default:
                    innerAnds = null;
                    break;
            }
            return this.IsOutOfContact(connection, ands, innerAnds, depth);
        }

        /// <summary>
        /// Checks if the given part is an and gate which can be converted in lad format.
        /// In QTIA you can handle the wiring like it is done in KOP/STL.
        /// You can have an AND box which has a Box on its right hand side. From KOP/STL-Vorgaenger you were used to have this configuration of and-boxes. To map this structure correctly in LAD a cascade of Series contacts have to be placed. The box has to be placed underneath the last Series contact.  
        /// </summary>
        /// <param name="part">the possible and</param>
        /// <param name="ands">list of already checked ands, if part is contained, valid is returned</param>
        /// <param name="innerAnds">list of already checked ands, if part is contained, valid is returned</param>
        /// <param name="depth">recursion depth</param>
        /// <returns>yes/no</returns>
        private bool CanFdToLdForAND(IFLDPart part, IList<IFLDPart> ands, IList<IFLDPart> innerAnds, int depth)
        {
            if (part == null)
            {
                return true;
            }
            // An AND already accepted as inner in this run is not walked again. This also stops
            // the recursion from looping on shared parts.
            if ((innerAnds != null) && innerAnds.Contains(part))
            {
                return true;
            }
            // At depth 0 the part is an outer AND and pin 0 is skipped. Deeper in the recursion
            // pin 0 is checked as well. The loop stops at ConnectionsCount - 2, so the last
            // connection is never checked. For example, with 4 connections, depth 0 checks pins 1
            // and 2, and depth 1 checks pins 0, 1 and 2.
            for (int pinNo = (depth <= 0) ? 1 : 0; pinNo <= part.AccessHelper.ConnectionsCount - 2; pinNo++)
            {
                if (part.Connections.Values[pinNo].Wire == null)
                {
                    return false;
                }

                //check wheter any predecessor is of type contact or spc or vtg or and with contacts, see also CmdAddFreelining 

                bool neg = part.Connections.Values[pinNo].Negated;
                IFLDWireConnection connection = part.Connections.Values[pinNo].Wire.Connections[0];
                if (connection != null)
                {
                    IFLDPartConnection partConnection = connection as IFLDPartConnection;
                    if (partConnection != null)
                    {
                        neg |= partConnection.Negated;
                    }

                }

                // The negation flag is forwarded only when this part is an AND. Inside
                // IsFromContact a negated AND input accepts only a bool operand and rejects every
                // other source.
                if (!this.IsFromContact(part.Connections.Values[pinNo].Wire, (part.GateFacade.GateType == GateTypeInternal.A) & neg, ands, innerAnds, depth))
                {
                    //at least one order predecessor fails
                    return false;
                }
            }
            if (part.GateFacade.GateType.Equals(GateTypeInternal.A))
            {
                // An AND reached through recursion while innerAnds is active counts as inner. It
                // joins innerAnds so that later visits return true at the innerAnds check instead
                // of being checked again.
                if ((innerAnds != null) && (depth > 0))
                {
                    innerAnds.Add(part);
                    // This AND was first recorded as outer and now turns out to be fed into
                    // another AND. It may leave the outer list only if its IN input is neither
                    // negated nor fanned out.
                    if (ands.Contains(part))
                    {
                        IFLDWire predecessorWire = null;
                        IFLDPartConnection predecessor;
                        if (part.AccessHelper.TryGetConnection(PinNames.IN, out predecessor))
                        {
                            predecessorWire = predecessor.Wire;
                        }
                        bool negated = false;
                        if ((predecessor != null) && predecessor.Negated)
                        {
                            negated = true;
                        }
                        else if ((predecessorWire != null)
                            && (predecessorWire.AccessHelper.ConnectionCount == 2)
                            && ((predecessorWire.Connections[1] as IFLDPartConnection)?.Negated == true))
                        {
                            negated = true;
                        }
                        // If the IN wire has more than two ends or is negated, this AND cannot
                        // become a series contact, so the whole check fails.
                        if (((predecessorWire != null) && (predecessorWire.AccessHelper.ConnectionCount > 2)) | negated)
                        {
                            return false;
                        }
                        // Removing the AND keeps ands limited to ANDs that stay outer after all
                        // reachable paths have been walked.
                        ands.Remove(part);
                    }
                }
                else if (!ands.Contains(part))
                {
                    ands.Add(part);
                }
            }
            return true;
        }

        /// <summary>
        /// Checks if the given wire comes from a contact or an spc or vtg or a and with contacts. NOT used to check the last Boxes for KOP Peripherie.
        /// Checks a contruct created like it is done in KOP/STL-Vorgaenger. You can have an AND box which has a Box on its right hand side. To map this structure correctly in LAD a cascade of Series contacts have to be placed. The box has to be placed underneath the last Series contact.
        /// </summary>
        /// <param name="wire">any incoming connection</param>
        /// <param name="andInNegated">and box in a negated context?</param>
        /// <param name="ands">list of already checked ands, if part is contained, valid is returned</param>
        /// <param name="innerAnds">list of already checked ands, if part is contained, valid is returned</param>
        /// <param name="depth">depth of recursion</param>
        /// <returns>yes/no</returns>
        private bool IsFromContact(IFLDWire wire, bool andInNegated, IList<IFLDPart> ands, IList<IFLDPart> innerAnds, int depth)
        {
            if (wire == null)
            {
                return false;
            }
            bool success = false;
            // A wire without connections fails, and Connections[0] is never read for it.
            if (wire.AccessHelper.ConnectionCount < 1)
            {
                success = false;
            }
            // check if contact is already connected to a freelining box -> designed by innerAnds != null and wire.Connections.Count > 2
            // as we are in recursion, all innerAnds in one row of series contacts have to be feeded to the call with the same reference. 
            // returned also are all outer ands (without contacts as inputs) and all boxes with outer contacts as inputs (e.g SPC)             
            else if ((innerAnds != null) && (wire.AccessHelper.ConnectionCount > 2))
            {
                success = false;
            }
            else if (wire.Connections[0] == null)
            {
                success = false;
            }
            else if (this.IsBoolOperand(wire.Connections[0]))
            {
                success = true;
            }
            else if (andInNegated)
            {
                success = false;
            }
            else if (this.IsOutOfContact(wire.Connections[0], ands, innerAnds, depth))
            {
                success = true;
            }
            else if (this.IsFromBoxWithOpenEnOrPre(wire.Connections[0], ands, innerAnds, depth))
            {
                success = true;
            }
            else if (wire.Connections[0]?.AsReference != null)
            {
                if (this.IsBooleanInputConnection(wire.Connections[1]?.AsPartConnection))
                {
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// checks wheter the connection is the start of an out of contact
        /// </summary>
        /// <param name="connection">maybe an out of contact start</param>
        /// <param name="ands">contains a list of ands in a kop network which are handled as out of contacts</param>
        /// <param name="innerAnds">contains a list of additional ands, </param>
        /// <param name="depth">recursion depth, starting with 0</param>
        /// <returns>yes/no</returns>
        private bool IsOutOfContact(IFLDWireConnection connection, IList<IFLDPart> ands, IList<IFLDPart> innerAnds, int depth)
        {
            bool success = false;
            if (connection == null)
            {
                success = false;
            }
            else
            {
                IFLDPartConnection partConnection = connection as IFLDPartConnection;
                if (partConnection != null)
                {
                    success = this.IsOutOfContactForPartConnection(partConnection, ands, innerAnds, depth);
                }
                else
                {
                    IFLDReference reference = connection as IFLDReference;
                    if (reference != null)
                    {
                        success = this.IsOutOfContactForReference(reference, ands, innerAnds, depth);
                    }
                    else
                    {
                        throw new NetException("unhandled IConnection implementation");
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// checks if the given reference (=connection) is the start of an out of contact
        /// not implemented yet
        /// </summary>
        /// <param name="reference">the possible outcontact</param>
        /// <param name="ands">contains a list of ands in a kop network which are handled as out of contacts</param>
        /// <param name="innerAnds">contains a list of additional ands, </param>
        /// <param name="depth">recursion depth, starting with 0</param>
        /// <returns>yes/no</returns>
        private bool IsOutOfContactForReference(IFLDReference reference, IList<IFLDPart> ands, IList<IFLDPart> innerAnds, int depth)
        {
            return false;
        }

        /// <summary>
        /// checks if the given connection is the start of an out of contact
        /// </summary>
        /// <param name="connection">possible start of out of contact</param>
        /// <param name="ands">contains a list of ands in a kop network which are handled as out of contacts</param>
        /// <param name="innerAnds">contains a list of additional ands, </param>
        /// <param name="depth">recusion depth, starting with 0</param>
        /// <returns>yes/no</returns>
        private bool IsOutOfContactForPartConnection(IFLDPartConnection connection, IList<IFLDPart> ands, IList<IFLDPart> innerAnds, int depth)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            // The IN pin of a part usable as a contact always counts as contact output. This
            // applies before any family check.
            if (connection.Part.GateFacade.CanUseAsContact() && connection.UId.Equals(PinNames.IN))
            {
                return true;
            }
            switch (connection.Part.GateFacade.FamilyFacade.FamilyType)
            {
                case FamilyType.Logic:
                    {
                        if (ands == null)
                        {
                            return false;
                        }
                        // An X gate never counts as an out-of-contact source.
                        if (connection.Part.GateFacade.GateType == GateTypeInternal.X)
                        {
                            return false;
                        }
                        // OR gates are accepted only while inner ANDs are tracked.
                        if ((innerAnds == null) && (connection.Part.GateFacade.GateType == GateTypeInternal.O))
                        {
                            return false;
                        }
                        // Logic parts count only when their IN pin is the connected pin.
                        if (!connection.UId.Equals(PinNames.IN))
                        {
                            return false;
                        }
                        // Stops depth + 1 from overflowing before the recursion goes one level
                        // deeper.
                        if (depth == int.MaxValue)
                        {
                            throw new ArgumentOutOfRangeException("depth");
                        }
                        // The feeding logic part is checked like an AND one level deeper. Because
                        // depth is now above 0, its pin 0 is also checked.
                        return this.CanFdToLdForAND(connection.Part, ands, innerAnds, depth + 1);
                    }

                case FamilyType.TriggerBox:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks if the given connection e.g. the given wire describes a VTG, SPC or SPC rising/ falling edge. 
        /// </summary>
        /// <param name="connection">possible start of bool op</param>
        /// <returns>yes/no</returns>
        private bool IsBoolOperand(IFLDWireConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            bool success;
            if (connection == null)
            {
                success = false;
            }
            else
            {
                IFLDPartConnection partConnection = connection as IFLDPartConnection;
                if (partConnection != null)
                {
                    success = this.IsBoolOperandForPartConnection(partConnection);
                }
                else
                {
                    IFLDReference reference = connection as IFLDReference;
                    if (reference != null)
                    {
                        success = this.IsBoolOperandForReference(reference);
                    }
                    else
                    {
                        throw new NetException("unhandled IConnection implementation");
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Checks if the given connection describes a VTG, SPC or SPC rising/ falling edge. 
        /// </summary>        
        /// <param name="connection">control element (stl)</param>
        /// <returns>yes/no</returns>
        private bool IsBoolOperandForPartConnection(IFLDPartConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            bool success = false;
            if (connection == null)
            {
                success = false;
            }
            else if (connection.Part != null)
            {
                // Parts of the Flag family are treated as operands. Other families give false.
                if (connection.Part.GateFacade.FamilyFacade.FamilyType == FamilyType.Flag)
                {
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Checks if the given reference describes a VTG, SPC or SPC rising/ falling edge. 
        /// </summary>        
        /// <param name="reference">variables reference connection</param>
        /// <returns>yes/no</returns>
        private bool IsBoolOperandForReference(IFLDReference reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }
            bool success = false;
            // Without a compile unit, operand types cannot be resolved, so the reference is
            // accepted.
            if (reference.Net.Dependency.CompileUnit == null)
            {
                success = true;
            }
            else if (!reference.Layer.IsLayerCode)
            {
                success = true;
            }
            else if (reference.Ident is IOperand)
            {
                IOperand operand = ((IOperand)(reference.Ident));
                // Only bool, signal-state and big-bool operands count as boolean. Any other type,
                // or an ident that is not an operand, gives false.
                switch (operand.Type.TypeClass)
                {
                    case Types.DOLExternal.TypeSystem.TypeClass.ltBool:
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ltSignalState:
                    case Types.DOLExternal.TypeSystem.TypeClass.dtBigbool:
                        {
                            success = true;
                            break;
                        }
                }
            }
            return success;
        }

        /// <summary>
        /// checks whether the connection is connected to a boolean input pin
        /// </summary>        
        /// <param name="partConnection">partConnection</param>
        /// <returns>yes/no</returns>
        private bool IsBooleanInputConnection(IFLDPartConnection partConnection)
        {
            if ((partConnection?.Pin) != null)
            {
                IFLDPinInstance pinIns = partConnection.Pin;
                // Only input pins of type bool qualify, so output pins or non-bool pins give
                // false.
                return pinIns.IsInDir && (pinIns.Type == Types.DOLExternal.TypeSystem.TypeClass.ltBool);
            }
            return false;
        }

        /// <summary>
        /// Checks if connection comes from a box with activated EN or ENO
        /// </summary>        
        /// <param name="connection">control element (stl)</param>
        /// <param name="ands">contains a list of ands in a kop network which are handled as out of contacts</param>
        /// <param name="innerAnds">null </param>
        /// <param name="depth">recursion depth, starting with 0</param>
        /// <returns>yes/no</returns>
        private bool IsFromBoxWithOpenEnOrPre(IFLDWireConnection connection, IList<IFLDPart> ands, IList<IFLDPart> innerAnds, int depth)
        {
            bool success;
            // A null connection is accepted here, unlike in IsOutOfContact, where null gives
            // false.
            if (connection == null)
            {
                success = true;
            }
            else
            {
                IFLDPartConnection partConnection = connection as IFLDPartConnection;
                if (partConnection != null)
                {
                    success = this.IsFromBoxWithOpenEnOrPreForPartConnection(partConnection, ands, innerAnds, depth);
                }
                else
                {
                    IFLDReference reference = connection as IFLDReference;
                    if (reference != null)
                    {
                        success = this.IsFromBoxWithOpenEnOrPreForReference(reference, ands, innerAnds, depth);
                    }
                    else { throw new NetException("unhandled IConnection implementation"); }
                }
            }
            return success;
        }

        /// <summary>
        /// Checks if connection comes from a box with activated EN or ENO
        /// </summary>        
        /// <param name="connection">control element (stl)</param>
        /// <param name="ands">contains a list of ands in a kop network which are handled as out of contacts</param>
        /// <param name="innerAnds">null or if this call has innerAnds - but than return false immediately</param>
        /// <param name="depth">recursion depth, starting with 0</param>
        /// <returns>yes/no</returns>
        private bool IsFromBoxWithOpenEnOrPreForPartConnection(IFLDPartConnection connection, IList<IFLDPart> ands, IList<IFLDPart> innerAnds, int depth)
        {
            if (connection == null)
            {
                return false;
            }
            // Box predecessors via ENO are accepted only when inner ANDs are not tracked.
            if (innerAnds != null)
            {
                return false;
            }
            IFLDPartConnection eno;
            connection.Part.AccessHelper.TryGetConnection(PinNames.ENO, out eno);
            // A part without an ENO pin is not a box with an open ENO, so it gives false.
            if (eno == null)
            {
                return false;
            }
            // If ENO is unwired, or leads to a reference or to no part, nothing further needs
            // checking, so the path is valid.
            if ((eno.Wire == null)
                || (eno.Wire.Connections[0] == null)
                || (eno.Wire.Connections[0] is IFLDReference)
                || ((IFLDPartConnection)(eno.Wire.Connections[0])).Part == null)
            {
                return true; //further path kann not error
            }
            IFLDPart subPart = ((IFLDPartConnection)(eno.Wire.Connections[0])).Part;
            // Stops depth + 1 from overflowing before the part behind ENO is checked.
            if (depth == int.MaxValue)
            {
                throw new ArgumentOutOfRangeException("depth");
            }
            // The part driven by ENO is checked as an AND one level deeper, using the same ands
            // and innerAnds lists.
            return this.CanFdToLdForAND(subPart, ands, innerAnds, depth + 1);
        }

        /// <summary>
        /// Checks if connection comes from a box with activated EN or ENO
        /// Not implemented yet!
        /// </summary>        
        /// <param name="reference">control element (stl)</param>
        /// <param name="ands">contains a list of ands in a kop network which are handled as out of contacts</param>
        /// <param name="innerAnds">null</param>
        /// <param name="depth">recursion depth, starting with 0</param>
        /// <returns>yes/no</returns>
        private bool IsFromBoxWithOpenEnOrPreForReference(IFLDReference reference, IList<IFLDPart> ands, IList<IFLDPart> innerAnds, int depth)
        {
            return false;
        }

        /// <summary>
        /// finds outer and nodes in and tree
        /// </summary>
        /// <param name="node">the incoming node</param>
        /// <returns>true/false</returns>
        private bool FindOuterAnd(IFLDNode node)
        {
            if (node == null)
            {
                return true;
            }
            bool valid = true;
            switch (node.Gate.Type)
            {
                // The first son of an outer AND follows different rules from the later sons. The
                // sons are checked by those rules and are not searched again for outer ANDs.
                case GateTypeInternal.A:
                    {
                        // check the outer and
                        IFLDNode subTree = node.First;
                        // check first son
                        if (subTree != null)
                        {
                            valid = this.CheckFirstSonNodeOfAnd(node, subTree);
                            // check 2nd to rest of sons
                            subTree = subTree.Right;
                            // The check stops at the first invalid son.
                            while (valid && (subTree != null))
                            {
                                valid = this.CheckSecondAndFurtherSonNodeOfAnd(node, subTree);
                                subTree = subTree.Right;
                            }
                        }
                        break;
                    }

                // An undefined gate anywhere in the tree makes the whole tree invalid.
                case GateTypeInternal.Undef:
                    {
                        // failure
                        valid = false;
                        break;
                    }

                // Other nodes are only searched for ANDs below them, with each son visited in turn
                // through Right.
                default:
                    {
                        IFLDNode current = node.First;
                        while (valid && current != null)
                        {
                            valid = this.FindOuterAnd(current);
                            current = current.Right;
                        }
                        break;
                    }

            } 
            return valid;
        }

        /// <summary>
        /// checks out of contact variant
        /// </summary>
        /// <param name="node">given inner node</param>
        /// <param name="outerAND">current and</param>
        /// <returns>yes/no</returns>
        private bool CheckSecondAndFurtherSonNodeOfAnd(IFLDNode outerAND, IFLDNode node)
        {
            if (node == null)
            {
                return true;
            }
            if (outerAND == null)
            {
                throw new NetException("outerAND is null in CheckSecondAndFurtherSonNodeOfAnd");
            }
            // check the node inside an outer and
            bool valid = true;
            switch (node.Gate.Type)
            {
                case GateTypeInternal.A:
                case GateTypeInternal.O:
                case GateTypeInternal.X:
                    {
                        // check operands
                        if (node.Negated)
                        {
                            // not valid inside an and (lad diagram)
                            valid = false;
                        }
                        else
                        {
                            IFLDNode inner = node.First;
                            while (valid && inner != null)
                            {
                                valid = this.CheckSecondAndFurtherSonNodeOfAnd(outerAND, inner);
                                inner = inner.Right;
                            }
                        }
                        break;
                    }

                case GateTypeInternal.Contact:
                    {
                        // contacts are valid all the time
                        valid = true;
                        break;
                    }

                case GateTypeInternal.TabOpenbranch:
                    {
                        // parenthese are valid all the time
                        valid = true;
                        break;
                    }

                // Table operands inside an outer AND make the tree invalid.
                case GateTypeInternal.TabOperand:
                    {
                        // cannot be handled by ldcompiler
                        valid = false;
                        break;
                    }

                default:
                    {
                        // A box beneath an outer AND is checked first, and its sons are checked
                        // only if the box itself is valid.
                        valid = this.CheckIsBoxValidBeneathOuterAnd(node);
                        // check other boxes/networks
                        IFLDNode current = node.First;
                        while (valid && (current != null))
                        {
                            valid = this.CheckSecondAndFurtherSonNodeOfAnd(outerAND, current);
                            current = current.Right;
                        }
                        break;
                    }

            }
            return valid;
        }

        /// <summary>
        /// checks kop unsupported at present
        /// </summary>
        /// <param name="node">given inner node</param>
        /// <param name="outerAND">current and</param>
        /// <returns>yes/no</returns>
        private bool CheckFirstSonNodeOfAnd(IFLDNode outerAND, IFLDNode node)
        {
            if (node == null)
            {
                return true;
            }
            if (outerAND == null)
            {
                throw new NetException("outerAND is null in CheckFirstSonNodeOfAnd");
            }
            // check the first node (and box or contact) inside an outer and
            bool valid = true;
            switch (node.Gate.Type)
            {
                // A contact ends the descent of the first son, and the rows below it are not
                // checked here.
                case GateTypeInternal.Contact:
                    {
                        // contact is valid, breaks the search over machted towers of snd / reset
                        // not inside a parenthese
                        // since we leave here in contacts, and-, parenthes-/box-tower
                        // the start lines are checked via compile loop
                        valid = true;
                        break;
                    }

                case GateTypeInternal.TabOpenbranch:
                    {
                        // parenthese is valid
                        // since we leave here in contacts, and-, parenthes-/box-tower
                        // the start lines are checked via compile loop
                        valid = true;
                        break;
                    }

                // Any other first-son gate is descended into, so nested contacts and ORs get the
                // same first-son rules.
                default:
                    {
                        // check cascaded contacts and ors
                        IFLDNode current = node.First;
                        while (valid && (current != null))
                        {
                            valid = this.CheckFirstSonNodeOfAnd(outerAND, current);
                            current = current.Right;
                        }
                        break;
                    }

            }
            return valid;
        }

        /// <summary>
        /// checks kop unsupported at present
        /// </summary>
        /// <param name="node">given inner node</param>
        /// <returns>yes/no</returns>
        private bool CheckIsBoxValidBeneathOuterAnd(IFLDNode node)
        {
            if (node == null)
            {
                return true;
            }
            // Nodes without a gate are accepted. Set boxes are rejected below an outer AND.
            if (node.Gate == null)
            {
                return true;
            }
            // movement boxes in and cannot be handled
            return !node.Gate.IsSetBox();
        }

    }
}
