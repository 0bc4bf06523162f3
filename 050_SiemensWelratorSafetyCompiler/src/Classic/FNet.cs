/*
 * Turns one network of a failsafe block into compiled code in two passes. Read takes the network's
 * compile unit, gets its node tree and walks it depth first with IterateNode, creating an FNode
 * for each classic node through the compile factory. Along the way it collects those FNodes in
 * m_Nodes and records used DBs, called blocks, contact parameters and the highest teilpfad number
 * on the parent. Compile then emits code for each collected FNode into a new compile unit factory,
 * after an optional multi-instance call macro for lib proxies, and writes the unit. Read must run
 * first, since Compile works only on the nodes and label that Read stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic;

internal class FNet : IFailsafeNet
{
    private delegate bool F_IterateNodeCallback(IFailsafeCompileUnitFactory myUnitFactory, IClassicNode thisNode, int teilpfadNr, params object[] extraData);

    /// <summary>
    /// IsOneChannelNW checks whether the unit comment starts with this text followed by a newline.
    /// </summary>
    private const string NotRelevantNetworkComment = "?N?C?O?";

    private readonly F_ProxyBlock m_Parent;

    private readonly IFCompileUnit m_Unit;

    private readonly List<IFailsafeNode> m_Nodes;

    /// <summary>
    /// Maps each classic node to the first FNode added for it; m_Nodes can hold the same FNode
    /// twice, but this dictionary keeps only one entry per classic node.
    /// </summary>
    private readonly Dictionary<IClassicNode, IFailsafeNode> m_NodeDict;

    private readonly int m_NetNum = -1;

    private readonly string m_Comment = string.Empty;

    private IClassicNode m_RootNode;

    /// <summary>
    /// Keyed by teilpfad number; created lazily by SetContactParam, and null before the first set
    /// and again after Compile.
    /// </summary>
    private Dictionary<int, IFailsafeParam> m_ContactParams;

    private string m_NetworkLabel;

    /// <summary>
    /// Set during Read once any walked node has gate type LogicRLotov.
    /// </summary>
    private bool m_OvUsed;

    private readonly List<IInstruction> m_InstructionIdents;

    /// <summary>
    /// Text after the last '=' of a lib proxy network comment that begins with
    /// "?CodeAsCallofMultiinstance"; when it is non-null, Compile inserts the multi-instance call
    /// macro.
    /// </summary>
    private string m_LibProxyCallAsMultiInstance;

    private IClassicCompileFactory CompileFactory { get; }

    public IFailsafeProxyBlock Parent => m_Parent;

    public int NetNum => m_NetNum;

    public bool OVUsed => m_OvUsed;

    public List<IFailsafeNode> Nodes => m_Nodes;

    public string NetworkLabel => m_NetworkLabel;

    public IFCompileUnit Unit => m_Unit;

    public List<IInstruction> InstructionIdents => m_InstructionIdents;

    public FNet(F_ProxyBlock parent, IFCompileUnit unit, int netNum, IClassicCompileFactory compileFactory)
    {
        m_Parent = parent;
        m_Unit = unit;
        m_Nodes = new List<IFailsafeNode>(20);
        m_NodeDict = new Dictionary<IClassicNode, IFailsafeNode>();
        m_InstructionIdents = new List<IInstruction>();
        m_NetNum = netNum;
        CompileFactory = compileFactory;
    }

    /// <summary>
    /// The message shows the network number one-based, so m_NetNum 0 is reported as network 1.
    /// </summary>
    public string GetNetworkLocation()
    {
        return FeedbackMessageMap.Default.GetFeedbackMessage(FeedbackMessage.IDS_CMP_SRC_POS_NET, m_NetNum + 1).ToString();
    }

    /// <summary>
    /// Returns null both when no map exists yet and when the number has no entry.
    /// </summary>
    public IFailsafeParam GetContactParam(int teilpfadNr)
    {
        IFailsafeParam ident = null;
        m_ContactParams?.TryGetValue(teilpfadNr, out ident);
        return ident;
    }

    public void SetContactParam(int teilpfadNr, IFailsafeParam ident)
    {
        if (m_ContactParams == null)
        {
            m_ContactParams = new Dictionary<int, IFailsafeParam>();
        }
        if (m_ContactParams != null)
        {
            m_ContactParams[teilpfadNr] = ident;
        }
    }

    public bool HasNode(IClassicNode node)
    {
        return m_NodeDict.ContainsKey(node);
    }

    /// <summary>
    /// Throws KeyNotFoundException for a node that was never added; call HasNode first when unsure.
    /// </summary>
    public IFailsafeNode GetNode(IClassicNode node)
    {
        return m_NodeDict[node];
    }

    /// <summary>
    /// Registers the node's ident as a used DB of the runtime group whenever the node carries an
    /// ident.
    /// </summary>
    private void InitParam(IClassicNode thisNode, IFailsafeRuntimegroup alg)
    {
        if (thisNode != null && thisNode.Ident != null)
        {
            Parent.AddUsedDb(alg, thisNode.Ident);
        }
    }

    /// <summary>
    /// Recursive walk: prolog runs before the node's FNode exists, medium after the first child of
    /// an RLAB or RLABN node, and epilog after the node is added. A false result from a callback or
    /// a child stops the remaining siblings and skips this node's post-processing. Children get
    /// consecutive teilpfad numbers from the parent's, so a node numbered 3 with three sons passes
    /// 3, 4 and 5. Each recursive call passes the new FNode as extraData, so extraData[0] is always
    /// the parent FNode.
    /// </summary>
    private bool IterateNode(IFailsafeCompileUnitFactory myUnitFactory, IFailsafeRuntimegroup alg, IClassicNode thisNode, FNode parentNode, F_IterateNodeCallback prolog, F_IterateNodeCallback medium, F_IterateNodeCallback epilog, int teilpfadNr, int teilpfadNrInput, int tpnLeftOfTab, params object[] extraData)
    {
        bool result = true;
        bool isFirstChild = true;
        // The parent's maximum teilpfad number is raised for every node except a non-negated
        // LogicRLotunn.
        if (thisNode.GateType != GateType.LogicRLotunn || thisNode.Negated)
        {
            int ownTeilpfadNr = teilpfadNr;
            if (ownTeilpfadNr > m_Parent.MaxTeilpfadNr)
            {
                m_Parent.MaxTeilpfadNr = ownTeilpfadNr;
            }
        }
        if (thisNode.GateType == GateType.LogicRLotov)
        {
            m_OvUsed = true;
        }
        InitParam(thisNode, alg);
        IIdent ident = thisNode.Ident;
        IBlockInterfaceInfo identInfo = null;
        if (thisNode.Ident != null)
        {
            identInfo = thisNode.Ident as IBlockInterfaceInfo;
        }
        // The ident, even a null one, becomes a contact param of the parent unless it is a block
        // interface info.
        if (parentNode != null && identInfo == null)
        {
            parentNode.AddContactParam(ident);
        }
        if (prolog != null)
        {
            result = prolog(myUnitFactory, thisNode, teilpfadNr, extraData);
        }
        int childTeilpfadNr = teilpfadNr;
        int childTeilpfadNrInput = teilpfadNrInput;
        // The FNode is created before the children are walked so it can be handed to them as their
        // parent.
        FNode fNode = CompileFactory.CreateFNode(this, thisNode, parentNode, teilpfadNr, teilpfadNrInput, tpnLeftOfTab);
        IClassicNode thisNode2 = thisNode.FirstSon;
        while (thisNode2 != null && result)
        {
            // The next sibling is read before recursing, so the child's subtree walk does not
            // change which sibling comes next.
            IClassicNode classicNode = thisNode2.Right;
            result = IterateNode(myUnitFactory, alg, thisNode2, fNode, prolog, medium, epilog, childTeilpfadNr, childTeilpfadNrInput, tpnLeftOfTab, fNode);
            thisNode2 = classicNode;
            // An RLAB or RLABN node is added right after its first child's subtree and again at
            // the end, so it appears twice in m_Nodes and is visited twice by every loop over it.
            if (thisNode.GateType == GateType.LogicRLAB || thisNode.GateType == GateType.LogicRLABN)
            {
                if (isFirstChild)
                {
                    AddNode(fNode);
                    if (medium != null)
                    {
                        result = medium(myUnitFactory, thisNode, teilpfadNr, extraData);
                    }
                    isFirstChild = false;
                }
            }
            childTeilpfadNr++;
            // Under LogicRLTEI all children share the parent's input number instead of counting
            // up.
            if (thisNode.GateType != GateType.LogicRLTEI)
            {
                childTeilpfadNrInput++;
            }
            else
            {
                // tpnLeftOfTab is a parameter changed locally, so only the later children of this
                // node see the parent's teilpfad number.
                tpnLeftOfTab = teilpfadNr;
            }
        }
        if (result)
        {
            // For call nodes the communication DB and the called block are registered; the DB
            // argument comes from contact param 0, else 1.
            if (fNode.IsCallOperation())
            {
                IFDataBlock commDB = fNode.GetCommDB();
                if (commDB != null)
                {
                    Parent.ProgramIntern.AddCommunicationDB(commDB);
                }
                IInstruction genericInterface = fNode.Node.GenericInterface;
                IIdent ident2 = fNode.Node.Ident;
                IIdent dbParam = GetDbParam(fNode);
                Parent.AddCalledBlock(alg, genericInterface, ident2, dbParam, fNode);
            }
            AddNode(fNode);
            // Only recursive calls pass a one-element extraData; the root gets a null array from
            // Read and hands no param upward.
            if (extraData != null && extraData.Length == 1)
            {
                FNode fNode2 = extraData[0] as FNode;
                bool isInput = false;
                // isInput is only worked out when the parent is a call and the ident is not a
                // block interface info; otherwise NeedsVke gets false.
                if (thisNode.GateType == GateType.LogicRLotunn && fNode2 != null && fNode2.IsCallOperation() && identInfo == null)
                {
                    isInput = fNode.IsInput(fNode2);
                }
                F_Param param = null;
                // A LogicRLotunn that needs no VKE hands its first operand param up directly, most
                // other types get a new param numbered by teilpfadNr, and LogicRLTAB hands up
                // null.
                if (thisNode.GateType == GateType.LogicRLotunn && !fNode.NeedsVke(isInput))
                {
                    param = fNode.GetOpParam(0);
                }
                else if (thisNode.GateType != GateType.LogicRLTAB)
                {
                    param = CompileFactory.CreateParam(teilpfadNr);
                }
                // The param is added even when it is null, which is the LogicRLTAB case.
                if (fNode2 != null && identInfo == null)
                {
                    fNode2.AddParam(param);
                }
            }
            if (epilog != null)
            {
                result = epilog(myUnitFactory, thisNode, teilpfadNr, extraData);
            }
        }
        return result;
    }

    private IIdent GetDbParam(FNode node)
    {
        return node.GetContactParam(0) ?? node.GetContactParam(1);
    }

    private void AddNode(FNode node)
    {
        m_Nodes.Add(node);
        if (!m_NodeDict.ContainsKey(node.Node))
        {
            m_NodeDict.Add(node.Node, node);
        }
    }

    /// <summary>
    /// When several labels are defined in this network, the last one found wins; null means the
    /// network has no label.
    /// </summary>
    private string GetNetworkLabelName()
    {
        string result = null;
        IList identsOfNetwork = Parent.IdentManager.IdentManager.GetIdentsOfNetwork(Unit.RefId);
        if (identsOfNetwork != null)
        {
            foreach (object item in identsOfNetwork)
            {
                if (item is not ILabel label)
                {
                    continue;
                }
                foreach (CrossRefLocation location in label.Locations)
                {
                    if (location.AccessKind == CrossRefAccessKind.crsaLabelDefinition && location.NetId == Unit.RefId)
                    {
                        result = F_Param.GetIdentName(label);
                    }
                }
            }
        }
        return result;
    }

    internal bool UsedInNet(IIdent ident)
    {
        return ident.Locations.Any((CrossRefLocation t) => t.NetId == Unit.RefId);
    }

    /// <summary>
    /// Instruction idents come from this network's ident list; only when that yields none does it
    /// fall back to the parent's instruction idents that have a location in this network.
    /// </summary>
    private void GetInstructionIdents()
    {
        foreach (object item in Parent.IdentManager.IdentManager.GetIdentsOfNetwork(Unit.RefId))
        {
            if (item is IInstruction item2)
            {
                m_InstructionIdents.Add(item2);
            }
        }
        if (m_InstructionIdents.Count != 0)
        {
            return;
        }
        IEnumerable<IIdent> instructionIdents = Parent.InstructionIdents;
        if (instructionIdents == null)
        {
            return;
        }
        foreach (IIdent item3 in instructionIdents)
        {
            if (item3 is IInstruction instruction && UsedInNet(instruction))
            {
                m_InstructionIdents.Add(instruction);
            }
        }
    }

    /// <summary>
    /// Returns true without building nodes for empty unit XML, a unit containing "&lt;Parts /&gt;",
    /// or statement XML of a lib proxy language. Languages outside the listed set return false
    /// without logging. NullReferenceException and ApplicationException are logged as a build-tree
    /// error and give false.
    /// </summary>
    public bool Read(IFailsafeRuntimegroup alg)
    {
        bool result = true;
        try
        {
            string xml = m_Unit.Xml;
            // Runs before the empty checks, so an empty lib proxy network can still get its
            // multi-instance call in Compile.
            CheckLibProxyComment();
            if (string.IsNullOrEmpty(xml) || xml.Contains("<Parts />"))
            {
                return true;
            }
            if (xml.StartsWith("<Statements") && CompileFactory.CreateClassicBlockHelper().IsFLibProxy(Parent.Block.Language))
            {
                return true;
            }
            if (m_Unit.ProgrammingLanguage == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.LAD || m_Unit.ProgrammingLanguage == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.S7_graph || m_Unit.ProgrammingLanguage == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.FBD || m_Unit.ProgrammingLanguage == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.FBDSimple || m_Unit.ProgrammingLanguage == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.S7_gRAPH_PLUS || m_Unit.ProgrammingLanguage == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.BINARY)
            {
                GetInstructionIdents();
                // A failed lookup logs an error, while a successful lookup with a null root ends
                // as success with no nodes.
                if (!m_Unit.GetRootNode(out m_RootNode))
                {
                    LogErrBuildtree(alg);
                    return false;
                }
                if (m_RootNode != null)
                {
                    string networkLabelName = GetNetworkLabelName();
                    if (networkLabelName != null)
                    {
                        m_NetworkLabel = networkLabelName;
                        m_Parent.AddLabel(m_NetworkLabel, this);
                    }
                    if (m_RootNode != null)
                    {
                        // The root is walked without callbacks or parent and with all teilpfad
                        // numbers at 0.
                        IterateNode(null, alg, m_RootNode, null, null, null, null, 0, 0, 0, null);
                        IEnumerable<FNode> enumerable = Enumerable.OfType<FNode>(m_Nodes);
                        // Update runs only after the whole tree has been walked, so every FNode
                        // and every param handed up already exists.
                        foreach (FNode item in enumerable)
                        {
                            item.Update();
                        }
                    }
                }
            }
            else
            {
                result = false;
            }
        }
        catch (NullReferenceException)
        {
            LogErrBuildtree(alg);
            result = false;
        }
        catch (ApplicationException)
        {
            LogErrBuildtree(alg);
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Prefers the en-US comment and falls back to the default comment; for example
    /// "?CodeAsCallofMultiinstance=Inst_1" stores "Inst_1".
    /// </summary>
    private void CheckLibProxyComment()
    {
        if (!CompileFactory.CreateClassicBlockHelper().IsFLibProxy(m_Parent.Block))
        {
            return;
        }
        string comment = m_Unit.GetComment(CultureInfo.CreateSpecificCulture("en-US"));
        if (string.IsNullOrEmpty(comment))
        {
            comment = m_Unit.Comment;
        }
        if (!string.IsNullOrEmpty(comment) && comment.StartsWith("?CodeAsCallofMultiinstance"))
        {
            int lastEqualsIndex = comment.LastIndexOf('=');
            if (lastEqualsIndex >= 0)
            {
                m_LibProxyCallAsMultiInstance = comment.Substring(lastEqualsIndex + 1);
            }
        }
    }

    /// <summary>
    /// Only blocks that are not lib proxies log; the message carries a navigator to this network
    /// through its NetId.
    /// </summary>
    private void LogErrBuildtree(IFailsafeRuntimegroup alg)
    {
        if (!CompileFactory.CreateClassicBlockHelper().IsFLibProxy(m_Parent.Block))
        {
            IFCodeBlock refblock = m_Parent.BlockWithoutShadow;
            NameObjectCollection nameObjectCollection = new NameObjectCollection();
            nameObjectCollection.Add("NetId", m_Unit.RefId);
            var locationNavigator = new Siemens.Automation.Basics.Goto.CommandLocationNavigator(alg.Program.CreateEditCommand(refblock, nameObjectCollection));
            m_Parent.ProgramIntern.LogErrorMessage("S7F_ERR_BUILDTREE", m_Parent.BlockWithoutShadow.Name, GetNetworkLocation(), locationNavigator);
        }
    }

    /// <summary>
    /// Uses one factory per call, disposed at the end; nodes are compiled in m_Nodes order,
    /// including repeated entries.
    /// </summary>
    public void Compile(IFCodeBlock codedBlock, IFailsafeIdentManager codedIdentManager)
    {
        // noNodeCompiled stays true only when no FNode was compiled. A labelled network that is empty then
        // still gets a jump statement, so the label has a target.
        bool noNodeCompiled = true;
        IFailsafeCompileUnitFactory failsafeCompileUnitFactory = CompileFactory.CreateCompileUnitfactory(codedIdentManager);
        failsafeCompileUnitFactory.AppendCompileUnit(codedBlock, m_NetworkLabel, null);
        if (m_LibProxyCallAsMultiInstance != null)
        {
            // If the macro is not found, neither the call nor the start value signatures are
            // added.
            IFailsafeCompileMakro failsafeCompileMakro = Parent.ProgramIntern.Makros.Get("PolymorphicCallBoxGate", "FC_CALL_FB_UNCOND_300400", Parent.Program.FunctionSet);
            if (failsafeCompileMakro != null)
            {
                failsafeCompileUnitFactory.NameOfMultiinstanceItem = m_LibProxyCallAsMultiInstance;
                failsafeCompileMakro.InsertMacroCode(failsafeCompileUnitFactory, Parent.Group, null, CompileFactory.LoadGlobalHwcnInfo(), 0, 0, out _);
                AddStartvalSignaturesForLibProxy();
            }
        }
        foreach (FNode item in Enumerable.OfType<FNode>(m_Nodes))
        {
            item.Compile(failsafeCompileUnitFactory);
            noNodeCompiled = false;
        }
        if (noNodeCompiled && m_NetworkLabel != null)
        {
            failsafeCompileUnitFactory.AddStatement(Parent.Group, Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.SPA, null, 0, null, 0, NetNum);
        }
        // The unit is written without debug info and with NOPs removed.
        failsafeCompileUnitFactory.WriteCompileUnit(getDebugInfo: false, removeNops: true);
        failsafeCompileUnitFactory.Dispose();
        // The contact params are dropped, so GetContactParam returns null after Compile.
        m_ContactParams = null;
    }

    /// <summary>
    /// Adds one start value signature for each static member that has a multi-instance block;
    /// blocks without statics add none.
    /// </summary>
    private void AddStartvalSignaturesForLibProxy()
    {
        if (!Parent.Block.BlockInterface.HasStatics)
        {
            return;
        }
        IEnumerable<IFDataMember> enumerable = Enumerable.Where(Parent.Block.BlockInterface.Statics.Children, (IFDataMember t) => t.HasMultiInstanceBlock);
        foreach (IFDataMember item in enumerable)
        {
            IOfflineBlockBase multiInstanceBlock = item.MultiInstanceBlock;
            Parent.Group.AddStartvalSignature(multiInstanceBlock as IFCodeBlock, null, Parent.ProgramIntern.FailsafeBlockManager);
        }
    }

    /// <summary>
    /// When the unit comment is null, m_Comment, which is empty, is used; the comparison is ordinal
    /// and needs the trailing newline.
    /// </summary>
    internal bool IsOneChannelNW()
    {
        string value = NotRelevantNetworkComment;
        value += "\n";
        return (m_Unit.Comment ?? m_Comment).StartsWith(value, StringComparison.Ordinal);
    }

    /// <summary>
    /// Only FNode entries are compared; other IFailsafeNode types in Nodes are ignored.
    /// </summary>
    public bool ContainsInstrType(GateType instrID)
    {
        foreach (FNode item in Enumerable.OfType<FNode>(Nodes))
        {
            if (item.Node.GateType == instrID)
            {
                return true;
            }
        }
        return false;
    }

    public bool ContainsOVRelevantInstr()
    {
        foreach (FNode item in Enumerable.OfType<FNode>(m_Nodes))
        {
            if (item != null && item.IsOVRelevant(considerLibProxy: true))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true at the first call node whose called block has the requested failsafe block
    /// type; non-call nodes and null called blocks are skipped.
    /// </summary>
    public bool ContainsBlockCall(FailsafeBlockType blkType)
    {
        foreach (FNode item in Enumerable.OfType<FNode>(Nodes))
        {
            if (!item.IsCallOperation())
            {
                continue;
            }
            IFBlock calledBlock = item.GetCalledBlock(out var callVarianten);
            if (calledBlock != null && Parent.ProgramIntern.GetS7FBlkType(calledBlock) == blkType)
            {
                callVarianten = true;
                return callVarianten;
            }
        }
        return false;
    }
}
