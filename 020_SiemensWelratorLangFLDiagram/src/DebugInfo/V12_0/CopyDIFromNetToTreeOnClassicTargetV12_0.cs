/*
 * Copies debug information from a net-level store onto the nodes of a classic-target
 * debug-information tree, so that each tree node records the statement addresses (SAC values) and
 * status elements that belong to it. Each interface entry point first resolves the FLD model
 * objects it receives: node, wire, part, connection and reference. Nodes come from the tree's
 * GetOrCreateDINode, and the other objects come from the net store by UId, or by the connection
 * object itself. The resolved objects then go to helpers that switch on the node's FamilyType and
 * choose which look-at point's SAC goes into which StatementsVectorType slot of the node's
 * AwlStatements. A separate FBD-only pass first updates the tree from a given IFLDTree, then walks
 * it breadth-first and passes SACs from child-keyed look-at points up chains of A/O/X parents,
 * using each node's Visited flag as shared state. A negative SAC is treated throughout as "no
 * address" and is not added.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
    /// <summary>
    /// Classic-target implementation of ICopyDIFromNetToTree. It reads only from the net store and
    /// writes only into tree nodes. Every public path goes through the explicit interface members
    /// at the end of the class, which resolve the model objects before any copying happens.
    /// </summary>
    internal class CopyDIFromNetToTreeOnClassicTargetV12_0: ICopyDIFromNetToTree
    {
        /// <summary>
        /// Destination of all writes; GetOrCreateDINode may add new nodes to this tree, and the
        /// logic pass walks it from Root.
        /// </summary>
        private DebugInformationTreeClassicV12_0 m_DebugInformationTreeClassic;
        /// <summary>
        /// Source of wire, part, reference and connection debug information; looked up per call and
        /// never changed by this class.
        /// </summary>
        private DebugInformationNetClassicV12_0  m_DebugInformationNet;

        /// <summary>
        /// Both stores are required; a null argument throws ArgumentNullException naming that
        /// parameter, so the fields are non-null for the lifetime of the object.
        /// </summary>
        public CopyDIFromNetToTreeOnClassicTargetV12_0(DebugInformationTreeClassicV12_0 debugInformationTreeClassicV11_0,
                     DebugInformationNetClassicV12_0  debugInformationNet)
        {
            if (debugInformationTreeClassicV11_0 == null)
                throw new System.ArgumentNullException("debugInformationTreeClassicV11_0");
            if (debugInformationNet == null)
                throw new System.ArgumentNullException("debugInformationNet");

            m_DebugInformationTreeClassic = debugInformationTreeClassicV11_0;
            m_DebugInformationNet = debugInformationNet;
        }

        #region "GetDebugInformationObject"

        /// <summary>
        /// Does no null check of its own: the node is handed straight to the tree, and the result
        /// may be a freshly created node even when nothing is later copied into it.
        /// </summary>
        private DebugInformationNodeClassicV12_0 GetOrCreateDebugInformationNode(IFLDNode node)
        {
            return m_DebugInformationTreeClassic.GetOrCreateDINode(node);
        }

        /// <summary>
        /// A null wire yields null, which the CopyDIToNode overloads read as "nothing to copy" and
        /// skip without failing; otherwise the net store is searched by the wire's UId.
        /// </summary>
        private DebugInformationWireV12_0 GetDebugInformationWire(IFLDWire wire)
        {
            if (wire == null)
                return null;
            return m_DebugInformationNet.GetDebugInformationWire(wire.UId);
        }

        /// <summary>
        /// Same null-in, null-out rule as the wire lookup, keyed by the part's UId; the part
        /// overloads additionally require ValidForClassicTargets before using the result.
        /// </summary>
        private DebugInformationPartClassicV12_0 GetDebugInformationPart(IFLDPart part)
        {
            if (part == null)
                return null;
            return m_DebugInformationNet.GetDebugInformationPart(part.UId);
        }

        /// <summary>
        /// Null reference yields null so the operand step is skipped; otherwise lookup by the
        /// reference's UId.
        /// </summary>
        private DebugInformationReferenceV12_0 GetDebugInformationReference(IFLDReference reference)
        {
            if (reference == null)
                return null;
            return m_DebugInformationNet.GetDebugInformationReference(reference.UId);
        }

        /// <summary>
        /// Unlike the other lookups, the net store is queried with the connection object itself
        /// rather than its UId.
        /// </summary>
        private DebugInformationConnectionClassicV12_0 GetDebugInformationConnection(IFLDPartConnection connection)
        {
            if (connection == null)
                return null;
            return m_DebugInformationNet.GetDebugInformationConnection(connection);
        }

        #endregion

        #region "CopyDIToNode"

        #region "Helper Methods"

        /// <summary>
        /// A null node is ignored silently, which lets callers pass lookup results without their
        /// own checks; callers here check for a non-negative SAC before calling, with the
        /// exceptions noted below.
        /// </summary>
        private void AddSAC(DebugInformationNodeClassicV12_0 node, StatementsVectorType type, long sac)
        {
            if (node != null)
                node.AwlStatements.AddSAC(type, sac);
        }

        /// <summary>
        /// Stores a whole FLD element under the given vector slot rather than a single SAC; used by
        /// CallBox nodes, whose status spans several look-at points.
        /// </summary>
        private void AddFldStatusDI(DebugInformationNodeClassicV12_0 node, 
                                   StatementsVectorType type,
                                   DebugInformationFLDClassicV12_0 diElement)
        {
            if (node != null)
            {
                node.AwlStatements.AddFldStatusDI(type, diElement);
            }
        }

        #endregion

        #region "CopyDIToNode - Wire"

        /// <summary>
        /// Chooses the slot by family: CounterCoil, SuperCoil and SuperCoilUnconditional put the
        /// wire's status SAC into Part2; TriggerContact puts it into Operand; Coil, Return, Mcr,
        /// FcCoil, OpenCoil and GraphSupervisionCoil get nothing from the wire; any other family
        /// gets Part only when its gate type is Tab. For example, a CounterCoil whose wire status
        /// SAC is 40 gets 40 in Part2, and one with SAC -1 gets nothing. Always returns true.
        /// </summary>
        private bool CopyWireDIToNode(DebugInformationNodeClassicV12_0 node,
                    DebugInformationWireV12_0 wire)
        {
            switch (node.FamilyType)
            {
                case FamilyType.CounterCoil:
                case FamilyType.SuperCoil:
                case FamilyType.SuperCoilUnconditional:
                    // The wire element must exist, be valid, have a status look-at point and carry
                    // a non-negative SAC before anything is added.
                    if ((wire.FldDIElementClassic != null) && wire.FldDIElementClassic.IsValid
                        && (wire.FldDIElementClassic.GetLookAtPointStatus() != null)
                        && (wire.FldDIElementClassic.GetLookAtPointStatus().SAC >= 0))
                    {
                        this.AddSAC(node, StatementsVectorType.Part2, wire.FldDIElementClassic.GetLookAtPointStatus().SAC);
                    }
                    break;

                case FamilyType.TriggerContact:
                    if ((wire.FldDIElementClassic != null) && wire.FldDIElementClassic.IsValid
                    && (wire.FldDIElementClassic.GetLookAtPointStatus() != null))
                    {
                        // For a trigger contact, a child entry under the contact key takes
                        // precedence over the wire's own status SAC; the wire's SAC is used only
                        // when that child key is absent and the SAC is non-negative.
                        if (wire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyContact()))
                        {
                            //current
                            this.AddSAC(node, StatementsVectorType.Operand, wire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyContact()].SAC);
                        }
                        else if (wire.FldDIElementClassic.GetLookAtPointStatus().SAC >= 0)
                        {
                            this.AddSAC(node, StatementsVectorType.Operand, wire.FldDIElementClassic.GetLookAtPointStatus().SAC);
                        }
                    }
                    break;
                // These families take their addresses from the part or operand instead, so the
                // wire step leaves them untouched.
                case FamilyType.Coil:
                case FamilyType.Return:
                case FamilyType.Mcr:
                case FamilyType.FcCoil:
                case FamilyType.OpenCoil:
                case FamilyType.GraphSupervisionCoil:
                    break;
                default:
                    // Of all remaining families, only nodes whose gate type is Tab receive the
                    // wire SAC, and they receive it in the Part slot.
                    if (((node.GateType == GateTypeInternal.Tab)) &&
                        ((wire.FldDIElementClassic != null) && wire.FldDIElementClassic.IsValid)
                         && ((wire.FldDIElementClassic.GetLookAtPointStatus() != null)
                             && (wire.FldDIElementClassic.GetLookAtPointStatus().SAC >= 0)))
                    {
                        this.AddSAC(node, StatementsVectorType.Part, wire.FldDIElementClassic.GetLookAtPointStatus().SAC);
                    }
                    break;
            }

            return true;
        }

        #endregion

        #region "CopyDIToNode - Operand"

        /// <summary>
        /// Timer and Counter nodes put the operand's status SAC into Operand, while Contact nodes
        /// put it into Part; every other family ignores the operand. Each write needs a valid
        /// element with a status point and a non-negative SAC. Always returns true.
        /// </summary>
        private bool CopyOperandDIToNode(DebugInformationNodeClassicV12_0 node,
                   DebugInformationReferenceV12_0 operand)
        {
            switch (node.FamilyType)
            {
                case FamilyType.Timer:
                case FamilyType.Counter:
                    if ((operand.FldDIElementClassic != null) && operand.FldDIElementClassic.IsValid
                        && (operand.FldDIElementClassic.GetLookAtPointStatus() != null)
                        && (operand.FldDIElementClassic.GetLookAtPointStatus().SAC >= 0))
                    {
                        this.AddSAC(node, StatementsVectorType.Operand, operand.FldDIElementClassic.GetLookAtPointStatus().SAC);
                    }
                    break;
                case FamilyType.Contact:
                    if ((operand.FldDIElementClassic != null) && operand.FldDIElementClassic.IsValid
                        && (operand.FldDIElementClassic.GetLookAtPointStatus() != null)
                        && (operand.FldDIElementClassic.GetLookAtPointStatus().SAC >= 0))
                    {
                        this.AddSAC(node, StatementsVectorType.Part, operand.FldDIElementClassic.GetLookAtPointStatus().SAC);
                    }
                    break;
                default:
                    break;
            }

            return true;
        }
        #endregion

        #region "CopyDIToNode - Negated-Connection"

        /// <summary>
        /// Writes a Negation SAC. Logic, FlipFlop and TriggerBox nodes read it from the
        /// connection's wire. Any other family qualifies only when it is a Wire gate-type node that
        /// is itself Negated. Example: a wire with three connections and a negation child whose SAC
        /// is 12 gives Negation 12. A two-connection wire with a valid status SAC of 7 gives 7. A
        /// SAC left at -1 adds nothing. Always returns true.
        /// </summary>
        private bool CopyNegatedConnectionDIToNode(DebugInformationNodeClassicV12_0 node,
                                  DebugInformationConnectionClassicV12_0 negatedConnection)
        {
            switch (node.FamilyType)
            {
                case FamilyType.Logic:
                case FamilyType.FlipFlop:
                case FamilyType.TriggerBox:
                    {
                        // Starts at -1 so that when neither source applies, the non-negative check
                        // below suppresses the write.
                        long sac = -1;
                        DebugInformationWireV12_0 wire = negatedConnection.DebugInformationWire;
                        if (wire != null)
                        {
                            // A wire fanning out to more than two connections can carry a separate
                            // negation child look-at point, and that child's SAC is preferred;
                            // with two or fewer connections only the wire's own status SAC is
                            // considered.
                            if ((wire.DebugInformationConnections.Length > 2)
                               && (wire.FldDIElementClassic != null) && (wire.FldDIElementClassic.GetLookAtPointStatus() != null)
                               && (wire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyNegation()))
                                && wire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyNegation()] != null)
                            {
                                sac = wire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyNegation()].SAC;
                            }
                            else if ((wire.FldDIElementClassic != null) && wire.FldDIElementClassic.IsValid
                                     && (wire.FldDIElementClassic.GetLookAtPointStatus() != null))
                            {
                                sac = wire.FldDIElementClassic.GetLookAtPointStatus().SAC;
                            }
                            if (sac >= 0)
                            {
                                this.AddSAC(node, StatementsVectorType.Negation, sac);
                            }
                        }
                    }
                    break;
                default:
                    // For the remaining families, only a negated node of gate type Wire gets an
                    // address here; anything else falls through unchanged.
                    if (node.GateType == GateTypeInternal.Wire)
                    {
                        if (negatedConnection != null)
                        {
                            if (node.Negated)
                            {
                                long sac = -1;
                                DebugInformationConnectionClassicV12_0 cnx = negatedConnection;
                                if (cnx != null)
                                {
                                    DebugInformationPartClassicV12_0 part = cnx.DebugInformationPart;
                                    DebugInformationWireV12_0 wire = cnx.DebugInformationWire;
                                    // First choice is the part's child entry keyed by this
                                    // connection's pin UId, so each negated input pin of a part
                                    // can have its own address.
                                    if ((part != null) && (part.FldDIElementClassic != null)
                                       && (part.FldDIElementClassic.GetLookAtPointStatus() != null)
                                       && (part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyPinID(cnx.UId)))
                                        && part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyPinID(cnx.UId)] != null)
                                    {
                                        sac = part.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyPinID(cnx.UId)].SAC;
                                    }
                                    else
                                        if ((wire != null) && (wire.DebugInformationConnections.Length > 2)
                                              && (part != null) && (wire.FldDIElementClassic != null)
                                              && (wire.FldDIElementClassic.GetLookAtPointStatus() != null)
                                              && (wire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyUId(part.UId)))
                                              && wire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyUId(part.UId)] != null)
                                    {
                                            sac = wire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyUId(part.UId)].SAC;
                                         }

                                         if (sac >= 0)
                                    {
                                        this.AddSAC(node, StatementsVectorType.Negation, sac);
                                    }
                                }
                            }
                        }
                    }
                    break;
            }

            return true;
        }
        #endregion

        #region "CopyDIToNode - Part"

        /// <summary>
        /// Chooses slots for a part's look-at points by family. Slots include Part, Part2, Jump,
        /// Jump2, Negation, or a whole FLD element for CallBox. Every branch requires the part's
        /// FLD element to exist and be valid. Families not listed fall to the default, which
        /// handles only negated Wire nodes. Always returns true.
        /// </summary>
        private bool CopyPartDIToNode(DebugInformationNodeClassicV12_0 node, DebugInformationPartClassicV12_0 part)
        {
            switch (node.FamilyType)
            {
                // For Mcr, FcCoil and OpenCoil the age look-at point is used instead of status.
                // Its SAC goes to Jump when the gate type is FcCoil and to Part otherwise. The
                // jump look-at point always goes to Jump, so an FcCoil can end up with two Jump
                // entries.
                case FamilyType.Mcr:
                case FamilyType.FcCoil:
                case FamilyType.OpenCoil:
                    if ((part.FldDIElementClassic != null) && part.FldDIElementClassic.IsValid)
                    {
                        if (node.GateType == GateTypeInternal.FcCoil)
                        {
                            if (part.FldDIElementClassic.GetLookAtPointAge() != null)
                            {
                                if (part.FldDIElementClassic.GetLookAtPointAge().SAC >= 0)
                                    this.AddSAC(node, StatementsVectorType.Jump, part.FldDIElementClassic.GetLookAtPointAge().SAC);
                            }
                            if ((part.FldDIElementClassic.GetLookAtPointJump() != null) && (part.FldDIElementClassic.GetLookAtPointJump().SAC >= 0))
                                this.AddSAC(node, StatementsVectorType.Jump, part.FldDIElementClassic.GetLookAtPointJump().SAC);
                        }
                        else
                        {
                            if (part.FldDIElementClassic.GetLookAtPointAge() != null)
                            {
                                if (part.FldDIElementClassic.GetLookAtPointAge().SAC >= 0)
                                    this.AddSAC(node, StatementsVectorType.Part, part.FldDIElementClassic.GetLookAtPointAge().SAC);
                            }
                            if ((part.FldDIElementClassic.GetLookAtPointJump() != null) && (part.FldDIElementClassic.GetLookAtPointJump().SAC >= 0))
                                this.AddSAC(node, StatementsVectorType.Jump, part.FldDIElementClassic.GetLookAtPointJump().SAC);
                        }
                    }
                    break;

                // Nothing is written for Negation parts here even when valid.
                case FamilyType.Negation:
                        if ((part.FldDIElementClassic != null) && part.FldDIElementClassic.IsValid)
                        {
                            // THis is part dependent so added SAC  in Part wire DI
                        }
                        break;
                // Status SAC goes to Part when non-negative. The jump point's SAC is added to Jump
                // whenever that point exists.
                case FamilyType.Jump:
                case FamilyType.JumpNot:
                    if ((part.FldDIElementClassic != null) && part.FldDIElementClassic.IsValid)
                    {
                        if ((part.FldDIElementClassic.GetLookAtPointStatus() != null) && (part.FldDIElementClassic.GetLookAtPointStatus().SAC >= 0))
                        {
                            this.AddSAC(node, StatementsVectorType.Part, part.FldDIElementClassic.GetLookAtPointStatus().SAC);
                        }

                        if (part.FldDIElementClassic.GetLookAtPointJump() != null)
                        {
                            this.AddSAC(node, StatementsVectorType.Jump, part.FldDIElementClassic.GetLookAtPointJump().SAC);
                        }
                    }
                    break;

                // Status goes to Part and the single-step-into breakpoint point goes to Part2,
                // each only with a non-negative SAC.
                case FamilyType.Return:
                case FamilyType.GraphSupervisionCoil:
                    if ((part.FldDIElementClassic != null) && part.FldDIElementClassic.IsValid)
                    {
                        if ((part.FldDIElementClassic.GetLookAtPointStatus() != null) && (part.FldDIElementClassic.GetLookAtPointStatus().SAC >= 0))
                        {
                            this.AddSAC(node, StatementsVectorType.Part, part.FldDIElementClassic.GetLookAtPointStatus().SAC);
                        }

                        if ((part.FldDIElementClassic.GetLookAtPointSingleStepIntoBreakPoint() != null) && (part.FldDIElementClassic.GetLookAtPointSingleStepIntoBreakPoint().SAC >= 0))
                        {
                            this.AddSAC(node, StatementsVectorType.Part2, part.FldDIElementClassic.GetLookAtPointSingleStepIntoBreakPoint().SAC);
                        }
                    }
                    break;

                // For this broad group the status SAC goes to Part, with age as the fallback. For
                // example, status SAC -1 and age SAC 30 give Part 30; status 5 and age 30 give
                // only Part 5. Jump and a second jump point are handled independently of that
                // choice.
                case FamilyType.Logic:
                case FamilyType.FlipFlop:
                case FamilyType.Timer:
                case FamilyType.Counter:
                case FamilyType.Move:
                case FamilyType.Unary:
                case FamilyType.Max_Len:
                case FamilyType.Convert:
                case FamilyType.Binary:
                case FamilyType.BinaryExpt:
                case FamilyType.BinaryFixedIN2:
                case FamilyType.BinaryNoTemplates:
                case FamilyType.Compare:
                case FamilyType.TriggerBox:
                case FamilyType.TriggerContact:
                case FamilyType.Contact:
                case FamilyType.Coil:
                case FamilyType.CounterCoil:
                case FamilyType.SuperCoil:
                case FamilyType.SuperCoilIECTimer:
                case FamilyType.SuperCoilUnconditional:
                case FamilyType.Save:
                case FamilyType.McrOpen:
                case FamilyType.Flag:
                case FamilyType.ExtensibleInput:
                    if ((part.FldDIElementClassic != null) && part.FldDIElementClassic.IsValid)
                    {
                        if ((part.FldDIElementClassic.GetLookAtPointStatus() != null) && (part.FldDIElementClassic.GetLookAtPointStatus().SAC >= 0))
                        {
                            this.AddSAC(node, StatementsVectorType.Part, part.FldDIElementClassic.GetLookAtPointStatus().SAC);
                        }
                        else if ((part.FldDIElementClassic.GetLookAtPointAge() != null) && (part.FldDIElementClassic.GetLookAtPointAge().SAC >= 0))
                        {
                            this.AddSAC(node, StatementsVectorType.Part, part.FldDIElementClassic.GetLookAtPointAge().SAC);
                        }

                        if ((part.FldDIElementClassic.GetLookAtPointJump() != null) && (part.FldDIElementClassic.GetLookAtPointJump().SAC >= 0))
                        {
                            this.AddSAC(node, StatementsVectorType.Jump, part.FldDIElementClassic.GetLookAtPointJump().SAC);
                        }

                        // Jump2
                        DebugInformationFLDClassicV12_0.LookAtPoint lookAtPointJump2;
                        // The second jump point has no dedicated getter, so it is found with the
                        // key from GetLookAtKeyJump(2); TryGetValue leaves the slot empty when the
                        // part has no such point instead of throwing.
                        if (part.FldDIElementClassic.LookAtPoints.TryGetValue(part.FldDIElementClassic.GetLookAtKeyJump(2), out lookAtPointJump2) && (lookAtPointJump2.SAC >= 0))
                        {
                            this.AddSAC(node, StatementsVectorType.Jump2, lookAtPointJump2.SAC);
                        }
                    }
                    break;

                // A CallBox stores complete FLD elements rather than single SACs. The root node
                // stores under Part and any child node stores under Part2.
                case FamilyType.CallBox:
                    if ((part.FldDIElementClassic != null) && part.FldDIElementClassic.IsValid)
                    {
                        //any one being EN then in enough to say this CallBox was Valid
                        StatementsVectorType vector = StatementsVectorType.Part;
                        if (!node.IsRoot())  //child node
                        {
                            vector = StatementsVectorType.Part2;
                        }
                        // A newly created element is filled via CopyDIInfoTo and stored, so the
                        // node holds its own element object rather than the part's
                        // FldDIElementClassic.
                        DebugInformationFLDClassicV12_0 diFLD = new DebugInformationFLDClassicV12_0(-1);
                        part.FldDIElementClassic.CopyDIInfoTo(diFLD, false);
                        this.AddFldStatusDI(node, vector, diFLD);
                        // When the EN attribute is explicitly false and the node's tree reference
                        // carries a valid FLD element, that reference's information is also
                        // stored, copied into a new element, under Operand.
                        if ((node.PartAttributes.EN.HasValue) && (!node.PartAttributes.EN.Value)
                            && (node.TreeReference != null) && (node.TreeReference.DebugInformationFLDRef != null)
                            && (node.TreeReference.DebugInformationFLDRef.FldDIElementClassic != null)
                            && node.TreeReference.DebugInformationFLDRef.FldDIElementClassic.IsValid)
                        {
                            //taking from the reference that is the actual EN when callbox EN is disconnected (design)
                            DebugInformationFLDClassicV12_0 diFLDOperand = new DebugInformationFLDClassicV12_0(-1);
                            node.TreeReference.DebugInformationFLDRef.FldDIElementClassic.CopyDIInfoTo(diFLDOperand, false);
                            this.AddFldStatusDI(node, StatementsVectorType.Operand, diFLDOperand);
                        }
                    }
                    break;

                // Joker nodes never receive part information.
                case FamilyType.Joker:
                    break;

                // These families share the default rule: only a Negated node of gate type Wire
                // gets the part's status SAC, and it goes into Negation rather than Part.
                case FamilyType.S_Move:
                case FamilyType.TriggerCoil:
                case FamilyType.ReturnValue:
                case FamilyType.Select:
                case FamilyType.Mux:
                case FamilyType.Range:
                case FamilyType.FieldRead:
                case FamilyType.FieldWrite:
                case FamilyType.ABCOutScale:
                case FamilyType.ABCOutNorm:
                case FamilyType.ABCOut:
                case FamilyType.ABCDOut:
                case FamilyType.OK:
                case FamilyType.Inc:
                case FamilyType.ExtensibleOutput:
                default:
                    if ((node.GateType == GateTypeInternal.Wire) && (part.FldDIElementClassic != null)
                       && part.FldDIElementClassic.IsValid && node.Negated
                       && (part.FldDIElementClassic.GetLookAtPointStatus() != null)
                       && (part.FldDIElementClassic.GetLookAtPointStatus().SAC >= 0))
                    {
                        this.AddSAC(node, StatementsVectorType.Negation, part.FldDIElementClassic.GetLookAtPointStatus().SAC);
                    }
                    break;
            }

            return true;
        }
        #endregion

        #region "CopyDIToNode"


        /// <summary>
        /// Each single-source overload returns false only for a null node; a null source returns
        /// true, meaning there was nothing to copy rather than a failure.
        /// </summary>
        private bool CopyDIToNode(DebugInformationNodeClassicV12_0 node,
                                  DebugInformationWireV12_0 wire)
        {
            if (node == null)
                return false;
            if (wire != null)
            {
                return this.CopyWireDIToNode(node, wire);
            }
            return true;
        }

        /// <summary>
        /// A part that exists but is not ValidForClassicTargets is skipped and still reports true.
        /// </summary>
        private bool CopyDIToNode(DebugInformationNodeClassicV12_0 node,
                                  DebugInformationPartClassicV12_0 part)
        {
            if (node == null)
                return false;
            if ((part != null) && part.ValidForClassicTargets())
            {
                return this.CopyPartDIToNode(node,part);
            }
            return true;
        }


        /// <summary>
        /// Guarantees the negated-connection helper is never reached with a null connection, which
        /// its first branch relies on when it reads DebugInformationWire.
        /// </summary>
        private bool CopyDIToNode(DebugInformationNodeClassicV12_0 node,
                                  DebugInformationConnectionClassicV12_0 negatedConnection)
        {
            if (node == null)
                return false;
            if (negatedConnection != null)
            {
                return this.CopyNegatedConnectionDIToNode(node, negatedConnection);
            }
            return true;
        }

        /// <summary>
        /// Same contract as the other single-source overloads, for operands.
        /// </summary>
        private bool CopyDIToNode(DebugInformationNodeClassicV12_0 node,
                                  DebugInformationReferenceV12_0 operand)
        {
            if (node == null)
                return false;
            if (operand != null)
            {
                return this.CopyOperandDIToNode(node, operand);
            }
            return true;
        }

        /// <summary>
        /// Applies every non-null source in the fixed order wire, operand, negated connection,
        /// part, which fixes the order in which SACs are added to the node's vectors. Each helper
        /// call is written before "&amp;&amp; retVal", so it runs even after an earlier step
        /// returned false. Since each helper ends by returning true, false comes back only for a
        /// null node.
        /// </summary>
        private bool CopyDIToNode(DebugInformationNodeClassicV12_0 node,
          DebugInformationWireV12_0 wire,
          DebugInformationPartClassicV12_0 part,
          DebugInformationConnectionClassicV12_0 negatedConnection,
          DebugInformationReferenceV12_0 operand)
        {
            bool retVal = true;
            if (node == null)
                return false;
            if (wire != null)
            {
                retVal = this.CopyWireDIToNode(node, wire) && retVal;
            }

            if (operand != null)
            {
                retVal = this.CopyOperandDIToNode(node, operand) && retVal;
            }
            if (negatedConnection != null)
            {
                retVal = this.CopyNegatedConnectionDIToNode(node, negatedConnection) && retVal;
            }
            if ((part != null) && part.ValidForClassicTargets())
            {
                retVal = this.CopyPartDIToNode(node, part) && retVal;
            }

            return retVal;
        }
        #endregion

        #region "CopyDIToNode - LogicGateChild"

        /// <summary>
        /// FBD-only pass that gives A/O/X logic nodes their Part SAC from child-keyed look-at
        /// points. Each chain starts at a non-Logic node (a contact or a part/TabOperand) and
        /// climbs through parents as long as a matching child entry exists. Returns true unless an
        /// unexpected parent gate type makes the part branch throw NetException.
        /// </summary>
        private bool CopyLogicChildDIToNode()
        {
            bool retVal = true;
            if (this.m_DebugInformationTreeClassic == null || this.m_DebugInformationTreeClassic.Root == null)
                return retVal;

            //only for FBDClassic
            if (this.m_DebugInformationTreeClassic.GetProgrammingLanguageForDebugInfo() != ProgrammingLanguage.FBD)
                return retVal;

            // Breadth-first walk using a List as queue: children are linked through First and
            // Right, and Remove drops the node just taken from index 0, which is its first
            // occurrence.
            IList<DebugInformationNodeClassicV12_0> logicNodeList = new List<DebugInformationNodeClassicV12_0>();
            if (this.m_DebugInformationTreeClassic.Root != null)
            {
                List<DebugInformationNodeClassicV12_0> queue = new List<DebugInformationNodeClassicV12_0>();
                queue.Add(this.m_DebugInformationTreeClassic.Root);

                while (queue.Count != 0)
                {
                    DebugInformationNodeClassicV12_0 node = queue[0];
                    queue.Remove(node);

                    if (node.GateType == GateTypeInternal.Logic)
                    {
                        logicNodeList.Add(node);
                    }

                    for (DebugInformationNodeClassicV12_0 c = node.First; c != null; c = c.Right)
                    {
                        queue.Add(c);
                    }
                }
            }

            if ((logicNodeList == null) || (logicNodeList.Count == 0))
                return retVal;

            // Clearing Visited first makes the skip test below depend only on marks set during
            // this pass.
            foreach (DebugInformationNodeClassicV12_0 logicNode in logicNodeList)
            {
                logicNode.Visited = false;
            }

            // Each unvisited logic node starts one chain; nodes already reached by an earlier
            // chain's upward climb are skipped so their SAC is not added twice.
            foreach (DebugInformationNodeClassicV12_0 logicNode in logicNodeList)
            {
                if (logicNode.Visited)
                    continue;

                DebugInformationNodeClassicV12_0 node;

                //update upto  logic node
                for (node = logicNode; node != null; node = node.Last)
                {
                    if (node.FamilyType == FamilyType.Logic)
                    {
                        node.Visited = true;
                    }
                    else
                    {
                        break;
                    }
                }

                if (node == null)
                    continue;

                DebugInformationFLDClassicV12_0 diFLD = null;

                switch (node.FamilyType)
                {
                    // For a contact, the operand's status point holds one child entry per
                    // enclosing logic kind, and the entry matching the parent's gate type (A, O or
                    // X) is taken; any other parent gate type leaves no entry and the chain ends.
                    case FamilyType.Contact:
                        {
                            //is Operand update only if there is multiple(processed from left to right) logic A/O/X combo
                            DebugInformationTreeReferenceClassicV12_0 reference = node.TreeReference;
                            if ((reference != null) && reference.DebugInformationFLDRef != null && reference.DebugInformationFLDRef.FldDIElementClassic != null)
                            {
                                DebugInformationFLDClassicV12_0 diOperand = reference.DebugInformationFLDRef.FldDIElementClassic;
                                if ((diOperand.GetLookAtPointStatus() != null) && (diOperand.GetLookAtPointStatus().ChildDebugInformation.Count > 0))
                                {
                                    //Operand->Logic(currentNode)->GateType->GateType
                                    //Test scenario
                                    // one logic A followed by another one "good"
                                    // one logic A followed by another 2 consequitive logic for example A *A+ O X is 1 to 1 "BAD"
                                    //only keep the uid in ChildDebugInformation part corresponding to the logicNode.Parent.GateType

                                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = null;
                                    switch (node.Parent.GateType)
                                    {
                                        case GateTypeInternal.A:
                                            if (diOperand.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicA()))
                                            {
                                                lookAtPoint = diOperand.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyLogicA()];
                                            }
                                            break;
                                        case GateTypeInternal.O:
                                            if (diOperand.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicO()))
                                            {
                                                lookAtPoint = diOperand.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyLogicO()];
                                            }
                                            break;
                                        case GateTypeInternal.X:
                                            if (diOperand.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyLogicX()))
                                            {
                                                lookAtPoint = diOperand.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyLogicX()];
                                            }
                                            break;
                                        default:
                                            string error = node.Parent.GateType.ToString();
                                            break;
                                    }

                                    // The found child look-at point is re-keyed as the status
                                    // point of a new element so the climbing loop can read it
                                    // through GetLookAtPointStatus. Its Keys are cleared and
                                    // replaced in place, so the object keeps the new key wherever
                                    // else it is held.
                                    if (lookAtPoint != null)
                                    {
                                        diFLD = new DebugInformationFLDClassicV12_0(-1);
                                        lookAtPoint.Keys.Clear();
                                        lookAtPoint.Keys.Add(diFLD.GetLookAtKeyStatus());
                                        diFLD.LookAtPoints.Add(lookAtPoint);
                                    }
                                }
                            }
                            break;
                        }
                    default:
                        {
                            //need to update node with SAC for Logic gate, either from left.Tab or right.Part
                            if (node.GateType == GateTypeInternal.TabOperand)
                            {
                                //directly from tabOperand
                                DebugInformationWireV12_0 diWire = node.FldParts.WireSelector(FldPartsVectorType.PartWire);
                                // find the child key for nodes in and logic node  (Tab_Operand-Logic)Logic and taking DI from Part
                                DebugInformationFLDClassicV12_0.ChildKeyBase key = null;
                                if (node.Parent.Wire != null)
                                {
                                    IFLDPartConnection cnx = node.Parent.Wire.Connections[0].AsPartConnection;
                                    if ((cnx != null) && (cnx.Part != null))
                                    {
                                        key = DebugInformationFLDClassicV12_0.GetChildKeyUId(cnx.Part.UId);
                                    }
                                }

                                if ((key != null) && (diWire.FldDIElementClassic != null)
                                   && (diWire.FldDIElementClassic.GetLookAtPointStatus() != null)
                                   && diWire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(key))
                                {
                                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = diWire.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation[key];
                                    diFLD = new DebugInformationFLDClassicV12_0();
                                    lookAtPoint.Keys.Clear();
                                    lookAtPoint.Keys.Add(diFLD.GetLookAtKeyStatus());
                                    diFLD.LookAtPoints.Add(lookAtPoint);
                                }
                            }
                            else
                            {
                                //right (part)
                                DebugInformationPartClassicV12_0 diPart = node.FldParts.PartSelector(FldPartsVectorType.PartWire);
                                if ((diPart != null) && (diPart.FldDIElementClassic != null)
                                      && (diPart.FldDIElementClassic.GetLookAtPointStatus() != null)
                                      && (diPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Count > 0))
                                {
                                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = null;
                                    switch (node.Parent.GateType)
                                    {
                                        case GateTypeInternal.A:
                                            if (!diPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicA(), out lookAtPoint))
                                            {
                                                lookAtPoint = null;
                                                diFLD = null;
                                            }
                                            break;
                                        case GateTypeInternal.O:
                                            if (!diPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicO(), out lookAtPoint))
                                            {
                                                lookAtPoint = null;
                                                diFLD = null;
                                            }
                                            break;
                                        case GateTypeInternal.X:
                                            if (!diPart.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicX(), out lookAtPoint))
                                            {
                                                lookAtPoint = null;
                                                diFLD = null;
                                            }
                                            break;
                                        default:
                                            string error = node.Parent.GateType.ToString();
                                            throw new DOL.NetException();
                                    }

                                    if (lookAtPoint != null)
                                    {
                                        diFLD = new DebugInformationFLDClassicV12_0();
                                        lookAtPoint.Keys.Clear();
                                        lookAtPoint.Keys.Add(diFLD.GetLookAtKeyStatus());
                                        diFLD.LookAtPoints.Add(lookAtPoint);
                                    }
                                }
                            }
                            break;
                        }
                }

                // Climbing step, one level per loop: the current element's status SAC is added to
                // the parent's Part slot and that parent is marked visited. Then the next element
                // is taken from the child entry keyed by the next parent's gate type. Example:
                // contact → A → O → coil. The contact's A child has SAC 10, which gives A Part 10.
                // A's element has an O child with SAC 11, which gives O Part 11. The coil's gate
                // type matches no key, so the climb stops there.
                node = node.Parent; //start traversing using parent
                while ((diFLD != null) && (node != null))
                {
                    if (diFLD.IsValid && diFLD.GetLookAtPointStatus() != null)
                    {
                        if (diFLD.GetLookAtPointStatus().SAC >= 0)
                            node.AwlStatements.AddSAC(Siemens.Welrator.Lang.FLDiagram.DebugInfo.StatementsVectorType.Part, diFLD.GetLookAtPointStatus().SAC);
                    }
                    // Marking parents visited matters because they are logic nodes in
                    // logicNodeList; without it the outer loop would start a new chain from them.
                    node.Visited = true;
                    node = node.Parent;

                    // find the UID part in a generic fashion
                    if (node == null)
                    {
                        diFLD = null;
                    }
                    else
                    {
                        DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = null;
                        switch (node.GateType)
                        {
                            case GateTypeInternal.A:
                                if (!diFLD.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicA(), out lookAtPoint))
                                {
                                    lookAtPoint = null;
                                    diFLD = null;
                                }
                                break;
                            case GateTypeInternal.O:
                                if (!diFLD.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicO(), out lookAtPoint))
                                {
                                    lookAtPoint = null;
                                    diFLD = null;
                                }
                                break;
                            case GateTypeInternal.X:
                                if (!diFLD.GetLookAtPointStatus().ChildDebugInformation.TryGetValue(DebugInformationFLDClassicV12_0.GetChildKeyLogicX(), out lookAtPoint))
                                {
                                    lookAtPoint = null;
                                    diFLD = null;
                                }
                                break;
                            default:
                                // Any gate type other than A, O or X ends the climb, whether or
                                // not the element still has child entries.
                                if ((diFLD.GetLookAtPointStatus() != null) && (diFLD.GetLookAtPointStatus().ChildDebugInformation.Count == 0))
                                {
                                    diFLD = null;
                                }
                                else
                                {
                                    string error = node.GateType.ToString();
                                    diFLD = null;
                                }
                                break;
                        }

                        // Same in-place re-keying as at the chain start, so the next iteration
                        // reads the child entry as a status point.
                        if (lookAtPoint != null)
                        {
                            diFLD = new DebugInformationFLDClassicV12_0();
                            lookAtPoint.Keys.Clear();
                            lookAtPoint.Keys.Add(diFLD.GetLookAtKeyStatus());
                            diFLD.LookAtPoints.Add(lookAtPoint);
                        }
                    }
                }
            }

            return retVal;
        }
        #endregion

        #region "CopyDIToNode - When Compile/Ref/Del/Resequence/Rename Chnages Nets and We have to carry the DI to other nets"

        /// <summary>
        /// Moves a Negation SAC from a node onto the AND node inserted above it. Example: son
        /// Negation 25 → the AND gets 25 and the son's Negation tag is removed, so the address
        /// exists on one node only. The son's DebugInformationTwo is reset even when there was
        /// nothing to move. Null arguments throw.
        /// </summary>
        private bool CopyDIToNode_GetInsertedAnd_TransferNegation(DebugInformationNodeClassicV12_0 and, DebugInformationNodeClassicV12_0 sonNode)
        {
            if (and == null)
                throw new System.ArgumentNullException("and");
            if (sonNode == null)
                throw new System.ArgumentNullException("sonNode");

            bool retVal = true;

            long sac = sonNode.AwlStatements.GetSAC(StatementsVectorType.Negation);
            if (sac >= 0)
            {
                and.AwlStatements.AddSAC(StatementsVectorType.Negation, sac);
                sonNode.AwlStatements.RemoveTag(StatementsVectorType.Negation);
            }

            sonNode.DebugInformationTwo.Reset();//make valid false

            return retVal;
        }

        /// <summary>
        /// Copies the contact's Part SAC onto the newly created AND node. Unlike the negation
        /// transfer, the contact keeps its own entry, so both nodes then hold the same address. A
        /// negative SAC copies nothing; null arguments throw.
        /// </summary>
        private bool CopyDIToNode_ContactToNode_ANDAndContactNodeCreated(DebugInformationNodeClassicV12_0 contactNode,
                 DebugInformationNodeClassicV12_0 andNode)
        {
            if (contactNode == null)
                throw new System.ArgumentNullException("contactNode");
            if (andNode == null)
                throw new System.ArgumentNullException("andNode");

            bool retVal = true;

            long sac = contactNode.AwlStatements.GetSAC(StatementsVectorType.Part);
            if (sac >= 0)
            {
                andNode.AwlStatements.AddSAC(StatementsVectorType.Part, sac);
            }


            return retVal;
        }
        
        #endregion

        #endregion

        #region "ICopyDI"

        /// <summary>
        /// The tree must be brought up to date with the given IFLDTree before the walk, since the
        /// pass reads Root and parent/child links from the debug-information tree only.
        /// </summary>
        bool ICopyDIFromNetToTree.CopyLogicChildDIToNode(IFLDTree tree)
        {
            this.m_DebugInformationTreeClassic.UpdateTree(tree);
            return this.CopyLogicChildDIToNode();
        }

        /// <summary>
        /// Resolves all five model objects before copying; null or unknown wire, part, connection
        /// or reference become null and that step is skipped. The node is created in the tree even
        /// if nothing is copied.
        /// </summary>
        bool ICopyDIFromNetToTree.CopyDIToNode(IFLDNode node, IFLDWire wire, IFLDPart part,
                            IFLDPartConnection negatedConnection, IFLDReference operand)
        {
            return this.CopyDIToNode(GetOrCreateDebugInformationNode(node), GetDebugInformationWire(wire),
                                             GetDebugInformationPart(part), GetDebugInformationConnection(negatedConnection),
                                             GetDebugInformationReference(operand));
        }

        /// <summary>
        /// Negated-connection-only path; the connection is resolved through the net store by the
        /// connection object itself.
        /// </summary>
        bool ICopyDIFromNetToTree.CopyDIToNode(IFLDNode node, IFLDPartConnection negatedConnection)
        {
            return this.CopyDIToNode(GetOrCreateDebugInformationNode(node), 
                                                         GetDebugInformationConnection(negatedConnection));
        }

        /// <summary>
        /// Part-only path; the part must still pass ValidForClassicTargets after resolution.
        /// </summary>
        bool ICopyDIFromNetToTree.CopyDIToNode(IFLDNode node, IFLDPart part)
        {
            return this.CopyDIToNode(GetOrCreateDebugInformationNode(node), GetDebugInformationPart(part));
        }

        /// <summary>
        /// Wire-only path; a wire not found in the net store results in no change and a true
        /// result.
        /// </summary>
        bool ICopyDIFromNetToTree.CopyDIToNode(IFLDNode node, IFLDWire wire)
        {
            return this.CopyDIToNode(GetOrCreateDebugInformationNode(node), GetDebugInformationWire(wire));
        }

        /// <summary>
        /// Operand-only path, resolved by the reference's UId.
        /// </summary>
        bool ICopyDIFromNetToTree.CopyDIToNode(IFLDNode node, IFLDReference reference)
        {
            return this.CopyDIToNode(GetOrCreateDebugInformationNode(node), GetDebugInformationReference(reference));
        }
        /// <summary>
        /// Both nodes are obtained through GetOrCreate, so the null-argument checks of the transfer
        /// method see whatever the tree returns.
        /// </summary>
        bool ICopyDIFromNetToTree.CopyDIToNode_GetInsertedAnd_TransferNegation(IFLDNode and, IFLDNode sonNode)
        {
            return this.CopyDIToNode_GetInsertedAnd_TransferNegation(GetOrCreateDebugInformationNode(and),
                                          GetOrCreateDebugInformationNode(sonNode));
        }
        /// <summary>
        /// Resolves both nodes in the tree and forwards them; the contact node is the source of the
        /// Part SAC and the AND node the destination.
        /// </summary>
        bool ICopyDIFromNetToTree.CopyDIToNode_ContactToNode_ANDAndContactNodeCreated(IFLDNode contactNode, IFLDNode andNode)
        {
            return this.CopyDIToNode_ContactToNode_ANDAndContactNodeCreated(GetOrCreateDebugInformationNode(contactNode),
                        GetOrCreateDebugInformationNode(andNode));
        }
        #endregion
    }
}
