/*
 * Holds one network's node tree, rooted at Root, and turns it into statements. Compile rejects a
 * null fragment or a missing compile unit and treats an empty tree as success. Parse runs a
 * ClassicGenerator over Root, logging errors and clearing emitted statements on failure. After
 * success, the first network label is attached to the first statement and untyped 8- or 32-bit
 * constants are rebuilt. ConvertToAwlCompileTree and ConvertFromAwlCompileTree form a pair,
 * switched by AwlCompileTree, that reshapes each LREFCallsWithoutEN node. Node ids and compiler
 * bits are also handed out here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.Helper;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.OperandEndpoint;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.Helper;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Serialization;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromTreeProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.Helper;
using Siemens.Welrator.Lang.MC7plus.DOLInternal;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.BlockBase;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentContainer;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.Helper;
using Siemens.Welrator.Lang.MC7plus.DOLExternal.CodeObject;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternalInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Common.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.BIToIST;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Helper;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.BlockInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentContainer.Interfaces;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree
{
    internal class Tree : IFLDTree
    {
        /// <summary>
        /// Built lazily by GetZIOrderProvider and reused until a caller asks for a reset.
        /// </summary>
        private IZIOrderFromTreeProvider m_ZIOrderFromTreeProvider;

        public IFLDTreeReference NetworkLabel { get; set; }
        // ConvertTree influences the way code is created in DebugInfo and therefore shall only be set
        // when calling ReCompile.CheckAndConvertToFLDTree.
        public bool ConvertTree { get; set; }

        // CheckTree is set from Reinit or false otherwise.
        // CheckTree activates LDFormatChecker which identifies non-compilable errors.
        public bool CheckTree { get; set; }

        public IFLDNode Root { get; set; }
        public IFLDNet Net { get; }

        /// <summary>
        /// Serializes with the serializer's default options; the property is virtual, so a derived
        /// tree may replace this output.
        /// </summary>
        public virtual string DebugXmlTree
        {
            get { return TreeSerializer.WriteDebugXmlToString(this); }
        }

        public string DebugXmlTreeWithAwlToTreeDI
        {
            get
            {
                const bool addDebugInformation = true;
                const bool printLRefToEN = true;
                const bool printAssignments = true;
                // Uses the same serializer as DebugXmlTree, but with debug information, LRef-to-EN
                // output and assignments switched on; the third argument stays false.
                return TreeSerializer.WriteDebugXmlToString(this, addDebugInformation, false, printLRefToEN, printAssignments);
            }
        }

        public bool PlusTarget { get; set; }
        /// <summary>
        ///     Needed to distinguish between LREF without EN: Created by Tree or XNOP from user.
        /// </summary>
        public IList<IFLDNode> LREFCallsWithoutEN { get; set; } = new List<IFLDNode>();

        private int m_nodeId = 2; // 0 --> first.TopNodeId = Network, 1 --> first, 2 --> constant.TopNodeId = first

        public int BreakOnNodeId { get; set; }

        public bool UseInsertionCount { get; set; } = true;

        public Tree(IFLDNet net)
        {
            // A null net throws at once, because compiling, converting and compiler-bit handling
            // all go through Net.
            Net = net ?? throw new ArgumentNullException(nameof(net));
            BreakOnNodeId = -1;
        }

        public IZIOrderFromTreeProvider GetZIOrderProvider(bool reset)
        {
            // The provider is rebuilt when none exists yet or when reset is true. Otherwise the
            // same instance is returned, so whatever it gathered from an earlier tree shape is
            // kept.
            if (m_ZIOrderFromTreeProvider == null || reset)
            {
                m_ZIOrderFromTreeProvider = new ZIOrderFromTreeProvider(this, Net, Net.Dependency.CompileUnit);
            }
            return m_ZIOrderFromTreeProvider;
        }

        public IFLDZIOrderFromNode GetZIOrder(bool reset)
        {
            // Returns null when the tree has no root; otherwise the root node computes the order.
            return Root?.GetZIOrder(reset);
        }

        public bool NeedsSpecialAwlCompileTree()
        {
            // True only while the tree is still in normal form and at least one LREF call without
            // EN has been recorded, which is exactly when ConvertToAwlCompileTree would reshape
            // nodes.
            return (!AwlCompileTree && LREFCallsWithoutEN.Count > 0);
        }

        /// <summary>
        /// Enables special treatment of LREF calls that miss an EN. Searches LREF call network.
        /// </summary>
        public bool ConvertToAwlCompileTree()
        {
            // The flag is set before the loop. A second call changes nothing and returns true, and
            // a call that returns false leaves AwlCompileTree true with the earlier nodes already
            // converted.
            if (!AwlCompileTree)
            {
                AwlCompileTree = true;
                foreach (IFLDNode nodeLREF in LREFCallsWithoutEN)
                {
                    IFLDGate gate = nodeLREF.Gate;
                    IFLDNode tmpParent = nodeLREF.Parent;
                    // A call with no parent, or whose parent is a table gate, needs no
                    // restructuring and only receives the prepended contact below.
                    if (tmpParent != null && !(tmpParent.Gate is IFLDTabGate))
                    {
                        bool coilReplaced = false;
                        if (tmpParent.Gate is IFLDCoilGate)
                        {
                            // The coil is folded away only when it is the top node or sits
                            // directly under a table gate; a coil deeper in the logic falls
                            // through to the failure path.
                            if (tmpParent.Parent == null || tmpParent.Parent.Gate is IFLDTabGate)
                            {
                                // The son on the call's out pin takes over the coil's role,
                                // receiving its reference, parts and keys.
                                IFLDPartConnectionInternalUId outPinID = nodeLREF.GetOutPinID();
                                IFLDNode coilSonGn = nodeLREF.GetSon(outPinID.PinNumber.Value);
                                // A NOP son becomes a contact gate before it takes over from the
                                // coil.
                                if (coilSonGn.Gate.Type == GateTypeInternal.Nop)
                                {
                                    coilSonGn.Gate = nodeLREF.Tree.Net.Dependency.GateLib.Get(GateTypeInternal.Contact);
                                }
                                // The coil's tree reference is copied only when the son has none
                                // of its own.
                                if (coilSonGn.TreeReference == null)
                                {
                                    coilSonGn.TreeReference = tmpParent.TreeReference;
                                }
                                else if (coilSonGn.TreeReference != null)
                                {
                                    IFLDTreeReference treeReference = coilSonGn.TreeReference;
                                    Ident ident = treeReference.Ident as Ident;
                                }
                                // The coil's debug parts are appended to the son so they are not
                                // lost when the coil node is replaced.
                                foreach (INetDebugInformationProvider item in tmpParent.FldParts.Parts)
                                {
                                    coilSonGn.FldParts.Add(item);
                                }
                                // The wire key is inherited only if the coil has one and the son
                                // does not, whereas a nonzero coil part key always overwrites the
                                // son's.
                                if (tmpParent.WireKey != 0 && coilSonGn.WireKey == 0)
                                {
                                    coilSonGn.WireKey = tmpParent.WireKey;
                                }
                                if (tmpParent.PartKey != 0)
                                {
                                    coilSonGn.PartKey = tmpParent.PartKey;
                                }
                                // Root is moved first; otherwise it would still point at the coil
                                // that Replace removes.
                                if (Root == tmpParent)
                                {
                                    Root = nodeLREF;
                                }
                                // The call node is re-hung under the coil's parent and then takes
                                // the coil's place, so the coil drops out of the tree.
                                nodeLREF.Parent = tmpParent.Parent;
                                nodeLREF.Replace(tmpParent);
                                coilReplaced = true;
                            }
                        }
                        if (!coilReplaced)
                        {
                            string message = "BL_COMPILE_FAILED";
                            int partKey = tmpParent.PartKey;
                            // For logic gates in LAD networks, the reported part is the right
                            // neighbour of the parent's first son. Otherwise, a zero part key is
                            // resolved by repeatedly stepping to First.Right until a nonzero key
                            // or the end of the chain is reached.
                            if (tmpParent.Gate is IFLDLogicGate && Net.Language.IsAnyLAD())
                            {
                                tmpParent = tmpParent.First.Right;
                                partKey = tmpParent.PartKey;
                            }
                            else if (partKey == 0)
                            {
                                for (IFLDNode n = tmpParent; partKey == 0 && n.First.Right != null; n = n.First.Right, partKey = n.PartKey)
                                {
                                }
                            }
                            // Logs the failure against that part key and aborts the whole
                            // conversion at the first call that cannot be handled.
                            tmpParent.Tree.Net.Dependency.CompileUnit.LogMessage("FeedbackBlocklogic", message, Siemens.Automation.CommonServices.DisplayStrategy.None, partKey, ""); // BL_COMPILE_FAILED
                            return false;
                        }
                    }
                    // Every handled call gets a fresh contact as its first son;
                    // ConvertFromAwlCompileTree depends on this when it cuts out First.
                    IFLDNode contactGn = new Node(nodeLREF.Tree);
                    contactGn.Gate = nodeLREF.Tree.Net.Dependency.GateLib.Get(GateTypeInternal.Contact);
                    nodeLREF.PrependSon(contactGn);
                }
            }
            return true;
        }

        // Purpose is to convert the representation of a LREF back to ContactGate+CoilGate to allow creation of a valid DebugInformation.
        public bool ConvertFromAwlCompileTree()
        {
            // Acts only on a tree in the converted form; the flag is cleared before any node is
            // touched.
            if (AwlCompileTree)
            {
                AwlCompileTree = false;
                foreach (IFLDNode nodeLREF in LREFCallsWithoutEN)
                {
                    IFLDGate gate = nodeLREF.Gate;
                    // Removes the contact that ConvertToAwlCompileTree prepended, so this must run
                    // only on a tree produced by that method.
                    nodeLREF.First.CutOut();
                 
                    IFLDNode nodeConnectedToCoilPin = null;
                    IFLDPartConnectionInternalUId partConnectionInternalUId = nodeLREF.GetOutPinID(); 
                    // A numbered out pin maps straight to a son index; a named pin is looked up in
                    // the call's block interface.
                    if (partConnectionInternalUId is NumberedPinID)
                    {
                        int pinID = partConnectionInternalUId.PinNumber.Value;
                        nodeConnectedToCoilPin = nodeLREF.GetSon(pinID);
                    }
                    else
                    {
                        // search for the pin name
                        string name = partConnectionInternalUId.ToString();
                        // Named pins need the statement's call info, so the node is expected to be
                        // an AwlNode whose statement is an IBaseStatement.
                        IBlockInterfaceInfo mcis = ((IBaseStatement)(nodeLREF as AwlNode).Statement).CallInfo.BlockInterfaceInfo;
                        // find the parameter index (with pin there is no way do get the correct index)
                        int cnt = 1;
                        foreach (IBlockParameterInfo bpi in mcis.BlockParameterInfos)
                        {
                            if (bpi.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                            {
                                nodeConnectedToCoilPin = nodeLREF.GetSon(cnt);
                                break;
                            }
                            cnt++;
                        }
                    }
                    // If the out-pin son carries an operand, a new coil is inserted above the call
                    // and takes that operand. The son is reset to a NOP without a reference, which
                    // undoes the folding done by ConvertToAwlCompileTree.
                    if (nodeConnectedToCoilPin.TreeReference != null)
                    {
                        IFLDNode outMark = new AwlNode((nodeConnectedToCoilPin as AwlNode).awlToTree, (IFLDAwlNode)null);
                        outMark.GateType = GateTypeInternal.Coil;
                        nodeLREF.InsertParent(outMark);
                        outMark.TreeReference = nodeConnectedToCoilPin.TreeReference;
                        nodeConnectedToCoilPin.TreeReference = null;
                        nodeConnectedToCoilPin.GateType = GateTypeInternal.Nop;
                    }
                    IFLDNode opt = nodeLREF.First;
                    // When the call's first son is an IFLDAGate with exactly one son, that son
                    // replaces it, removing the single-input gate.
                    if (opt.Gate is IFLDAGate && opt.First == opt.Last)
                    {
                        opt.First.Replace(opt);
                    }
                }
            }
            return true;
        }

        private bool Parse(IFLDAwlFragment fragment, IIdentManager identManager)
        {
            // The debug creator is passed only if it implements
            // IDebugInformationCreatorFLDClassicCompiler; otherwise the generator receives null.
            ClassicGenerator.ClassicGenerator classicGenerator = new ClassicGenerator.ClassicGenerator(fragment,
                identManager, Net.DebugUnitInformationCreator as IDebugInformationCreatorFLDClassicCompiler, Net);

            if (classicGenerator == null)
                return false;

            Net.InitNextNetUId();
            // A non-null error message means failure. It is logged, and false propagates to
            // Compile, which then skips the label and constant passes.
            ErrorMessage errorMessage = classicGenerator.Parse(Root);
            if (errorMessage != null)
            {
                LogClassicGeneratorParseError(errorMessage);
                return false;
            }

            return true;
        }

        private void LogClassicGeneratorParseError(ErrorMessage errorMessage)
        {
            string errorMessageText = string.Join(" ", errorMessage.ErrorText);
            long errorNumber = errorMessage.ErrorNumber;
            // Without a specific error id, the generic BL_COMPILE_FAILED key is logged; either way
            // the message is tied to the error's UId.
            if (errorMessage.ErrorID == null)
            {
                Net.Dependency.CompileUnit.LogMessage("FeedbackBlocklogic", "BL_COMPILE_FAILED", Siemens.Automation.CommonServices.DisplayStrategy.None, errorMessage.UId, null);
            }
            else
            {
                Net.Dependency.CompileUnit.LogMessage("FeedbackBlocklogic", errorMessage.ErrorID, Siemens.Automation.CommonServices.DisplayStrategy.None, errorMessage.UId, null);
            }

            // Statements already emitted to the compiler are discarded after a failed parse.
            Net.Dependency.CompileUnit.GetAwlCompiler().ClearStatements();
        }

        public bool Compile(IFLDAwlFragment fragment)
        {
            if (fragment == null)
            {
                throw new ArgumentNullException(nameof(fragment));
            }
            IFLDNet net = Net;
            if (net.Dependency.CompileUnit == null)
            {
                throw new NetException("no CompileUnit");
            }
            // An empty tree counts as success with nothing generated.
            if (Root == null)
            {
                return true;
            }
            if (!Parse(fragment, Net.Dependency.IdentManager))
            {
                return false;
            }
            // The label and constant passes run only after a successful parse, because both work
            // on the statements it produced.
            UpdateFirstLabelOfNet(fragment);
            AdaptConstants(fragment.Compiler as IAwlStatementCompiler);
            return true;
        }

        private void AdaptConstants(IAwlStatementCompiler awlStatementCompiler)
        {
            // There is nothing to do without a statement compiler or with zero statements.
            if (awlStatementCompiler == null || awlStatementCompiler.StatementCount <= 0)
            {
                return;
            }
            foreach (IAwlStatement awlStatement in awlStatementCompiler.StatementArray)
            {
                // Only statements whose operation is AwlOperator.L are examined.
                if (awlStatement.Operation != AwlOperator.L)
                {
                    continue;
                }
                foreach (IReference op in awlStatement.Operands)
                {
                    // Null operands, non-constants and typed constants are left untouched.
                    if (op == null || !(op.Operand is IConstant constant) || constant.IsTypedConstant())
                    {
                        continue;
                    }
                    IInitInfo ii = constant.ConstantValue;
                    uint bitsize = IIECPLTypeSystemExtensions.TypeToBitsize(ii.DataType);
                    // Only untyped constants whose data type is 8 or 32 bits wide are rebuilt; a
                    // 16-bit constant, for example, is skipped.
                    if (bitsize != 8 && bitsize != 32)
                    {
                        continue;
                    }
                    // Format, type and value are written into a fresh init info from the ident
                    // manager, not into the existing one.
                    IInitInfo iiCopy = Net.Dependency.IdentManager.CreateInitInfo();
                    iiCopy.ConstantFormat = ii.ConstantFormat;
                    iiCopy.DataType = ii.DataType;
                    iiCopy.Value64 = ii.Value64;
                    // Hex, Timelit and Set constants keep their flags unchanged; every other
                    // format additionally gets FormatFlags.deprecatedCleanup.
                    if ( constant.ConstantFormat != Format.Hex && constant.ConstantFormat != Format.Timelit && constant.ConstantFormat != Format.Set)
                    {
                        iiCopy.ConstantFormatFlags = constant.FormatFlags | FormatFlags.deprecatedCleanup;
                    }
                    else
                    {
                        iiCopy.ConstantFormatFlags = constant.FormatFlags;
                    }
                    // The operand is swapped for a new constant built from the copy's value string
                    // and flags.
                    op.Operand = Net.Dependency.IdentManager.IdentFactory.CreateConstant(null, iiCopy.ValueString, iiCopy, iiCopy.ConstantFormatFlags);
                }
            }
        }

        private void UpdateFirstLabelOfNet(IFLDAwlFragment fragment)
        {
            if (Net.Labels.Count <= 0)
            {
                // no label at all
                return;
            }
            // the first statement must have the label
            IAwlStatement statementWithLabel = fragment.GetFirstStatement();
            if (statementWithLabel == null)
            {
                return;
            }
            // The label reference gets a fresh statement UID from the fragment's compiler, and
            // only the first entry of Net.Labels is used.
            int statementWithLabelId = fragment.Compiler.GetNextStatementUID();
            IIdent networkLabelIdent = Net.Labels.Values.First<IFLDLabel>().Ident;
            statementWithLabel.Label = Net.Dependency.BlockLogicExtractionInterface.CreateAwlReference(statementWithLabelId, networkLabelIdent);
            // With a classic-compiler debug creator, the labelled statement is also recorded under
            // Root as a NetworkLabel entry.
            if (Net != null && Net.DebugUnitInformationCreator is IDebugInformationCreatorFLDClassicCompiler)
            {
                ((IDebugInformationCreatorFLDClassicCompiler)Net.DebugUnitInformationCreator).AddAwlStatement(Root, StatementsVectorType.NetworkLabel, statementWithLabel);
            }
        }

        /// <summary>
        /// Compiled only into DEBUG builds; calls to it disappear elsewhere.
        /// </summary>
        [Conditional("DEBUG")]
        public void TestTreeStruckture()
        {
            if (Root != null)
            {
                Root.TestTreeStruckture();
            }
        }

        [Conditional("DEBUG")]
        public void TestTreeStruckture(IFLDNode startNode)
        {
            if (startNode != null)
            {
                startNode.TestTreeStruckture();
            }
        }

        public bool AwlCompileTree { get; set; }

        public int GetNextNodeId()
        {
            // Post-increment returns the current id and then advances, so with the default start
            // the first id handed out is 2.
            return m_nodeId++;
        }

        public void ResetNodeIds(int startNodeId)
        {
            // Sets the value the next GetNextNodeId call returns.
            m_nodeId = startNodeId;
        }

        public IIdent NextAvailableCompilerBit()
        {
            return Net.TempIdentContainer.NextAvailableCompilerBit();
        }

        public void ReturnCompilerBit( IIdent compilerBit )
        {
            // A null bit is ignored rather than passed to the container.
            if (compilerBit != null)
            {
                Net.TempIdentContainer.ReturnCompilerBit( compilerBit );
            }
        }
    }
}
