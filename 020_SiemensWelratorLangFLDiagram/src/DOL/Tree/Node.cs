/*
 * Holds one node of a tree built from a diagram network. Each node links to its parent, its first
 * and last sons and its left and right brothers, and reaches its part and wire through integer
 * keys looked up in the tree's net. The gate assigned through GateType supplies pin identifiers
 * and part attributes, so it must be set, with Tree and its Net present, before PinId, OperandPin
 * or GetOutPinID are called. During code generation StoreNFForNextPin, helped by the static
 * NeedsNF and NeedTabAssignment, decides whether a son's result must be saved into an identifier
 * before the next brother's code runs. ToString and TestCompareSubTrees render and compare trees
 * for debugging.
 */
#region Using-Directives

using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.MigrationHooks;
using Siemens.Automation.DomainServices.RiViERa;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.SymbolTable;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.PLRegEx.DOLExternal.RegEx;
using Siemens.Welrator.Lang.PLRegEx.DOLPrivate.Symbols;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Automation.Utilities.Diagnostics;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.MC7plus.DOLExternal.MC7Core;
using Siemens.Welrator.Lang.PLInternal.DOLPrivate.Device;
using Siemens.Welrator.Lang.PLInterface.DOLExternal.Device;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.ResourceHandling.TIA.DOLExternal.Resource;
using Siemens.Welrator.Lang.Toolbox.Tia.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using BC = Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DOL.Compiler;
using Siemens.Automation.ObjectFrame.Services;
using Siemens.Automation.DomainServices.MigrationHooks.Adapters;
using Siemens.Automation.DomainServices.MigrationHooks.Adapters.External;
using Siemens.Automation.DomainServices.MigrationHooks.Adapters.Internal;
using Siemens.Automation.DomainServices.MigrationHooks.Internal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Exceptions;
using Siemens.Welrator.Lang.FLD.TextLad.Parser.Impl;
using Siemens.Welrator.Lang.Types.Interfaces.DOLExternal;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree
{
    /// <summary>
    /// a node of a logic/arithmetic tree
    /// </summary>
    internal class Node : IFLDNode
    {
        /// <summary>
        /// Backing field of Layer; it stays null both when no layer was set and when the default
        /// layer was assigned.
        /// </summary>
        private IFLDLayer m_Layer;
        #region Properties

        public bool FirstTabOperandToLoad { get; set; }
        public bool LastTabOperandToLoad { get; set; }
        public bool Determined { get; set; }

        /// <summary>
        /// These three checks are null-safe and report false when the node has no TreeReference at
        /// all.
        /// </summary>
        public bool HasOperand => TreeReference?.Operand != null;

        public bool HasOpLabel => TreeReference?.Operand is ILabel;

        public bool HasIdent => TreeReference?.Ident != null;

        /// <summary>
        /// Assigned from the tree's counter in the public constructor; it stays 0 when the node is
        /// built without a tree.
        /// </summary>
        public int NodeId { get; set; }

        public IFldPartsVector FldParts { get; }

        public IFLDTree Tree { get; set; }

        public string DbgInsType { get; set; } = string.Empty;

        /// <summary>
        /// Resolves the part by key on every read instead of caching it, so a node keeps working
        /// after parts in the net are replaced.
        /// </summary>
        public IFLDPart Part {
            get {
                // A key of 0 means no part is attached; this is checked before the net so no
                // lookup is attempted.
                if (PartKey == 0)
                    return null;

                if (Net == null)
                    return null;

                // A key that is not, or no longer, in the net's part table yields null rather than
                // an exception.
                if (Net.Parts.ContainsKey(PartKey))
                    return Net.Parts[PartKey];

                return null;
            }
        }

        /// <summary>
        /// Same lookup pattern as Part, applied to the net's wire table: key 0, a missing net or an
        /// unknown key all give null.
        /// </summary>
        public IFLDWire Wire {
            get {
                if (WireKey == 0)
                    return null;

                if (Net == null)
                    return null;

                if (Net.Wires.ContainsKey(WireKey))
                    return Net.Wires[WireKey];

                return null;
            }
        }

        public IFLDPartConnection ParentConnection { get; set; }

        /// <summary>
        /// Derived from the tree on each read, so a node without a tree has no net, which makes
        /// Part and Wire return null.
        /// </summary>
        public IFLDNet Net => Tree?.Net;

        public IFLDNode Parent { get; set; }
        public IFLDNode Left { get; set; }
        public IFLDNode Right { get; set; }
        public IFLDNode First { get; set; }
        public IFLDNode Last { get; set; }
        public int PartKey { get; set; }
        public int WireKey { get; set; }

        public IFLDGate Gate { get; set; }

        /// <summary>
        /// Reading gives Undef when no gate is attached; writing fetches the gate from the net's
        /// gate library and also replaces PartAttributes.
        /// </summary>
        public DOLPrivate.GateInterface.GateTypeInternal GateType {
            get {
                if (Gate == null)
                    return GateTypeInternal.Undef;

                return Gate.Type;
            }

            set {
                // Assigning the type the node already has keeps the current gate and, above all,
                // its existing part attributes.
                if (Gate != null && Gate.Type == value)
                    return;

                Gate = Net.Dependency.GateLib.Get(value);
                // New attributes are created for the new gate and this node's PartKey, so any
                // template values stored before, such as DestType or SrcType, are discarded.
                PartAttributes = Gate.NewPartAttributes(Net, PartKey);
            }
        }

        /// <summary>
        /// Gives Undef both when no gate is attached and when the gate has no family.
        /// </summary>
        public FamilyType FamilyType {
            get {
                if (Gate == null || Gate.Family == null)
                    return FamilyType.Undef;

                return Gate.Family.Type;
            }
        }

        public bool Negated { get; set; }

        /// <summary>
        /// The layer of the Node
        /// </summary>
        public IFLDLayer Layer {
            // Layer setter rules: null throws, and a default layer is stored as null, so Layer !=
            // null afterwards means a non-default layer was set.
            get => m_Layer;
            set {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                // Collapsing the default layer to null lets TestCompareSubTrees treat a non-null
                // Layer as a specific layer.
                if (value.IsLayerDefault) {
                    m_Layer = null;
                    return;
                }

                m_Layer = value;
            }
        }

        /// <summary>
        /// Attributes of an FBD entity. PartAttributes may be null.
        /// </summary>
        public IFLDPartAttributes PartAttributes { get; set; }

        /// <summary>
        /// destination type of an FBD comparator
        /// </summary>
        public TypeClass DestType {
            // Reads straight from PartAttributes, so the attributes must have been created, for
            // instance by setting GateType, before this getter is used.
            get {
                return (PartAttributes).DestType;
            }
            set {
                // The two values tested here are not written; any other type is stored as the
                // template value "DestType" through its enum name.
                if ((TypeClass)255 != value && (TypeClass)0 != value)
                    PartAttributes.SetTemplateValue(TemplateType.Type, "DestType", value.ToString());
            }
        }

        /// <summary>
        /// source type of an FBD comparator
        /// </summary>
        public virtual TypeClass SrcType {
            // A resolved part wins over the node's own attributes, so the attribute value is only
            // used while no part is found for PartKey.
            get {
                if (Part != null)
                    return Part.SrcType;
                else
                    return (PartAttributes).SrcType;
            }
            set {
                // Same filter as DestType: the two tested values leave the template untouched,
                // other types are stored under "SrcType".
                if ((TypeClass)255 != value && (TypeClass)0 != value)
                    PartAttributes.SetTemplateValue(TemplateType.Type, "SrcType", value.ToString());
            }
        }

        public int CommentId { get; set; }
        /// <summary>
        /// Starts at -1 and is not changed in this class.
        /// </summary>
        public int SourceCodeId { get; set; } = -1;

        /// <summary>
        /// Contains all information about the operand that must have been loaded before executing this node (or nil).
        /// The node does not have any information about other objects that must have been loaded.
        /// </summary>
        public IFLDTreeReference TreeReference { get; set; }

        public IFLDTreeReference LineLabel { get; set; }

        /// <summary>
        /// Empty when the reference is missing or its Ident is not a label, so callers can test
        /// with string.IsNullOrEmpty.
        /// </summary>
        public string OpLabel => (TreeReference?.Ident as ILabel)?.Name ?? string.Empty;

        /// <summary>
        /// Always empty here; ToString therefore prints an empty operation after the node id and
        /// for parent, brothers and sons.
        /// </summary>
        public string Operation => "";

        /// <summary>
        /// Nodes start visible.
        /// </summary>
        public bool Visible { get; set; } = true;

        private Node() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tree"></param>
        public Node(IFLDTree tree)
        {
            // The tree is stored before the id is drawn, and the id is only drawn when a tree is
            // given.
            Tree = tree;
            if (Tree != null)
            {
                NodeId = Tree.GetNextNodeId();
            }

            // The parts vector gets this node as owner, so it is created last, once the node's
            // tree and id are set.
            FldParts = new FldPartsVector.FldPartsVector(this);
        }

        #endregion

        /// <summary>
        /// gets the SourceUId of the OutPin which is the (only) intitial part (TAB-Operand) of a current node network.
        /// <p>
        /// The gate is creating the Id, because it has/knows all needed processor selection logic.
        /// </summary>
        /// <returns></returns>#
        public IFLDPartConnectionInternalUId OperandPin(CompilerSettings.TargetType targetType)
        {
            // Returns null when the gate knows no operand pin for the target; Gate itself must not
            // be null.
            if (Gate.GetOperandPin(targetType) == null)
                return null;

            return Gate.GetOperandPin(targetType).UId;
        }

        public IFLDReference GetFLDRef()
        {
            // Null when the node has no TreeReference; otherwise the reference's FLDRef.
            if (TreeReference != null)
                return TreeReference.FLDRef;
            else
                return null;
        }

        /// <summary>
        /// sets the AWLRef for the Node.
        /// </summary>
        public void SetAWLRef(IReference zRef, int awlStatementUId = 0)
        {
            // The reference is created on first use together with the statement id and the node's
            // net.
            if (TreeReference == null)
            {
                TreeReference = new TreeReference(zRef, awlStatementUId, Net);
            }
            else
            {
                // On an existing reference only the reference is updated; awlStatementUId is not
                // used in this branch.
                TreeReference.SetAWLRef(zRef);
            }
        }

        public void DeleteTreeReference()
        {
            // After this HasOperand, HasIdent and HasOpLabel all become false and GetFLDRef
            // returns null.
            TreeReference = null;
        }

        // hint: parameter son can be derived from iCon, but it costs runtime for every precondition 
        // if "son.Operand != null"
        public void StoreNFForNextPin(IFLDNode son, IFLDPartConnection iCon, IFLDPlusFragment frag, bool negate, int iSon)
        {
            // All three inputs are required up front, even in the case where NeedsNF later decides
            // nothing is stored.
            if (son == null)
                throw new ArgumentNullException(nameof(son));

            if (iCon == null)
                throw new ArgumentNullException(nameof(iCon));

            if (frag == null)
                throw new ArgumentNullException(nameof(frag));

            //
            // we can store True (left rail) as TRUE to further evaluate OR shortcuts
            //
            if (NeedsNF(son))
            {
                // The first son that needs storing picks the target identifier; later sons reuse
                // the NF chosen here.
                if (NF == null)
                {
                    // For the last TAB operand the son's own identifier already holds the value,
                    // so it becomes NF and no temporary bit is needed.
                    if (son.LastTabOperandToLoad)
                    {
                        // son.TreeReference must be set in this branch, since its Ident is read
                        // directly.
                        NF = son.TreeReference.Ident;

                        // With iSon equal to 0 the value is already in the son's identifier, so no
                        // store is emitted; any later index emits the store.
                        if (iSon > 0)
                            StoreNF(iCon, frag, negate);
                    }
                    else
                    {
                        // Otherwise a fresh compiler bit is taken from the net's temporary
                        // identifiers and the result is stored into it.
                        NF = Net.TempIdentContainer.NextAvailableCompilerBit();
                        StoreNF(iCon, frag, negate);
                    }
                }
                else
                {
                    StoreNF(iCon, frag, negate);
                }

                // Marks that a stored result exists in NF for the following code.
                NFPending = true;
            }
        }

        /// <summary>
        /// Simple helper function to see if we should generate a SET, UPDATE source assignment.
        /// The rule is applied explicit for each leg going to a SET coil.
        /// </summary>
        /// <param name="current"></param>
        /// <returns></returns>
        internal static bool NeedTabAssignment(IFLDNode current)
        {
            // current.First must be set, since the walk starts at its right brother without a null
            // check.
            if (current == null)
                throw new ArgumentNullException(nameof(current));

            // The walk starts at the second son; the first son is not inspected.
            IFLDNode set = current.First.Right;
            int trueTabs = 0;

            bool needs = false;
            // The loop only stops early once needs is true and at least two plain TAB legs were
            // seen, since the result can no longer change.
            while ((needs == false || trueTabs <= 1) && set != null)
            {
                if (set.IsSetCoil())
                {
                    // The operand feeding the set coil is found through the gate's InWireNode; a
                    // missing operand counts as Undef and so as a non-TAB leg.
                    IFLDNode operand = set.Gate.InWireNode(set);

                    if ((operand == null ? GateTypeInternal.Undef : operand.Gate.Type) == GateTypeInternal.TabOperand)
                    {
                        // A non-negated TAB operand is the only leg that keeps needs false; a
                        // negated one forces the assignment.
                        if (operand.Negated == false)
                        {
                            trueTabs++;
                        }
                        else
                        {
                            needs = true;
                        }
                    }
                    else
                    {
                        //
                        // this leg is definitely not a simple TAB with state is FALSE
                        //
                        needs = true;
                    }
                }
                else
                {
                    // Any brother that is not a set coil forces the assignment as well.
                    needs = true;
                }

                set = set.Right;
            }

            // Fewer than two plain TAB legs also force it. Example: sons after the first are three
            // set coils each fed by a non-negated TAB, giving trueTabs 3 and needs false, so false
            // is returned; with one of them negated, true is returned.
            needs |= trueTabs <= 1;
            return needs;
        }

        /// <summary>
        /// Simple helper function to see if we should generate a NF, ... TO ... to store the output of son.
        /// </summary>
        /// <param name="son"></param>
        /// <returns></returns>
        public static bool NeedsNF(IFLDNode son)
        {
            // A missing son, or a son without a right brother, has no following code that could
            // lose its result.
            if (son == null)
                return false;

            if (son.Right == null)
                return false;

            // A set leaf as next brother never needs the stored value.
            if (son.Right.IsSetLeaf())
                return false;

            // For a pre-gate the answer is left to the gate: storing is needed only when its
            // generated code overwrites the result.
            if (son.Right.Gate is IFLDPreGate)
            {
                IFLDPreGate preGate = son.Right.Gate as IFLDPreGate;
                return preGate != null && preGate.GenerationOverwritesRLO(son.Right);
            }

            // Every other next brother is assumed to overwrite the result, so storing is needed.
            return true;
        }

        /// <summary>
        /// Store the result of the left node into NF for the next pin in fragLog
        /// </summary>
        private void StoreNF(IFLDPartConnection iCon, IFLDPlusFragment frag, bool negate)
        {
            // The operator depends only on negate; NF must already be set, since it is passed as
            // the target.
            PlusOperator plusOp = negate ? (PlusOperator)17 : (PlusOperator)15;
            frag.Generates(plusOp, iCon, NF);
        }

        public IFLDPartConnectionInternalUId GetOutPinID()
        {
            // note: this is NOT PinId(sonNumber)
            CompilerSettings.TargetType targetType = CompilerSettingsFLD.GetTargetType(Net);
            // A net without a target type falls back to MC7Plus, the same fallback used by PinId
            // and IsOut.
            if (CompilerSettings.TargetType.None == targetType)
                targetType = CompilerSettings.TargetType.MC7Plus;

            // The pin id comes from the part attributes with the gate passed in, so both must be
            // set.
            return PartAttributes.GetOutPinID(targetType, Gate);
        }

        /// <summary>
        /// Counts the brothers to the right of the leftmost one, i.e. all siblings minus one; for
        /// siblings A, B, C the result is 2.
        /// </summary>
        private int CountBrothers()
        {
            int count = 0;
            IFLDNode node = GetLeftMostBrother();
            IFLDNode first = node;
            for (; ; )
            {
                if (node.Right == null)
                    break;

                // Stops when the walk comes back to the start, so a circular brother chain cannot
                // loop forever.
                if (node.Right == first)
                    break;

                node = node.Right;
                count++;
            }

            return count;
        }

        public IFLDNode GetLeftMostBrother()
        {
            // The structure test is only run for nodes that have a parent.
            if (Parent != null)
                this.TestTreeStruckture();

            IFLDNode node = this;

            for (; ; )
            {
                if (node.Left == null)
                    break;

                // Stops when the walk reaches this node again, guarding against a circular chain
                // of Left links.
                if (node.Left == this)
                    break;

                node = node.Left;
            }

            return node;
        }

        public IFLDZIOrderFromNode GetZIOrder(bool reset)
        {
            // Null-propagating: null comes back when there is no tree or the tree supplies no
            // provider.
            return Tree?.GetZIOrderProvider(reset)?.GetZIOrderForNode(this);
        }

        /// <summary>
        /// Set to true by StoreNFForNextPin whenever a result has been stored into NF.
        /// </summary>
        public bool NFPending { get; set; }

        /// <summary>
        /// Identifier that receives a son's result for the next pin; once set, later
        /// StoreNFForNextPin calls store into it again.
        /// </summary>
        public IIdent NF { get; set; }

        /// <summary>
        /// Returns a string put together by the operation values of the instance and its subtree.
        /// Every node is surrounded by brackets. Sons are comma separated.
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            // Mode 100 is positive, so both the node details and its relations are printed.
            return ToString(100);
        }

        /// <summary>
        /// Returns a string put together by the operation values of the instance and its subtree.
        /// Every node is surrounded by brackets. Sons are comma separated.
        /// </summary>
        /// <returns>string</returns>
        public string ToString(int mode)
        {
            // sep holds the text put before the next item; each branch sets it back to "," after
            // appending, so only the first item can go without a comma.
            string sep = ",";
            string str = Operation;
            string temp = string.Empty;

            // A negative mode skips both sections, so the result is an empty string.
            if (mode >= 0)
            {
                // Without an operand the first appended item follows the "=" directly, since there
                // is no operand text to separate from.
                if (!HasOperand)
                    sep = "";

                temp = $"Node({NodeId.ToString()}) = {str}";

                if (Negated)
                {
                    temp += sep + " Negated";
                    sep = ",";
                }

                if (HasOperand)
                {
                    IOperand operand = TreeReference.Operand;
                    // The operand is cast to IIdent for its display text, so operands here are
                    // expected to implement that interface.
                    temp += sep + " Operand = " + ((IIdent) operand).Display();

                    if (operand is IStorage && !string.IsNullOrEmpty(((IStorage)operand).AbsDispString))
                        temp += " (" + ((IStorage)operand).AbsDispString + ")";

                    if (operand is ITypeOperand && !string.IsNullOrEmpty(((ITypeOperand)operand).AbsDispString))
                        temp += " (" + ((ITypeOperand)operand).AbsDispString + ")";

                    sep = ",";
                }

                // The label is printed only when it is non-empty, an operand exists, and the label
                // differs from the operand's display text.
                if (!string.IsNullOrEmpty(OpLabel) && HasOperand && OpLabel != TreeReference.Operand.Display())
                {
                    temp += sep + " Label = " + OpLabel;
                    sep = ",";
                }
            }

            if (mode > 0)
            {
                if (Parent != null)
                {
                    temp += sep + $" - Father({Parent.NodeId.ToString()}) = {Parent.Operation.ToString()}";
                    sep = ",";
                }

                // Brothers are counted via CountBrothers and sons via the CountSons extension;
                // each is printed only when non-zero.
                int brothers = CountBrothers();
                int sons = this.CountSons();
                if (sons >= 1)
                {
                    temp += sep + $" Sons = {sons} ";
                    sep = ",";
                }

                if (brothers != 0)
                {
                    temp += sep + $" # Brothers = {brothers}";
                    sep = ",";
                }

                if (Left != null)
                {
                    temp += sep + " Left Brother = " + Left.Operation.ToString();
                    sep = ",";
                }

                if (Right != null)
                {
                    temp += sep + " Right Brother = " + Right.Operation.ToString();
                    sep = ",";
                }

                if (First != null)
                {
                    // A single son, or first and last being the same node, is printed as one Son
                    // entry.
                    if (Last == null || Last == First)
                    {
                        temp += sep + " Son = " + First.Operation.ToString();
                        sep = ",";
                    }
                    else
                    {
                        temp += sep + " First Son = " + First.Operation.ToString();
                        temp += ", Last Son = " + Last.Operation.ToString();
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// gets the Gate's UId of a barName's line.
        /// <p>
        /// The gate is creating the Id, because it has/knows all needed processor selection logic.
        /// </summary>
        /// <param name="sonNumber"></param>
        /// <returns></returns>#
        public virtual IFLDPartConnectionInternalUId PinId(int sonNumber)
        {
            // note: this is NOT GetOutPinID()
            CompilerSettings.TargetType targetType = CompilerSettingsFLD.GetTargetType(Net);
            if (CompilerSettings.TargetType.None == targetType)
                targetType = CompilerSettings.TargetType.MC7Plus;

            // A parent connection, when set, overrides the gate's pin computation and the son
            // number is ignored.
            if (ParentConnection != null)
                return ParentConnection.UId;

            // Otherwise the gate builds the id from the target, son number and part attributes.
            return Gate.GetPinID(targetType, sonNumber, PartAttributes);
        }

        protected virtual bool IsOut(int sonNumber)
        {
            // note: this is NOT GetOutPinID()
            CompilerSettings.TargetType targetType = CompilerSettingsFLD.GetTargetType(Net);
            if (CompilerSettings.TargetType.None == targetType)
                targetType = CompilerSettings.TargetType.MC7Plus;

            // The gate decides from son number and target whether the pin is an output.
            return Gate.IsOutPin(sonNumber, targetType);
        }

        // Node related debug printing

        public static void WriteDebugAndConsoleMessage(string message)
        {
        }
        /// <summary>
        /// Forwards the message only when the flag is set, letting callers switch warnings and
        /// errors separately.
        /// </summary>
        public static void WriteDebugAndConsoleMessage(bool bEnable, string message)
        {
            if (bEnable)
                WriteDebugAndConsoleMessage(message);
        }

        public static bool TestCompareSubTrees(IFLDNode one, IFLDNode two)
        {
            // Default call: warnings and errors are reported, and no statements are passed.
            return TestCompareSubTrees(one, two, true, true, false, (IAwlStatement[])null);
        }
        
        internal static bool TestCompareSubTrees(IFLDNode one, IFLDNode two, bool bEnableWarnings, bool bEnableErrors, bool bEnableDIErrors, IAwlStatement[] awlStatements)
        {
            bool bStatus = true;

            // Two missing nodes count as equal; only one missing counts as a mismatch.
            if (one == null && two == null)
            {
                return true;
            }

            if (one == null)
            {
                bStatus = false;
                WriteDebugAndConsoleMessage(bEnableErrors, "Error: One is null but two has a node");
                return false;
            }

            if (two == null)
            {
                bStatus = false;
                WriteDebugAndConsoleMessage(bEnableErrors, "Error: One has a node but two is null");
                return false;
            }

            // The gate type check comes first; the negation and operand checks run only when the
            // gate types agree.
            if (one.GateType != two.GateType)
            {
                // DB Gate compare is causing problems so move them out
                if (one.GateType == GateTypeInternal.Contact && one.Layer != null && one.Layer.IsLayerCode == false && two.GateType == GateTypeInternal.Nop)
                {
                    // DB Stuff, allow a Nop to match a DB Layer
                }
                else
                    if (two.GateType == GateTypeInternal.Contact && two.Layer != null && two.Layer.IsLayerCode == false && one.GateType == GateTypeInternal.Nop)
                {
                    // DB Stuff, allow a Nop to match a DB Layer
                }
                else
                {
                    // An AND wrapper is skipped when its first son has the other node's gate type,
                    // and that son is compared to the other node instead.
                    if (one.GateType == GateTypeInternal.And && one.First != null && one.First.GateType == two.GateType)
                    {
                        WriteDebugAndConsoleMessage(bEnableWarnings, "WARNING: Ignoring AND");
                        bStatus = TestCompareSubTrees(one.First, two, bEnableWarnings, bEnableErrors, bEnableDIErrors, awlStatements);
                    }
                    else
                        if (two.GateType == GateTypeInternal.And && two.First != null && two.First.GateType == one.GateType)
                    {
                        WriteDebugAndConsoleMessage(bEnableWarnings, "WARNING: Ignoring AND");
                        bStatus = TestCompareSubTrees(one, two.First, bEnableWarnings, bEnableErrors, bEnableDIErrors, awlStatements);
                    }
                    else
                    {
                        WriteDebugAndConsoleMessage(bEnableErrors, "Error: One is of Gate " + one.GateType.ToString() + ", but two is of Gate " + two.GateType.ToString());
                        bStatus = false;
                    }
                }
            }
            else if (one.Negated != two.Negated)
            {
                WriteDebugAndConsoleMessage(bEnableErrors, "Error: One has negation state: " + (one.Negated ? "negated" : "not negated") + ", but two has negation state: " + (two.Negated ? "negated" : "not negated"));
                bStatus = false;
            }
            else
            {
                // Operands are only compared for Contact and Coil gates, and only when both nodes
                // have one.
                if (one.GateType == GateTypeInternal.Contact || one.GateType == GateTypeInternal.Coil)
                {
                    if (one.HasOperand && two.HasOperand)
                    {
                        Type typeOne = one.TreeReference.Operand.GetType();
                        Type typeTwo = two.TreeReference.Operand.GetType();
                        bool matchingtypes = false;
                        // Operand runtime types must be equal; the only other accepted pair is
                        // GlobalAccessWrapper against GlobalAccess, matched by type name in either
                        // order.
                        if (typeOne == typeTwo)
                        {
                            matchingtypes = true;
                        }
                        else
                        {
                            if (typeOne.Name == "GlobalAccessWrapper" && typeTwo.Name == "GlobalAccess")
                            {
                                matchingtypes = true;
                            }
                            else if (typeTwo.Name == "GlobalAccessWrapper" && typeOne.Name == "GlobalAccess")
                            {
                                matchingtypes = true;
                            }
                        }

                        if (matchingtypes == false)
                        {
                            WriteDebugAndConsoleMessage(bEnableErrors, "Error: Gate type: " + one.GateType.ToString() + " The nodes have different Operand types: " +
                                                                         " Operand type one: " + typeOne.ToString() + ", Operand type two: " + typeTwo.ToString());
                            bStatus = false;

                        }
                        else if (one.TreeReference.Operand.Type.TypeClass != two.TreeReference.Operand.Type.TypeClass)
                        {
                            WriteDebugAndConsoleMessage(bEnableErrors, "Error: Gate type: " + one.GateType.ToString() + " The nodes have different Operand types: " +
                                                                         " Operand type one: " + one.TreeReference.Operand.Type?.ToString() + ", Operand type two: " + two.TreeReference.Operand.Type?.ToString());
                            bStatus = false;
                        }
                        else if (one.TreeReference.Operand is IConstant && two.TreeReference.Operand is IConstant)
                        {
                            // Constants whose display strings match are equal without looking at
                            // format or value.
                            if (one.TreeReference.Operand.AbsDispString != two.TreeReference.Operand.AbsDispString)
                            {
                                IConstant oneOperand = (IConstant)one.TreeReference.Operand;
                                IConstant two1Operand = (IConstant)two.TreeReference.Operand;
                                // With different display strings the formats must match before
                                // values are compared.
                                if (oneOperand.ConstantFormat != two1Operand.ConstantFormat)
                                {
                                    WriteDebugAndConsoleMessage(bEnableErrors, "Error: Gate type: " + one.GateType.ToString() + " The nodes have different Constant format's: " +
                                                                                 " Format one: " + oneOperand.ConstantFormat + ", Format two: " + two1Operand.ConstantFormat);
                                    bStatus = false;
                                }
                                else
                                {
                                    bool bStatus2 = false;
                                    // The listed formats compare either RealVal or Value64; the
                                    // formats in the last group, and any unlisted format, leave
                                    // bStatus2 false, so differing display strings count as a
                                    // mismatch.
                                    switch (oneOperand.ConstantFormat)
                                    {
                                        case (Format)1:
                                            {
                                                if (oneOperand.ConstantValue.RealVal == two1Operand.ConstantValue.RealVal)
                                                {
                                                    bStatus2 = true;
                                                }
                                            }
                                            break;

                                        case (Format)2:
                                        case (Format)3:
                                        case (Format)7:
                                        case (Format)8:
                                        case (Format)9:
                                        case (Format)12:
                                        case (Format)14:
                                        case (Format)15:
                                        case (Format)19:
                                        case (Format)22:
                                            {
                                                if (oneOperand.ConstantValue.Value64 == two1Operand.ConstantValue.Value64)
                                                {
                                                    bStatus2 = true;
                                                }
                                            }
                                            break;

                                        case (Format)4:
                                        case (Format)5:
                                        case (Format)6:
                                        case (Format)10:
                                        case (Format)11:
                                        case (Format)13:
                                        case (Format)16:
                                        case (Format)17:
                                        case (Format)18:
                                            break;
                                    }

                                    if (bStatus2 == false)
                                    {
                                        WriteDebugAndConsoleMessage(bEnableErrors, "Error: Gate type: " + one.GateType.ToString() + " The nodes have different Constant values AbsDispString: " + oneOperand.AbsDispString + ", AbsDispString: " + two1Operand.AbsDispString);
                                        bStatus = false;
                                    }

                                }
                            }
                        }
                        else if (one.TreeReference.Operand != null && two.TreeReference.Operand != null && one.TreeReference.Operand.AbsDispString != two.TreeReference.Operand.AbsDispString)
                        {
                            WriteDebugAndConsoleMessage(bEnableErrors, "Error: Gate type: " + one.GateType.ToString() + " The nodes have different Operand strings: " +
                                                                         " AbsDispString one: " + one.TreeReference.Operand.AbsDispString + ", AbsDispString two: " + two.TreeReference.Operand.AbsDispString);
                            bStatus = false;
                        }
                        else if (one.TreeReference.Operand.Display() != two.TreeReference.Operand.Display())
                        {
                            WriteDebugAndConsoleMessage(bEnableErrors, "Error: Gate type: " + one.GateType.ToString() + " The nodes have different Operand strings: " +
                                                                         " Display() one: " + one.TreeReference.Operand.Display() + ", Display() two: " + two.TreeReference.Operand.Display());
                            bStatus = false;
                        }
                    }
                }
            }

            // Sons are only compared when this node already matched, so one mismatch does not add
            // errors from its subtree.
            if (bStatus && one != null && two != null)
            {
                int sonsOne = one.CountSons();
                int sonsTwo = two.CountSons();
                // A different number of sons is only a warning; it alone does not make the result
                // false.
                if (sonsOne != sonsTwo)
                {
                    WriteDebugAndConsoleMessage(bEnableWarnings, "WARNING: Node type: " + one.GateType.ToString() + ": Node one has " + sonsOne.ToString() + " sons, but node two has " + sonsTwo.ToString() + " sons.");
                }

                // Compare up to the lesser number of sons for now
                IFLDNode pOne = one.First;
                IFLDNode pTwo = two.First;
                // Sons are paired left to right up to the shorter list, and the loop goes on after
                // a failure so every mismatch is reported.
                for (; pOne != null && pTwo != null; pOne = pOne.Right, pTwo = pTwo.Right)
                {
                    if (TestCompareSubTrees(pOne, pTwo, bEnableWarnings, bEnableErrors, bEnableDIErrors, awlStatements) == false)
                    {
                        bStatus = false;
                    }
                }
            }

            return bStatus;
        }
    }
}
