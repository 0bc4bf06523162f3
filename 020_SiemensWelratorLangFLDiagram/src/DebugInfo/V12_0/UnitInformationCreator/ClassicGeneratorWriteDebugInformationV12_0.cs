namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
    using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

    /// <summary>
    /// Generator Class for generating DebugInformation
    /// </summary>
    internal class ClassicGeneratorWriteDebugInformationV12_0 : ClassicGeneratorBase
    {
        #region Fields

        private DebugInformationTreeClassicV12_0 m_DebugInformationTree;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="debugInformationTree">the actual debugInformationTree</param>
        public ClassicGeneratorWriteDebugInformationV12_0(DebugInformationTreeClassicV12_0 debugInformationTree)
        {
            m_DebugInformationTree = debugInformationTree;
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Adds a jump look-at point on the STA status target for the network label, at the SAC of
        /// the label statement. A negative SAC means the label has no statement, and nothing is
        /// written. Returns false only for a null root.
        /// </summary>
        public bool WriteDebugInformationForNetworkLabel(DebugInformationNodeClassicV12_0 root)
        {
            if (root == null)
            {
                return false;
            }

            long networkLabelSAC = root.AwlStatements.GetSAC(StatementsVectorType.NetworkLabel);
            if (networkLabelSAC >= 0)
            {
                var di = new DebugInformationFLDClassicV12_0();
                var lookAtPoint = di.GetOrCreateLookAtPointJump();
                lookAtPoint.SAC = networkLabelSAC;
                lookAtPoint.StatusTarget = DebugInformationSTLClassicV12_0StatusTarget.STA;

                // optional NetworkLabel DI
                var partDI = root.DebugInformationTree.DebugInformationNet.GetFirstDebugInformationLabel();
                if (partDI != null)
                {
                    // The label DI is copied with its children. It is only attached when the
                    // network actually has a label part.
                    di.CopyDIInfoTo(partDI.GetOrCreateClassicFldDIVersionIndependent(), true);
                }
            }
            return true;
        }

        /// <summary>
        /// Looks up the tree node for the diagram node and writes its DI. A null node or a missing
        /// tree counts as success with nothing to write. A node with no DI node in the tree ends in
        /// the ArgumentNullException of the overload below.
        /// </summary>
        public bool WriteDebugInformationToPartWire(IFLDNode node)
        {
            if (node != null && this.m_DebugInformationTree != null)
            {
                DebugInformationNodeClassicV12_0 rootNode = null;
                this.m_DebugInformationTree.TryGetDINode(node, out rootNode);
                return WriteDebugInformationToPartWire(rootNode);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// writes the debugInformation to the part (and the wire) of the box
        /// </summary>
        /// <param name="current">the current node</param>
        public bool WriteDebugInformationToPartWire(DebugInformationNodeClassicV12_0 current)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current", "The Argument 'current' of writeDebugInformationToPartWire is null!");
            }
            bool ret = false;

            ProgrammingLanguage lang = GetProgrammingLanguageForDebugInfo(current);

            switch (current.FamilyType)
            {
                case FamilyType.Mcr:
                    ret = WriteMcr(current);
                    break;

                case FamilyType.FcCoil:
                case FamilyType.OpenCoil:
                    ret = WriteBlockCoil(current);
                    break;

                case FamilyType.Flag:
                    ret = WriteFlag(current, lang);
                    break;

                case FamilyType.Move:
                case FamilyType.Unary:
                case FamilyType.Max_Len:
                case FamilyType.Convert:
                case FamilyType.ExtensibleOutput:
                    ret = WriteUnary(current, lang);
                    break;

                case FamilyType.TriggerContact:
                    ret = WriteTriggerContact(current, lang);
                    break;

                case FamilyType.TriggerBox:
                    ret = WriteTriggerBox(current, lang);
                    break;

                case FamilyType.Logic:
                    ret = WriteLogic(current, lang);
                    break;

                case FamilyType.Contact:
                    ret = WriteContact(current, lang);
                    break;

                case FamilyType.CallBox:
                    ret = WriteCallBox(current, lang);
                    break;

                case FamilyType.Binary:
                case FamilyType.BinaryExpt:
                case FamilyType.BinaryFixedIN2:
                case FamilyType.BinaryNoTemplates:
                case FamilyType.ExtensibleInput:
                    ret = WriteBinary(current, lang);
                    break;

                case FamilyType.McrOpen:
                    // The MCR opening uses the same DI for its part and its wire, without
                    // children.
                    this.WritePartWireDI(current, current.DebugInformationOne, current.DebugInformationOne);
                    ret = true;
                    break;

                case FamilyType.FlipFlop:
                    ret = WriteFlipFlop(current, lang);
                    break;

                case FamilyType.Coil:
                case FamilyType.CounterCoil:
                case FamilyType.SuperCoil:
                case FamilyType.Save:
                case FamilyType.Return:
                case FamilyType.GraphSupervisionCoil:
                    ret = WriteCoilAndSuperCoil(current, lang);
                    break;

                case FamilyType.Timer:
                    ret = WriteTimer(current, lang);
                    break;

                case FamilyType.Counter:
                    ret = WriteCounter(current);
                    break;

                case FamilyType.Compare:
                    ret = WriteCompare(current);
                    break;

                case FamilyType.Jump:
                case FamilyType.JumpNot:
                    // Jumps copy their part DI together with its children, while the wire gets the
                    // same DI without them.
                    this.WritePartWireDI(current, current.DebugInformationOne, true, current.DebugInformationOne, false);
                    ret = true;
                    break;

                case FamilyType.Joker:
                    break;

                default:
                    switch (current.GateType)
                    {
                        case GateTypeInternal.Tab:
                            ret = this.WriteTabDI(current, current.DebugInformationOne);
                            break;

                        case GateTypeInternal.TabOperand:
                            ret = this.WriteNotDI(current, true, lang);
                            break;

                        default:
                            ret = false;
                            throw new ClassicGeneratorException(
                                    string.Format("Found Node with unknown/not handled FamilyType! FamilyType: {0}, GateType: {1}",
                                    current.FamilyType.ToString(),
                                    current.GateType.ToString()));
                    }
                    break;
            }

            return ret;
        }

        private ProgrammingLanguage GetProgrammingLanguageForDebugInfo(DebugInformationNodeClassicV12_0 node)
        {
            return node.DebugInformationTree.GetProgrammingLanguageForDebugInfo();
        }

        /// <summary>
        /// copies the passed debug information to the PartDI und WireDI of the node miningPartWire
        /// </summary>
        /// <param name="current">the current node</param>
        /// <param name="partDI">the DI to copy to the SingleStep entry</param>
        /// <param name="copyPartChildDI">true -> copy DebugInfo of the childs, too; false -> not copy childDI</param>
        /// <param name="wireDI">the DI to copy to the WireDI entry</param>
        /// <param name="copyWireChildDI">true -> copy DebugInfo of the childs, too; false -> not copy childDI</param>
        private void WritePartWireDI(DebugInformationNodeClassicV12_0 current,
                DebugInformationFLDClassicV12_0 partDI, bool copyPartChildDI, DebugInformationFLDClassicV12_0 wireDI, bool copyWireChildDI)
        {
            DebugInformationPartClassicV12_0 partDIClassic = current.FldParts.PartSelector(FldPartsVectorType.PartWire);
            if (partDIClassic != null && partDI != null)
            {
                // the lookpoints in partDI.PartDIElementClassic.LookAtPointStatus
                // should be moved to the DIElement.
                // (it does not matter if it was the same because it gets overwritten later on)
                List<DebugInformationFLDClassicV12_0.LookAtPoint> childKeys = null;
                // Child look-at points on the existing status are saved before the copy.
                // CopyDIInfoTo overwrites the target's status, and the saved children are put back
                // afterwards.
                if (partDIClassic.FldDIElementClassic != null &&
                    partDIClassic.FldDIElementClassic.GetLookAtPointStatus() != null &&
                    partDIClassic.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Count > 0)
                {
                    childKeys = new List<DebugInformationFLDClassicV12_0.LookAtPoint>();
                    foreach (DebugInformationFLDClassicV12_0.LookAtPoint childKey in partDIClassic.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Values)
                    {
                        childKeys.Add(childKey);
                    }
                }

                // The copy goes into the version-independent DI of the node's own PartWire part.
                // copyPartChildDI decides whether child look-at points come along.
                partDI.CopyDIInfoTo(partDIClassic.GetOrCreateClassicFldDIVersionIndependent(), copyPartChildDI);// Eg. Set & Ressett get the status from FldParts

                if (childKeys != null)
                {
                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = partDIClassic.FldDIElementClassic.GetOrCreateLookAtPointStatus();
                    if (lookAtPoint != null)
                    {
                        foreach (DebugInformationFLDClassicV12_0.LookAtPoint childKey in childKeys)
                        {
                            // move the lookpointStatusChilds
                            if (!lookAtPoint.ChildDebugInformation.ContainsKey(childKey.ChildKey))
                            {
                                lookAtPoint.ChildDebugInformation.Add(childKey.ChildKey, childKey);
                            }
                        }
                    }
                }
            }

            DebugInformationWireClassicV12_0 wirePartDI = current.FldParts.WireSelector(FldPartsVectorType.PartWire);
            if (wirePartDI != null && wireDI != null)
            {
                // A wire with more than two connections is shared by several elements. It is only
                // overwritten while it holds no valid DI yet, so the first element to write it
                // keeps its status there.
                if (wirePartDI.DebugInformationConnections.Length <= 2 ||
                    !wirePartDI.GetOrCreateClassicFldDIVersionIndependent().IsValid)
                {
                    wireDI.CopyDIInfoTo(wirePartDI.GetOrCreateClassicFldDIVersionIndependent(), copyWireChildDI);// Eg. Set & Ressett get the status from FldParts
                }
            }
        }

        /// <summary>
        /// special function for writing the debug information of a Compare Block, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <returns>returns, if all was done</returns>
        private bool WriteCompare(DebugInformationNodeClassicV12_0 current)
        {
            // For a compare box the part gets DebugInformationOne and the wire
            // DebugInformationTwo. The first and last child then get their numeric connection DI.
            WritePartWireDI(current, current.DebugInformationOne, current.DebugInformationTwo);
            if (current.First != null)
            {
                WriteNumericConnectionDI(current.First);
            }

            if (current.Last != null)
            {
                WriteNumericConnectionDI(current.Last);
            }
            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a Counter, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <returns>if the function did run success-fully</returns>
        private bool WriteCounter(DebugInformationNodeClassicV12_0 current)
        {
            this.WritePartWireDI(current, current.DebugInformationOne, current.DebugInformationOne);
            this.WriteOperandWatchTarget(current);
            // The preset/count value pin is taken to be the fourth child. The chain is
            // null-checked so that counters with fewer pins are skipped instead of failing.
            if (current != null && current.First != null && current.First.Right != null && current.First.Right.Right != null && current.First.Right.Right.Right != null)
            {
                WriteTimerCounterNumericalsDI(current.First.Right.Right.Right);
            }
            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a Timer, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <param name="lang">the programming language of an block</param>
        /// <returns>if the function did run success-fully</returns>
        private bool WriteTimer(DebugInformationNodeClassicV12_0 current, ProgrammingLanguage lang)
        {
            this.WritePartWireDI(current, current.DebugInformationOne, current.DebugInformationOne);
            if (current.Negated)
            {
                this.WriteNotDI(current, true, lang);
            }

            this.WriteOperandWatchTarget(current);

            // Starts at the second child; First is dereferenced without a check, so a timer node
            // must have at least one child.
            WriteTimerCounterNumericalsDI(current.First.Right);

            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a CoilAndSuperCoil, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <param name="lang">the current ProgrammingLanguage</param>
        /// <returns>returns, if all was done</returns>
        private bool WriteCoilAndSuperCoil(DebugInformationNodeClassicV12_0 current, ProgrammingLanguage lang)
        {
            bool ret = true;

            switch (current.GateType)
            {
                // Operand
                case GateTypeInternal.Coil:
                case GateTypeInternal.SCoil:
                case GateTypeInternal.RCoil:
                case GateTypeInternal.SvCoil:
                case GateTypeInternal.IlCoil:
                case GateTypeInternal.TrCoil:
                    {
                        DebugInformationFLDClassicV12_0 partDI = current.DebugInformationOne;
                        DebugInformationFLDClassicV12_0 wireDI = current.DebugInformationOne;
                        // In UNP, a coil under a negated, partless AND with a single son shows the
                        // inverted AND result on its wire. The wire DI is therefore a copy with
                        // NegatedResult set, so the shared DebugInformationOne is left unchanged.
                        if (lang == ProgrammingLanguage.UNP &&
                            current.Parent != null &&
                            current.Parent.GateType == GateTypeInternal.A &&
                            current.Parent.Negated &&
                            current.Parent.Part == null &&
                            current.Parent.CountSons() == 1)
                        {
                            // set result of AND
                            //  a   b = ANB var
                            //  0   x   -> 1 (so we have to set the AND results to true if the previous result is false)
                            //  1   0   -> 0
                            //  1   1   -> 0
                            DebugInformationFLDClassicV12_0 negatedWireDI = new DebugInformationFLDClassicV12_0(-1);
                            // Copy with children, so the child status entries follow the negated
                            // wire.
                            wireDI.CopyDIInfoTo(negatedWireDI, true);
                            DebugInformationFLDClassicV12_0.LookAtPoint lookAt = negatedWireDI.GetLookAtPointStatus();
                            if (lookAt != null)
                            {
                                lookAt.NegatedResult = true;
                            }
                            wireDI = negatedWireDI;
                        }
                        this.WritePartWireDI(current, partDI, wireDI);
                        if (current.TreeReference != null)
                        {
                            this.WriteOperandWatchTarget(current);
                        }
                    }
                    break;

                // no-operand part
                case GateTypeInternal.Jump:
                case GateTypeInternal.JumpNot:
                case GateTypeInternal.Return:
                case GateTypeInternal.McrOpen:
                    // These coils carry no operand, so only a part DI is written and the wire is
                    // left untouched.
                    this.WritePartWireDI(current, current.DebugInformationOne, null);
                    break;

                // two-operands part
                case GateTypeInternal.CuCoil:
                case GateTypeInternal.CdCoil:
                case GateTypeInternal.SpCoil:
                case GateTypeInternal.SeCoil:
                case GateTypeInternal.SdCoil:
                case GateTypeInternal.SsCoil:
                case GateTypeInternal.SfCoil:
                case GateTypeInternal.ScCoil:
                case GateTypeInternal.Save:
                    {
                        // Counter/timer coils and Save keep separate part (One) and wire (Two) DI.
                        WritePartWireDI(current, current.DebugInformationOne, current.DebugInformationTwo);
                        if (current.TreeReference != null)
                        {
                            this.WriteOperandWatchTarget(current);
                        }

                        // e.g. s_cu(cv ==> @MW10 ); CV is code relevent
                        DebugInformationNodeClassicV12_0 firstChild = current.First;
                        if (firstChild != null && firstChild.IsCodeRelevant())
                        {
                            WriteNumericConnectionDI(firstChild);
                        }

                        break;
                    }

                default:
                    ret = false;
                    // Any other coil gate type throws; ret = false is never returned.
                    throw new System.NotImplementedException("Sorry, writing DebugInformation to this CoilType is not Implemented. ToDo");
            }

            return ret;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a FlipFlop, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <param name="lang">the current ProgrammingLanguage</param>
        /// <returns>returns, if all was done</returns>
        private bool WriteFlipFlop(DebugInformationNodeClassicV12_0 current, ProgrammingLanguage lang)
        {
            this.WritePartWireDI(current, current.DebugInformationOne, current.DebugInformationOne);
            this.WriteOperandWatchTarget(current);

            if (current.Negated)
            {
                this.WriteNotDI(current, true, lang);
            }
            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformation of Binary-box, because the partDI and wireDI are different for this Block
        /// (DebugInfos at construction ** / * should be deleted at construction **)
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <param name="lang">the current ProgrammingLanguage</param>
        /// <returns>returns, if all was done</returns>
        private bool WriteBinary(DebugInformationNodeClassicV12_0 current, ProgrammingLanguage lang)
        {
            this.WritePartWireDI(current, current.DebugInformationOne, current.DebugInformationOne);
            this.WriteBinaryNumericalsDI(current);
            if (current.Negated)
            {
                this.WriteNotDI(current, true, lang);
            }
            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a CallBox, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <param name="lang">the current ProgrammingLanguage</param>
        /// <returns>returns, if all was done</returns>
        private bool WriteCallBox(DebugInformationNodeClassicV12_0 current, ProgrammingLanguage lang)
        {
            // The wire gets a copy of the call's status without its children, with ParamDI cleared
            // and without the single-step-into breakpoint. Those stay on the part only, and the
            // shared DebugInformationOne is not touched.
            DebugInformationFLDClassicV12_0 wireDI = new DebugInformationFLDClassicV12_0(-1);
            current.DebugInformationOne.CopyDIInfoTo(wireDI, false);
            DebugInformationFLDClassicV12_0.LookAtPoint lookAtPointStatus = wireDI.GetLookAtPointStatus();
            if (lookAtPointStatus != null)
            {
                lookAtPointStatus.ParamDI = null;
            }

            if (wireDI.LookAtPoints.Get(wireDI.GetLookAtKeySingleStepIntoBreakPoint()) != null)
            {
                wireDI.LookAtPoints.Delete(wireDI.GetLookAtKeySingleStepIntoBreakPoint(), true);
            }
            this.WritePartWireDI(current, current.DebugInformationOne, wireDI);
            if (current.Negated)
            {
                this.WriteNotDI(current, true, lang);
            }
            if (current.TreeReference != null)
            {
                this.WriteOperandWatchTarget(current);
            }

            DebugInformationNodeClassicV12_0 startFirstChild = null;
            // countPin starts at all sons and is reduced by the leading non-parameter sons that
            // the loop below skips.
            int countPin = current.CountSons();

            if (current.LREFGate != null)
            {
                if (current.LREFGate.InnerGate is IFLDCallBoxGate)
                {
                    // A referenced call box has one leading son before the parameters.
                    countPin--;

                    if (current.First != null && current.First.Right != null)
                    {
                        startFirstChild = current.First.Right;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (current.PartAttributes == null)
                {
                    return false;
                }

                if (current.PartAttributes.BlockIfIsFcOrSFc())
                {
                    // An FC/SFC call has two leading sons, so parameters start at the third son.
                    countPin -= 2;

                    if (current.First != null && current.First.Right != null)
                    {
                        startFirstChild = current.First.Right.Right;
                    }
                }
                else if (current.PartAttributes.BlockIF != null)
                {
                    // An FB call with an instance has three leading sons (block/DB and return).
                    // Parameters start at the fourth son, as the note on the next assignment
                    // lists.
                    countPin -= 3;

                    if (current.First != null && current.First.Right != null && current.First.Right.Right != null)
                    {
                        startFirstChild = current.First.Right.Right.Right; // Block_DB , ... Ret, in, in_out, out, out...
                    }
                }
                else
                {
                    // A call that is neither referenced nor has a block interface gets no
                    // parameter DI and returns false; the part and wire DI are already written at
                    // this point.
                    return false; // should not be possible
                }
            }

            if (startFirstChild != null) // not set/set in/out/out_in/...
            {
                var pinNode = startFirstChild;
                // The walk stops after countPin sons or at the end of the sibling chain, whichever
                // comes first. Set boxes are skipped.
                for (int i = 0; i < countPin && pinNode != null; ++i, pinNode = pinNode.Right)
                {
                    if (!pinNode.IsSetBox())
                    {
                        if (pinNode.IsSetLeaf()) // identifierline
                        {
                            this.WriteParamDI(pinNode);
                        }
                        else
                        {
                            this.WriteParamDI(pinNode);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a Contact, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <param name="lang">the programming language of an block</param>
        /// <returns>if the function did run success-fully</returns>
        private bool WriteContact(DebugInformationNodeClassicV12_0 current, ProgrammingLanguage lang)
        {
            // The contact child key is removed from the wire's status first. A node that is
            // written again then does not hit a duplicate key in the Add calls further down.
            var wireDIClassic = current.FldParts.WireSelector(FldPartsVectorType.PartWire);
            if (wireDIClassic != null &&
                wireDIClassic.GetOrCreateClassicFldDIVersionIndependent().GetLookAtPointStatus() != null &&
                wireDIClassic.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyContact()))
            {
                wireDIClassic.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Remove(DebugInformationFLDClassicV12_0.GetChildKeyContact());
            }

            // Superfluous AND nodes are skipped, so the tests below look at the first meaningful
            // ancestor.
            DebugInformationNodeClassicV12_0 parent = current.Parent;
            while (parent != null && parent.IsSuperflousANDNode())
            {
                parent = parent.Parent;
            }

            if (lang == ProgrammingLanguage.ABB)
            {
                this.WritePartWireDI(current, current.DebugInformationOne, current.DebugInformationTwo);
                if (current.TreeReference != null)
                {
                    this.WriteOperandWatchTarget(current);
                }
            }
            else if (lang == ProgrammingLanguage.UNP)
            {
                /*the wireDI should be only-written if our parent is a logicBox, and the current node is not negated
                 * or if it is a flipFlop*/
                if ((parent != null && (parent.GateType == GateTypeInternal.A || parent.FamilyType == FamilyType.FlipFlop)) ||
                   (current.Negated && !current.IsSimpleOr() && !current.IsSimpleXor()))
                {
                    // The wire DI starts as a copy of DebugInformationTwo and may then be
                    // overwritten by the root AND's or the OR node's status.
                    DebugInformationFLDClassicV12_0 wireDI = new DebugInformationFLDClassicV12_0(0);
                    current.DebugInformationTwo.CopyDIInfoTo(wireDI, false);

                    // Only the last input of an AND takes over the AND result. The loop climbs
                    // while each AND is the last son of an AND parent. It stops at a negated AND
                    // or at the top, and sets the root to null if this node is not a last son
                    // along the way.
                    if (current.Parent != null && current.Parent.GateType == GateTypeInternal.A && current.Parent.Last == current)
                    {
                        bool isOrBox;
                        bool isLastInputOfOrBox;
                        bool hasLogicNegationConnection;
                        DebugInformationNodeClassicV12_0 simpleORNode;
                        current.Parent.IsCombinableLogicGate(out isOrBox, out isLastInputOfOrBox,
                            out hasLogicNegationConnection, out simpleORNode);

                        DebugInformationNodeClassicV12_0 rootANDNode = current.Parent;
                        while (rootANDNode != null)
                        {
                            if (rootANDNode.Negated || rootANDNode.Parent == null)
                            {
                                break;
                            }

                            DebugInformationNodeClassicV12_0 parentOfRootANDNode = rootANDNode.Parent;
                            if (parentOfRootANDNode.GateType != GateTypeInternal.A)
                            {
                                break;
                            }

                            if (parentOfRootANDNode.Last != rootANDNode)
                            {
                                rootANDNode = null;
                                break;
                            }

                            rootANDNode = parentOfRootANDNode;
                        }

                        if (rootANDNode != null)
                        {
                            // PartDIValidForKop is read through .Value, so it must have a value
                            // whenever a root AND is found.
                            if (rootANDNode.PartDIValidForKop.Value == true)
                            {
                                rootANDNode.DebugInformationOne.CopyDIInfoTo(wireDI, false);
                            }
                        }

                        if (simpleORNode != null)
                        {
                            if (simpleORNode.PartDIValidForKop.Value == true)
                            {
                                // An OR box takes the OR node's status only when it has a logic
                                // negation connection; any non-OR combinable gate always takes it.
                                if ((isOrBox && hasLogicNegationConnection) ||
                                    !isOrBox) // is XOR Erquivalent !(a > 10) => a <= 10
                                {
                                    simpleORNode.DebugInformationOne.CopyDIInfoTo(wireDI, false);
                                }
                            }
                        }
                    }

                    // The new look-at point is a copy of the wire status with its keys cleared. It
                    // is attached only as a child under the contact key, not as a top-level point.
                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = new DebugInformationFLDClassicV12_0.LookAtPoint(wireDI.GetOrCreateLookAtPointStatus(), false);
                    lookAtPoint.Keys.Clear();
                    lookAtPoint.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyContact();
                    DebugInformationFLDClassicV12_0 partDIWithWireDI = null;
                    if (current.TreeReference != null &&
                        current.TreeReference.DebugInformationFLDRef != null &&
                        current.TreeReference.DebugInformationFLDRef.FldDIElementClassic != null)
                    {
                        partDIWithWireDI = current.TreeReference.DebugInformationFLDRef.GetOrCreateClassicFldDIVersionIndependent();
                    }
                    if (wireDIClassic != null)
                    {
                        if (partDIWithWireDI == null)
                        {
                            // Dictionary.Add here relies on the contact key having been removed at
                            // the start of the method.
                            wireDIClassic.GetOrCreateClassicFldDIVersionIndependent().GetOrCreateLookAtPointStatus().ChildDebugInformation.Add(lookAtPoint.ChildKey, lookAtPoint);
                        }
                        else
                        {
                            // Copy partDI for references
                            partDIWithWireDI.CopyDIInfoTo(wireDIClassic.GetOrCreateClassicFldDIVersionIndependent(), false);
                            DebugInformationFLDClassicV12_0.LookAtPoint lookAtPointStatus = wireDIClassic.GetOrCreateClassicFldDIVersionIndependent().GetOrCreateLookAtPointStatus();
                            DebugInformationFLDClassicV12_0.LookAtPoint lookAtPointStatusPartDIWithWireDI = partDIWithWireDI.GetLookAtPointStatus();
                            // When the node refers to another DI, that DI replaces the wire's. The
                            // contact child is then added only if its status differs in SAC,
                            // target or flags, so no duplicate status is shown.
                            if (lookAtPointStatusPartDIWithWireDI == null ||
                                lookAtPoint == null ||
                                lookAtPointStatusPartDIWithWireDI.SAC != lookAtPoint.SAC ||
                                lookAtPointStatusPartDIWithWireDI.StatusTarget != lookAtPoint.StatusTarget ||
                                lookAtPointStatusPartDIWithWireDI.StatusFlags != lookAtPoint.StatusFlags)
                            {
                                lookAtPointStatus.ChildDebugInformation.Add(lookAtPoint.ChildKey, lookAtPoint); // Eg. Set & Ressett get the status from FldParts
                            }
                        }
                    }
                }
                else
                {
                    this.WritePartWireDI(current, current.DebugInformationOne, current.DebugInformationTwo);
                    if (current.TreeReference != null)
                    {
                        this.WriteOperandWatchTarget(current);
                    }
                }
            }
            else
            {
                // Only ABB and UNP are handled; any other language writes nothing and returns
                // false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a Logic, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <param name="lang">the programming language of an block</param>
        /// <returns>if the function did run success-fully</returns>
        private bool WriteLogic(DebugInformationNodeClassicV12_0 current, ProgrammingLanguage lang)
        {
            var partDI = current.DebugInformationOne;
            var wireDI = current.DebugInformationOne;
            // When a DI is not valid for KOP, a copy is flagged DIInvalidForKop, so the shared
            // DebugInformationOne stays unflagged for other users.
            if (current.PartDIValidForKop == false) // mark PartDI as invalid for KOP
            {
                partDI = new DebugInformationFLDClassicV12_0(0);
                current.DebugInformationOne.CopyDIInfoTo(partDI, false);
                DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = partDI.GetLookAtPointStatus();
                if (lookAtPoint != null)
                {
                    lookAtPoint.StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.DIInvalidForKop;
                }
            }
            if (current.WireDIValidForKop == false) // mark WireDI as invalid for KOP
            {
                wireDI = new DebugInformationFLDClassicV12_0(0);
                current.DebugInformationOne.CopyDIInfoTo(wireDI, false);
                DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = wireDI.GetLookAtPointStatus();
                if (lookAtPoint != null)
                {
                    lookAtPoint.StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.DIInvalidForKop;
                }
            }
            // A plain AND without its own box part shares its wire with the elements it groups.
            // Its status is pushed there directly, instead of through WritePartWireDI.
            if (current.GateType == GateTypeInternal.A && // logic AND
                current.FldParts.PartSelector(FldPartsVectorType.PartWire) == null) // is no box
            {
                if (current.Negated) // Use exit part DI of group to "all parts"
                {
                    var negPartDI = current.FldParts.PartSelector(FldPartsVectorType.NegationPartWire);
                    if (negPartDI != null)
                    {
                        var negWireDI = negPartDI.GetDebugInformationWire(PinNames.In1);
                        if (negWireDI != null && partDI != null)
                        {
                            if (negWireDI.FldDIElementClassic == null)
                            {
                                // A missing DI element is created with the wire's UId, so it can
                                // take the status.
                                negWireDI.FldDIElementClassic = new DebugInformationFLDClassicV12_0(negWireDI.UId);
                            }
                            if (negWireDI.FldDIElementClassic != null)
                            {
                                DebugInformationFLDClassicV12_0.LookAtPoint lookAtPointStatus = negWireDI.FldDIElementClassic.GetOrCreateLookAtPointStatus();
                                DebugInformationFLDClassicV12_0.LookAtPoint partLookAtPoint = partDI.GetLookAtPointStatus();
                                if (partLookAtPoint != null)
                                {
                                    if (partLookAtPoint.SAC != lookAtPointStatus.SAC ||
                                        partLookAtPoint.RefId != lookAtPointStatus.RefId ||
                                        partLookAtPoint.StatusFlags != lookAtPointStatus.StatusFlags ||
                                        partLookAtPoint.StatusTarget != lookAtPointStatus.StatusTarget)
                                    {
                                        lookAtPointStatus.SAC = partLookAtPoint.SAC;
                                        lookAtPointStatus.RefId = partLookAtPoint.RefId;
                                        lookAtPointStatus.StatusFlags = partLookAtPoint.StatusFlags;
                                        lookAtPointStatus.StatusTarget = partLookAtPoint.StatusTarget;
                                    }
                                }
                            }
                            // The status now sits on the negation wire, so the common part is not
                            // written again.
                            partDI = null; // do not write partDI at common part and wire
                        }
                    }
                }
                else // Use wire DI to "all parts"
                {
                    var wireDIClassic = current.FldParts.WireSelector(FldPartsVectorType.PartWire);
                    if (wireDIClassic != null &&
                        wireDIClassic.FldDIElementClassic != null &&
                        wireDIClassic.FldDIElementClassic.IsValid &&
                        wireDIClassic.FldDIElementClassic.GetLookAtPointStatus() != null)
                    {
                        DebugInformationFLDClassicV12_0.LookAtPoint lookAtPointStatus = wireDIClassic.FldDIElementClassic.GetLookAtPointStatus();
                        DebugInformationFLDClassicV12_0.LookAtPoint partLookAtPoint = wireDI.GetLookAtPointStatus();
                        if ((lookAtPointStatus != null) &&
                            (partLookAtPoint != null))
                        {
                            // Both branches end with wireDI set to null. Any difference in the
                            // status values is copied into the existing wire status, so the shared
                            // wire keeps its other content.
                            if (lookAtPointStatus.SAC == partLookAtPoint.SAC &&
                                lookAtPointStatus.RefId == partLookAtPoint.RefId &&
                                lookAtPointStatus.StatusFlags == partLookAtPoint.StatusFlags &&
                                lookAtPointStatus.StatusTarget == partLookAtPoint.StatusTarget)
                            {
                                wireDI = null; // do not write partDI at wireDI => is already old
                            }
                            else
                            {
                                lookAtPointStatus.SAC = partLookAtPoint.SAC;
                                lookAtPointStatus.RefId = partLookAtPoint.RefId;
                                lookAtPointStatus.StatusFlags = partLookAtPoint.StatusFlags;
                                lookAtPointStatus.StatusTarget = partLookAtPoint.StatusTarget;
                                wireDI = null; // do not write partDI at wireDI => is already old
                            }
                        }
                    }
                }
            }

            // partDI or wireDI may be null here, and WritePartWireDI then skips that side.
            this.WritePartWireDI(current, partDI, wireDI);
            if (current.Negated)
            {
                this.WriteNotDI(current, true, lang);
            }

            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformationm of a TriggerBox , because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <param name="lang">the programming language of an block</param>
        /// <returns>if the function did run success-fully</returns>
        private bool WriteTriggerBox(DebugInformationNodeClassicV12_0 current, ProgrammingLanguage lang)
        {
            this.WritePartWireDI(current, current.DebugInformationOne, current.DebugInformationOne);
            if (current.TreeReference != null)
            {
                this.WriteOperandWatchTarget(current);
            }

            if (current.Negated)
            {
                this.WriteNotDI(current, true, lang);
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified current is last son of parent and with parent AND gate with more than 1 input
        /// </summary>
        /// <param name="current">The current.</param>
        /// <param name="parentOfAnd">The parent of and.</param>
        /// <returns>
        ///   <c>true</c> if the is last son of parent and parent AND gate with more than 1 input; otherwise, <c>false</c>.
        /// </returns>
        private bool IsLastSonOfParentANDWithMoreThanOneInput(DebugInformationNodeClassicV12_0 current, out DebugInformationNodeClassicV12_0 parentOfAnd)
        {
            parentOfAnd = null;
            if (current == null)
            {
                return false;
            }
            DebugInformationNodeClassicV12_0 parent = current.Parent;
            if (parent == null)
            {
                return false;
            }
            // A parent with one son (First == Last) is transparent when it is an AND/OR/XOR, and
            // the check moves up one level. Otherwise the node must be the last son of a
            // multi-input AND. The result is true at the top, under a negated AND, or under a
            // non-AND grandparent; a parent AND is climbed further.
            if ((parent.First == parent.Last))
            {
                if (parent.GateType == GateTypeInternal.O || parent.GateType == GateTypeInternal.X || parent.GateType == GateTypeInternal.A)
                {
                    return IsLastSonOfParentANDWithMoreThanOneInput(parent, out parentOfAnd);
                }
            }
            else if (parent.GateType == GateTypeInternal.A)
            {
                if (parent.Last == current)
                {
                    parentOfAnd = parent.Parent;
                    if (parentOfAnd == null)
                    {
                        return true;
                    }

                    if (parent.Negated || parentOfAnd.GateType != GateTypeInternal.A)
                    {
                        return true;
                    }
                    else
                    {
                        return IsLastSonOfParentANDWithMoreThanOneInput(parent, out parentOfAnd);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a TriggerContact, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <param name="lang">the programming language of an block</param>
        /// <returns>if the function did run success-fully</returns>
        private bool WriteTriggerContact(DebugInformationNodeClassicV12_0 current, ProgrammingLanguage lang)
        {
            // Operand DebugInformation (@I0.0 in Contact I0.0)
            DebugInformationFLDClassicV12_0 partDI = new DebugInformationFLDClassicV12_0(-1);
            current.DebugInformationTwo.CopyDIInfoTo(partDI, false);
            // Wire DebugInformation (to box | | | <---@*<- that lines)
            DebugInformationFLDClassicV12_0 wireDI = new DebugInformationFLDClassicV12_0(-1);
            current.DebugInformationOne.CopyDIInfoTo(wireDI, false);

            DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = partDI.GetLookAtPointStatus();
            if (lookAtPoint != null)
            {
                lookAtPoint.StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.DIInvalidForKop;
            }

            // - Insert empty TRUE bullet for simple parallel opens (parserNodes are expanded! => only <OR> problem)
            // - Insert [[Fit for watch lookat point]] ALWAYS for JMPC when it is the only input of an ANDBox, because JMPC behaviour is result one | result zero for menu commands &bp &pp
            // - Insert [[Fit for watch lookat point]] ALWAYS for a single JMPC, because checked "not connected" but compiled connected
            DebugInformationNodeClassicV12_0 parentOpening;
            // This branch calls lookAtPoint without a null check, so the operand copy must have a
            // status here.
            if ((lang == ProgrammingLanguage.ABB && IsLastSonOfParentANDWithMoreThanOneInput(current, out parentOpening)))
            {
                // A key-less copy of the status is added as the contact child, so a watch point
                // exists even for the last input of an AND.
                var orPartDIValidForWatchPointStatus = new DebugInformationFLDClassicV12_0.LookAtPoint(lookAtPoint, false);
                orPartDIValidForWatchPointStatus.Keys.Clear(); // delete inherited entries
                orPartDIValidForWatchPointStatus.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyContact();
                lookAtPoint.ChildDebugInformation.Add(orPartDIValidForWatchPointStatus.ChildKey, orPartDIValidForWatchPointStatus);

                if (parentOpening != null && parentOpening.GateType == GateTypeInternal.Tab && parentOpening != null)
                {
                    // The parent Tab gets only a wire DI: the operand DI with its children.
                    WritePartWireDI(parentOpening, null, false, partDI, true);
                }
            }

            // - Insert [[Fit for watch lookat point]] ALWAYS for Negjumpc
            // - (Negjumpc need step into for jump to home (in case of statement code no problem)
            if (lang == ProgrammingLanguage.UNP && current.Negated)
            {
                var partDIValidForWatchPointStatus = new DebugInformationFLDClassicV12_0.LookAtPoint(lookAtPoint, false);
                partDIValidForWatchPointStatus.Keys.Clear(); // delete inherited entries
                partDIValidForWatchPointStatus.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyContact();
                // An existing contact child is replaced, so repeated writes do not throw on Add.
                var wireDIStatus = wireDI.GetOrCreateLookAtPointStatus();
                if (wireDIStatus.ChildDebugInformation.ContainsKey(partDIValidForWatchPointStatus.ChildKey))
                {
                    wireDIStatus.ChildDebugInformation.Remove(partDIValidForWatchPointStatus.ChildKey);
                }

                wireDIStatus.ChildDebugInformation.Add(partDIValidForWatchPointStatus.ChildKey, partDIValidForWatchPointStatus);
            }

            // Note the order: wireDI (the result) is passed as the part DI and partDI (the
            // operand) as the wire DI, both with children.
            this.WritePartWireDI(current, wireDI, true, partDI, true);
            if (current.TreeReference != null)
            {
                this.WriteOperandWatchTarget(current);
            }

            // Generate separate DebugInfo for Operands
            var leftChild = current.First;
            if (leftChild != null)
            {
                // The operand node under the trigger gets its own part and wire DI.
                WritePartWireDI(leftChild, leftChild.DebugInformationOne, leftChild.DebugInformationTwo);
                if (leftChild.TreeReference != null)
                {
                    this.WriteOperandWatchTarget(leftChild);
                }
            }

            if (current.Negated)
            {
                this.WriteNotDI(current, true, lang);
            }
            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a Unary, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <param name="lang">the current ProgrammingLanguage</param>
        /// <returns>returns, if all was done</returns>
        private bool WriteUnary(DebugInformationNodeClassicV12_0 current, ProgrammingLanguage lang)
        {
            this.WritePartWireDI(current, current.DebugInformationOne, current.DebugInformationOne);
            this.WriteUnaryNumericalsDI(current);
            if (current.Negated)
            {
                this.WriteNotDI(current, true, lang);
            }
            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a flag, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <param name="lang">the current ProgrammingLanguage</param>
        /// <returns>returns, if all was done</returns>
        private bool WriteFlag(DebugInformationNodeClassicV12_0 current, ProgrammingLanguage lang)
        {
            bool ret = true;
            // result watchPoint
            DebugInformationFLDClassicV12_0 partDI = new DebugInformationFLDClassicV12_0(-1);
            current.DebugInformationOne.CopyDIInfoTo(partDI, false);
            DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = partDI.GetLookAtPointStatus();
            if (lookAtPoint != null)
            {
                if (current.Negated && lang == ProgrammingLanguage.ABB)
                {
                    lookAtPoint.StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.NegResult;
                }
                else
                {
                    lookAtPoint.StatusFlags &= ~DebugInformationFLDClassicV12_0StatusFlag.NegResult;
                }
            }

            // result and operand watchPoint
            DebugInformationFLDClassicV12_0 wireDI = new DebugInformationFLDClassicV12_0(-1);
            wireDI.GetOrCreateLookAtPointStatus();
            DebugInformationFLDClassicV12_0 lookAtOperand = new DebugInformationFLDClassicV12_0(-1);
            lookAtOperand.GetOrCreateLookAtPointStatus().ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyFlag();
            // DebugInformationTwo is dereferenced without a check, so flag nodes must have it.
            DebugInformationFLDClassicV12_0 lookAtPointNeg = current.DebugInformationTwo;
            DebugInformationFLDClassicV12_0 lookAtOperandNeg = null;
            if (current.DebugInformationTwo.GetLookAtPointStatus() != null &&
                current.DebugInformationTwo.GetLookAtPointStatus().ChildDebugInformation.Count > 0 &&
                current.DebugInformationTwo.GetLookAtPointStatus().ChildDebugInformation.ContainsKey(DebugInformationFLDClassicV12_0.GetChildKeyFlag()))
            {
                // When the operand status has a flag child, that child becomes the status point of
                // a fresh DI, with its own child key and keys removed.
                var orgLookAt = new DebugInformationFLDClassicV12_0.LookAtPoint(current.DebugInformationTwo.GetLookAtPointStatus().ChildDebugInformation[DebugInformationFLDClassicV12_0.GetChildKeyFlag()], false);
                lookAtOperandNeg = new DebugInformationFLDClassicV12_0();
                orgLookAt.ChildKey = null;
                orgLookAt.Keys.Clear();
                orgLookAt.Keys.Add(lookAtOperandNeg.GetLookAtKeyStatus());
                lookAtOperandNeg.LookAtPoints.Add(orgLookAt);
            }

            // UNP shows the negation DI on the wire with the operand as flag child; ABB does the
            // reverse.
            if (lang == ProgrammingLanguage.UNP)
            {
                lookAtPointNeg.CopyDIInfoTo(wireDI, false);
                if (lookAtOperandNeg != null)
                {
                    var lookAtPointStatusAtOperandNeg = lookAtOperandNeg.GetLookAtPointStatus();
                    if (lookAtPointStatusAtOperandNeg != null)
                    {
                        var lookAtPointChildAtOperandNeg = new DebugInformationFLDClassicV12_0.LookAtPoint(lookAtPointStatusAtOperandNeg, false);
                        lookAtPointChildAtOperandNeg.Keys.Clear();
                        lookAtPointChildAtOperandNeg.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyFlag();
                        wireDI.GetOrCreateLookAtPointStatus().ChildDebugInformation.Add(lookAtPointChildAtOperandNeg.ChildKey, lookAtPointChildAtOperandNeg);
                    }
                }
            }
            else if (lang == ProgrammingLanguage.ABB)
            {
                if (lookAtOperandNeg != null)
                {
                    lookAtOperandNeg.CopyDIInfoTo(wireDI, false);
                }

                if (lookAtPointNeg != null)
                {
                    var lookAtPointStatusAtPointNeg = lookAtPointNeg.GetLookAtPointStatus();
                    if (lookAtPointStatusAtPointNeg != null)
                    {
                        var lookAtPointChildAtPointNeg = new DebugInformationFLDClassicV12_0.LookAtPoint(lookAtPointStatusAtPointNeg, false);
                        lookAtPointChildAtPointNeg.Keys.Clear();
                        lookAtPointChildAtPointNeg.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyFlag();
                        wireDI.GetOrCreateLookAtPointStatus().ChildDebugInformation.Add(lookAtPointChildAtPointNeg.ChildKey, lookAtPointChildAtPointNeg);
                    }
                }
            }

            // The part is copied without children, the wire with them, so the flag child reaches
            // the wire.
            this.WritePartWireDI(current, partDI, false, wireDI, true);
            return ret;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a BlockCoil, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <returns>if the function did run success-fully</returns>
        private bool WriteBlockCoil(DebugInformationNodeClassicV12_0 current)
        {
            switch (current.GateType)
            {
                case GateTypeInternal.RCoilR:
                case GateTypeInternal.RCoilRiaR:
                    {
                        // Reset-return coils write only their part, with children; the wire is
                        // left unchanged.
                        this.WritePartWireDI(current, current.DebugInformationOne, true, null, false);
                    }
                    break;

                case GateTypeInternal.FcCoil:
                    // Watch only for FC calls (If it is the branch with the breakpoint & SAC > 0)
                    {
                        DebugInformationFLDClassicV12_0 partDIWithWatch = null;
                        // An FC coil's wire gets the status only when it has a SAC of 0 or more;
                        // otherwise only the part is written.
                        if (current.DebugInformationOne.GetLookAtPointStatus() != null && current.DebugInformationOne.GetLookAtPointStatus().SAC >= 0)
                        {
                            partDIWithWatch = current.DebugInformationOne;
                        }
                        this.WritePartWireDI(current, current.DebugInformationOne, true, partDIWithWatch, false);
                    }
                    break;

                default:
                    throw new System.NotImplementedException("Sorry for this GateTye of family BlockCoil is no write debug information implemented!");
            }

            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a Mcr, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        /// <returns>if the function did run success-fully</returns>
        private bool WriteMcr(DebugInformationNodeClassicV12_0 current)
        {
            switch (current.GateType)
            {
                // no-operand part
                case GateTypeInternal.McrOpen:
                case GateTypeInternal.MCRBegin:
                case GateTypeInternal.MCREnd:
                    {
                        this.WritePartWireDI(current, current.DebugInformationOne, true, null, false);
                    }
                    break;

                default:
                    throw new System.NotImplementedException("Sorry for this GateTye of family Mcr is no write debug information implemented!");
            }
            return true;
        }

        /// <summary>
        /// Writes the numeric connection DI of the last child and of up to two siblings to its
        /// left, when they are code relevant.
        /// </summary>
        private void WriteBinaryNumericalsDI(DebugInformationNodeClassicV12_0 current)
        {
            DebugInformationNodeClassicV12_0 child = current.Last;
            if (child != null && child.IsCodeRelevant())
            {
                WriteNumericConnectionDI(child);
            }

            child = child != null ? child.Left : null;

            if (child != null)
            {
                if (child.IsCodeRelevant())
                {
                    WriteNumericConnectionDI(child);
                }

                child = child.Left;

                if (child != null && child.IsCodeRelevant())
                {
                    WriteNumericConnectionDI(child);
                }
            }
        }

        /// <summary>
        /// writes the debugInformation for a negation node
        /// </summary>
        /// <param name="current">the current node</param>
        /// <param name="addWireDI">true -> add debugInfomration also to wireDI, false -> write the DI only to part</param>
        /// <param name="lang">the programing language of the Block</param>
        /// <returns>if the function was written and no external function returns meaningless values</returns>
        private bool WriteNotDI(DebugInformationNodeClassicV12_0 current, bool addWireDI, ProgrammingLanguage lang)
        {
            bool ret = true;
            if (lang == ProgrammingLanguage.UNP)
            {
                DebugInformationFLDClassicV12_0 wireDI = new DebugInformationFLDClassicV12_0(-1);
                current.DebugInformationTwo.CopyDIInfoTo(wireDI, false);
                DebugInformationFLDClassicV12_0.LookAtPoint status = wireDI.GetOrCreateLookAtPointStatus();
                // The UNP negation goes to one of three targets. It goes to a pin of a real parent
                // part, to the wire of a parent Tab, or to a negated TabOperand's own wire, keyed
                // by the parent part's UId.
                if (current.Parent != null && current.Parent.PartKey != 0 && current.Parent.GateType != GateTypeInternal.Tab && current.GateType != GateTypeInternal.TabOperand)
                {
                    var parentPartDI = current.Parent.FldParts.PartSelector(FldPartsVectorType.PartWire);
                    var partDI = current.FldParts.PartSelector(FldPartsVectorType.PartWire);
                    var wireDIFromBox = current.FldParts.WireSelector(FldPartsVectorType.PartWire);
                    DebugInformationConnectionV12_0 connectinDIClassic = null;
                    if (wireDIFromBox != null)
                    {
                        // Only the first connection of the box's own wire is inspected; its
                        // Negated flag decides whether the status goes to a pin on the parent box
                        // or straight onto this wire.
                        connectinDIClassic = wireDIFromBox.DebugInformationConnections[0] as DebugInformationConnectionV12_0;
                    }
                    if (connectinDIClassic != null && !connectinDIClassic.Negated)
                    {
                        if (parentPartDI != null)
                        {
                            // The counter ends as the position of this node among its siblings, so
                            // it can pick the matching connection on the parent's part. Example:
                            // this node is the third child, so the counter is 2; if the parent has
                            // an operand pin, that pin is taken to come first and the counter
                            // becomes 3.
                            int counter = 0;
                            DebugInformationNodeClassicV12_0 currentChild = current.Parent.First;
                            while (currentChild != null && currentChild != current)
                            {
                                currentChild = currentChild.Right;
                                ++counter;
                            }

                            if (current.Parent.OperandPin() != null)
                            {
                                ++counter;
                            }
                            // The child key is built from the connection's UId, so each input pin
                            // of the parent box gets its own entry in the status look-at point.
                            status.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyPinID(parentPartDI.DebugInformationConnections[counter].UId);
                            var pointAtTrueStatus = parentPartDI.GetOrCreateClassicFldDIVersionIndependent().GetOrCreateLookAtPointStatus();
                            // Any earlier entry under the same key is removed before the add,
                            // because Dictionary.Add throws on a duplicate key. The newest
                            // negation status therefore wins when this node is written more than
                            // once.
                            if (pointAtTrueStatus.ChildDebugInformation.ContainsKey(status.ChildKey))
                            {
                                pointAtTrueStatus.ChildDebugInformation.Remove(status.ChildKey);
                            }
                            pointAtTrueStatus.ChildDebugInformation.Add(status.ChildKey, status);
                        }
                    }
                    else
                    {
                        if (connectinDIClassic != null && connectinDIClassic.Negated)
                        {
                            // For a negated connection the negation status replaces the wire's DI
                            // entirely; no child entry is added.
                            current.DebugInformationTwo.CopyDIInfoTo(wireDIFromBox.GetOrCreateClassicFldDIVersionIndependent(), false);
                        }
                    }
                }
                else if (current.Parent != null && current.Parent.GateType == GateTypeInternal.Tab)
                {
                    var wireDIFromParent = current.Parent.FldParts.WireSelector(FldPartsVectorType.PartWire);
                    if (wireDIFromParent != null)
                    {
                        status.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyNegation();
                        status.Keys.Clear(); // delete inherited entries
                        var wireDIFromParentClassic = wireDIFromParent.GetOrCreateClassicFldDIVersionIndependent();
                        var look = wireDIFromParentClassic.GetOrCreateLookAtPointStatus();
                        if (look.ChildDebugInformation.ContainsKey(status.ChildKey))
                        {
                            look.ChildDebugInformation.Remove(status.ChildKey);
                        }
                        look.ChildDebugInformation.Add(status.ChildKey, status);
                    }
                }
                else if (current.WireKey != 0 && current.Parent != null && current.Parent.FldParts.PartSelector(FldPartsVectorType.PartWire) != null
                    && current.GateType == GateTypeInternal.TabOperand && current.Negated)
                {
                    var wireDILocal = current.FldParts.WireSelector(FldPartsVectorType.PartWire);
                    if (wireDILocal != null)
                    {
                        // my "connection line DI" - special at negated contact with reference to an identifier
                        status.ChildKey = DebugInformationFLDClassicV12_0.GetChildKeyUId(current.Parent.FldParts.PartSelector(FldPartsVectorType.PartWire).UId);
                        status.Keys.Clear(); // delete inherited entries
                        var wireDILocalClassic = wireDILocal.GetOrCreateClassicFldDIVersionIndependent();
                        var look = wireDILocalClassic.GetOrCreateLookAtPointStatus();
                        if (look.ChildDebugInformation.ContainsKey(status.ChildKey))
                        {
                            look.ChildDebugInformation.Remove(status.ChildKey);
                        }
                        look.ChildDebugInformation.Add(status.ChildKey, status);
                    }
                }
            }
            else if (lang == ProgrammingLanguage.ABB)
            {
                // In ABB the negation is written to a separate negation part. When the node has no
                // such part of its own, it is looked for next to the box's output wire, or else
                // behind the node's connected wire.
                DebugInformationPartClassicV12_0 wireNotConnectedNode = current.FldParts.PartSelector(FldPartsVectorType.NegationPartWire);

                if (wireNotConnectedNode == null && current.PartKey != 0)
                {
                    // search the wire DI where we are connected to and negated is renamed
                    DebugInformationPartClassicV12_0 parentPart = current.FldParts.PartSelector(FldPartsVectorType.PartWire);
                    if (parentPart != null)
                    {
                        var renameWireDI = parentPart.GetDebugInformationWire(PinNames.Out1);
                        if (renameWireDI != null)
                        {
                            wireNotConnectedNode = renameWireDI.GetDebugInformationPart(PinNames.In1);
                        }
                    }
                    else // rename is "behind" the connected wire
                    {
                        var renameWireDI = current.FldParts.WireSelector(FldPartsVectorType.PartWire);
                        if (renameWireDI != null)
                        {
                            wireNotConnectedNode = renameWireDI.GetDebugInformationPart(PinNames.Out1);
                        }
                    }
                }

                if (wireNotConnectedNode != null)
                {
                    // The negation part gets the DebugInformationTwo status. With addWireDI set,
                    // the part's whole DI is then copied on to its outgoing wire, so both show the
                    // same value.
                    current.DebugInformationTwo.CopyDIInfoTo(wireNotConnectedNode.GetOrCreateClassicFldDIVersionIndependent(), false);

                    var wire = wireNotConnectedNode.GetDebugInformationWire(PinNames.Out1);
                    if (addWireDI && wire != null)
                    {
                        wireNotConnectedNode.GetOrCreateClassicFldDIVersionIndependent().CopyDIInfoTo(wire.GetOrCreateClassicFldDIVersionIndependent(), false);
                    }
                }
            }
            else
            {
                // Only UNP and ABB are handled; for any other language nothing is written and
                // false is returned.
                ret = false; // no neg was written
            }

            return ret;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a numericElement (e.g. classicfld)
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        private void WriteNumericConnectionDI(DebugInformationNodeClassicV12_0 current)
        {
            // The reference's DI is copied to its wire only while that wire holds no valid DI, so
            // the first writer keeps it.
            DebugInformationReferenceClassicV12_0 fldRef = current.GetFLDRef();
            DebugInformationWireClassicV12_0 fldRefWire = null;

            if (fldRef != null)
            {
                fldRefWire = fldRef.DebugInformationWire;
            }

            if (fldRefWire != null && fldRef != null && !fldRefWire.GetOrCreateClassicFldDIVersionIndependent().IsValid)
            {
                fldRef.GetOrCreateClassicFldDIVersionIndependent().CopyDIInfoTo(fldRefWire.GetOrCreateClassicFldDIVersionIndependent(), false);// Eg. not the same as partDI (FW) which has dependencies to the watch table
                if (current.WireDIValidForKop == false) // mark WireDI as invalid for KOP, because this cannot be a reliable sign for writing a location > "Text" in watch table
                {
                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = fldRefWire.GetOrCreateClassicFldDIVersionIndependent().GetLookAtPointStatus();
                    if (lookAtPoint != null)
                    {
                        lookAtPoint.StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.DIInvalidForKop;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the operand's status to the operand wire. The wire comes from the reference, or
        /// else from the part's operand pin. Writing happens when the wire is still invalid or has
        /// a negative SAC.
        /// </summary>
        private void WriteOperandWatchTarget(DebugInformationNodeClassicV12_0 current)
        {
            DebugInformationReferenceClassicV12_0 fldRef = current.GetFLDRef();
            DebugInformationWireClassicV12_0 fldRefWire = null;
            DebugInformationPartClassicV12_0 partWire = null;

            if (fldRef != null)
            {
                fldRefWire = fldRef.DebugInformationWire;
            }

            if (fldRefWire == null && current.PartKey != 0)
            {
                partWire = current.FldParts.PartSelector(FldPartsVectorType.PartWire);
                var connection = current.OperandPin();
                if (partWire != null && connection != null)
                {
                    fldRefWire = partWire.GetDebugInformationWire(connection);
                }
            }

            if (fldRefWire != null)
            {
                if (fldRefWire.GetOrCreateClassicFldDIVersionIndependent().IsValid == false // not already written by other target
                    || (fldRefWire.FldDIElementClassic.GetLookAtPointStatus() != null && fldRefWire.FldDIElementClassic.GetLookAtPointStatus().SAC < 0)) // probably already done at different network
                {
                    if (fldRef != null)
                    {
                        // The target DI element is used directly here; it exists because the
                        // IsValid check above created it.
                        fldRef.GetOrCreateClassicFldDIVersionIndependent().CopyDIInfoTo(fldRefWire.FldDIElementClassic, false);
                    }
                    else if (partWire != null)
                    {
                        partWire.GetOrCreateClassicFldDIVersionIndependent().CopyDIInfoTo(fldRefWire.FldDIElementClassic, false);
                    }
                }
            }
        }

        /// <summary>
        /// special function for writing the DebugInformation of a paramNode (param are DI-Location here too!)
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        private void WriteParamDI(DebugInformationNodeClassicV12_0 current)
        {
            // Parameter pins get the reference DI on their wire, which is found by the reference
            // or by WireKey in the network. They also get it on their own part, and on their own
            // wire when that differs from the reference wire. Negated pins receive a copy with
            // NegatedResult inverted.
            DebugInformationReferenceClassicV12_0 fldRef = current.GetFLDRef();
            DebugInformationWireClassicV12_0 fldRefWire = null;

            if (fldRef != null)
            {
                fldRefWire = fldRef.DebugInformationWire;
            }

            if (fldRefWire == null && current.WireKey != 0 && current.DebugInformationTree != null &&
                 current.DebugInformationTree.DebugInformationNet != null &&
                 current.DebugInformationTree.DebugInformationNet.DebugInformationWires != null)
            {
                fldRefWire = current.DebugInformationTree.DebugInformationNet.GetDebugInformationWire(current.WireKey);
            }

            if (fldRef != null && fldRefWire != null)
            {
                fldRef.GetOrCreateClassicFldDIVersionIndependent().CopyDIInfoTo(fldRefWire.GetOrCreateClassicFldDIVersionIndependent(), false);// Eg. not the same as partDI (FW) which has dependencies to the watch table
                if (current.WireDIValidForKop == false) // mark WireDI as invalid for KOP, because this cannot be a reliable sign for writing a location > "Text" in watch table
                {
                    DebugInformationFLDClassicV12_0.LookAtPoint lookAtPoint = fldRefWire.GetOrCreateClassicFldDIVersionIndependent().GetLookAtPointStatus();
                    if (lookAtPoint != null)
                    {
                        lookAtPoint.StatusFlags |= DebugInformationFLDClassicV12_0StatusFlag.DIInvalidForKop;
                    }
                }
            }

            if (fldRef != null)
            {
                // if we are the wirePart, check whether there is also a PartWire for the DI
                if (current.PartKey != 0)
                {
                    DebugInformationPartClassicV12_0 partNode = current.FldParts.PartSelector(FldPartsVectorType.PartWire);
                    if (partNode != null)
                    {
                        DebugInformationFLDClassicV12_0 part = null;
                        DebugInformationFLDClassicV12_0 fldRefPart = fldRef.GetOrCreateClassicFldDIVersionIndependent();

                        // Negated pins invert a copy, so the reference DI shared by other pins
                        // keeps its sign.
                        if (!current.Negated)
                        {
                            part = fldRefPart;
                        }
                        else
                        {
                            part = new DebugInformationFLDClassicV12_0(-1);
                            fldRefPart.CopyDIInfoTo(part, false);
                            if (part.GetLookAtPointStatus() != null)
                            {
                                part.GetLookAtPointStatus().NegatedResult = !part.GetLookAtPointStatus().NegatedResult; // need this because box param may be negated by an not to connection e.g. add(in1=TRUE, in2=IW0) ==> output is withInNegation ==> because we must handle an not
                            }
                        }

                        if (part != null)
                        {
                            part.CopyDIInfoTo(partNode.GetOrCreateClassicFldDIVersionIndependent(), false);
                        }
                    }
                }

                // if target has a wire, check whether the wire of the DI location is the same
                if (current.WireKey != 0 && fldRef.DebugInformationWire != null && fldRef.DebugInformationWire.UId != current.WireKey)
                {
                    DebugInformationWireClassicV12_0 wireNode = current.FldParts.WireSelector(FldPartsVectorType.PartWire);
                    if (wireNode != null)
                    {
                        DebugInformationFLDClassicV12_0 wire = null;
                        DebugInformationFLDClassicV12_0 fldRefWire2 = fldRef.GetOrCreateClassicFldDIVersionIndependent();

                        if (!current.Negated)
                        {
                            wire = fldRefWire2;
                        }
                        else
                        {
                            wire = new DebugInformationFLDClassicV12_0(-1);
                            fldRefWire2.CopyDIInfoTo(wire, false);
                            if (wire.GetLookAtPointStatus() != null)
                            {
                                wire.GetLookAtPointStatus().NegatedResult = !wire.GetLookAtPointStatus().NegatedResult; // need this because box param may be negated by an not to connection e.g. add(in1=TRUE, in2=IW0) ==> output is withInNegation ==> because we must handle an not
                            }
                        }

                        if (wire != null)
                        {
                            wire.CopyDIInfoTo(wireNode.GetOrCreateClassicFldDIVersionIndependent(), false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// special function for writing the DebugInformation of a standard FLT Block, because the partDI and wireDI are different for this Block
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        private void WritePartWireDI(DebugInformationNodeClassicV12_0 current,
                DebugInformationFLDClassicV12_0 partDI, DebugInformationFLDClassicV12_0 wireDI)
        {
            // Writes part and wire DI without their child look-at points.
            this.WritePartWireDI(current, partDI, false, wireDI, false);
        }

        /// <summary>
        /// writes the debugInformation for a TabOp-Node (which is part not connected TrueWire)
        /// </summary>
        /// <param name="current">the current node</param>
        /// <param name="tabDI">the debug information to store</param>
        /// <returns>false if no DI should be written, true if debugInformation was already written </returns>
        private bool WriteTabDI(DebugInformationNodeClassicV12_0 current, DebugInformationFLDClassicV12_0 tabDI)
        {
            if (current.WireKey != 0 && tabDI != null)
            {
                DebugInformationWireClassicV12_0 wireDITab = current.FldParts.WireSelector(FldPartsVectorType.PartWire);
                // Only a wire with more than two connections is written. Its existing children are
                // saved and then put back after the copy.
                if (wireDITab != null && wireDITab.DebugInformationConnections.Length > 2) // more than "simple Contact Wire" => normally this should never be true - if it should, we have parallel TabOp without Connection
                {
                    List<DebugInformationFLDClassicV12_0.LookAtPoint> childKeys = null;
                    if (wireDITab.GetOrCreateClassicFldDIVersionIndependent().GetLookAtPointStatus() != null && wireDITab.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation.Count > 0)
                    {
                        childKeys = new List<DebugInformationFLDClassicV12_0.LookAtPoint>();
                        foreach (KeyValuePair<DebugInformationFLDClassicV12_0.ChildKeyBase, DebugInformationFLDClassicV12_0.LookAtPoint> childKey in wireDITab.FldDIElementClassic.GetLookAtPointStatus().ChildDebugInformation)
                        {
                            childKeys.Add(childKey.Value);
                        }
                    }
                    tabDI.CopyDIInfoTo(wireDITab.GetOrCreateClassicFldDIVersionIndependent(), false);
                    if (childKeys != null)
                    {
                        foreach (DebugInformationFLDClassicV12_0.LookAtPoint childKey in childKeys)
                        {
                            // move the lookpoint to the status
                            wireDITab.FldDIElementClassic.GetOrCreateLookAtPointStatus().ChildDebugInformation.Add(childKey.ChildKey, childKey);
                        }
                    }
                }
            }

            // Always returns true, whether or not anything was written.
            return true;
        }

        /// <summary>
        /// special function for writing the DebugInformation of a numericelement
        /// </summary>
        /// <param name="son">the child of the current DebugInformationNodeClassic</param>
        private void WriteTimerCounterNumericalsDI(DebugInformationNodeClassicV12_0 son)
        {
            if (son != null)
            {
                if (son.IsCodeRelevant())
                {
                    WriteNumericConnectionDI(son);
                }

                if (son.Right != null)
                {
                    son = son.Right.Right; // skip Wirte-Codepart

                    if (son != null)
                    {
                        if (son.IsCodeRelevant())
                        {
                            WriteNumericConnectionDI(son);
                        }

                        son = son.Right; // Wirte-Codepart

                        if (son != null && son.IsCodeRelevant())
                        {
                            WriteNumericConnectionDI(son);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// writes the numeric DI of a unary instruction
        /// </summary>
        /// <param name="current">the current DebugInformationNodeClassic</param>
        private void WriteUnaryNumericalsDI(DebugInformationNodeClassicV12_0 current)
        {
            DebugInformationNodeClassicV12_0 child = current.Last;
            if (child != null)
            {
                if (child.IsCodeRelevant())
                {
                    WriteNumericConnectionDI(child);
                }

                child = child.Left;

                if (child != null && child.IsCodeRelevant())
                {
                    WriteNumericConnectionDI(child);
                }
            }
        }
        #endregion Methods
    }
}
