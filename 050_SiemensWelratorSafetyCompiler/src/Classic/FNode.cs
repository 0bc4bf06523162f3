using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// One node of a classic network (FNet.IterateNode creates it): the classic node with the
    /// contact idents and the parameters its sons hand up, split by Update into the sections of
    /// the call, and compiled through the macro of its instruction.
    /// </summary>
    internal class FNode : IFailsafeNode
    {
        private readonly FNet m_Net;
        private readonly IClassicNode m_Node;
        private readonly FNode m_ParentNode;
        private readonly int m_TeilpfadNr;
        private int m_TeilpfadInput;
        private readonly IClassicCompileFactory CompileFactory;
        private readonly IFailsafeObjectFactory ObjectFactory;

        // One entry per son that is no block interface, in the order of the sons: AddContactParam
        // gets its ident before the son is walked, AddParam its result after.
        private readonly List<IIdent> m_ContactParams = new List<IIdent>();
        private readonly List<F_Param> m_Params = new List<F_Param>();

        private readonly List<F_Param> m_InParams = new List<F_Param>();
        private readonly List<F_Param> m_OutParams = new List<F_Param>();
        private readonly List<F_Param> m_InOutParams = new List<F_Param>();
        private readonly List<F_Param> m_RetParams = new List<F_Param>();
        private readonly List<F_Param> m_OpParams = new List<F_Param>();

        private IFailsafeCompileMakro m_Makro;
        private IFDataBlock m_IdbCoded;

        public FNode(FNet net, IClassicNode node, FNode parentNode, int teilpfadNr, int teilpfadInput, int tpnLeftOfTab,
            IClassicCompileFactory compileFactory, IFailsafeObjectFactory objectFactory)
        {
            m_Net = net;
            m_Node = node;
            m_ParentNode = parentNode;
            m_TeilpfadNr = teilpfadNr;
            // Under a table (LogicRLTEI) the sons keep the input number of the table's left side.
            m_TeilpfadInput = tpnLeftOfTab > 0 ? tpnLeftOfTab : teilpfadInput;
            CompileFactory = compileFactory;
            ObjectFactory = objectFactory;
        }

        public IFailsafeProxyBlock Block => m_Net.Parent;

        public IClassicNode Node => m_Node;

        public IFailsafeNet Net => m_Net;

        public TypeClass SrcType => m_Node.SrcType;

        /// <summary>
        /// Counts the compiles of this node; a block that is compiled for several runtime groups
        /// compiles its nodes again.
        /// </summary>
        public int CompileRun { get; private set; }

        public string ClassicPbkCrc { get; set; }

        public int TeilpfadNumberInput
        {
            set => m_TeilpfadInput = value;
        }

        public IInstruction InstructionIdent => m_Node.GenericInterface;

        public List<F_Param> OpParams => m_OpParams;

        public List<F_Param> InParams => m_InParams;

        public List<F_Param> OutParams => m_OutParams;

        public List<F_Param> InOutParams => m_InOutParams;

        /// <summary>
        /// True when the node's result is wired on to a parent node (e.g. the ENO of a box).
        /// </summary>
        public bool ConnectFollows => m_ParentNode != null;

        public void AddContactParam(IIdent ident)
        {
            m_ContactParams.Add(ident);
        }

        public void AddParam(F_Param param)
        {
            m_Params.Add(param);
        }

        public IIdent GetContactParam(int index)
        {
            return index >= 0 && index < m_ContactParams.Count ? m_ContactParams[index] : null;
        }

        public bool IsCallOperation()
        {
            GateType gateType = m_Node.GateType;
            return gateType == GateType.CallBox || gateType == GateType.PolymorphicCallBoxGate || gateType == GateType.PolymorphicNoENOCallBoxGate;
        }

        /// <summary>
        /// An FB call carries its instance as an extra leading son, before EN.
        /// </summary>
        private int InstanceOffset => m_Node.Ident is IFBBlock ? 1 : 0;

        /// <summary>
        /// Runs once the whole network is read: the block or operand and the instance become the
        /// operator parameters, the sons' parameters are split by the sections of the call (EN
        /// and the inputs, outputs, in-outs, return value); a node without sections takes all
        /// its sons' parameters as inputs.
        /// </summary>
        public void Update()
        {
            m_OpParams.Clear();
            m_InParams.Clear();
            m_OutParams.Clear();
            m_InOutParams.Clear();
            m_RetParams.Clear();
            if (m_Node.Ident != null)
            {
                m_OpParams.Add(CreateParam(m_Node.Ident));
            }
            if (IsCallOperation())
            {
                IIdent instance = GetContactParam(0) ?? GetContactParam(1);
                m_OpParams.Add(instance != null ? CreateParam(instance) : null);
            }
#pragma warning disable CS0618
            if ((IsCallOperation() || m_Node.BlockInterface != null || m_Node.GenericInterface != null)
                && m_Node.CountSections(out int ins, out int outs, out int inouts, out int rets))
#pragma warning restore CS0618
            {
                int index = InstanceOffset;
                index = Take(m_InParams, index, ins + 1);
                index = Take(m_OutParams, index, outs);
                index = Take(m_InOutParams, index, inouts);
                Take(m_RetParams, index, rets);
            }
            else
            {
                m_InParams.AddRange(m_Params);
            }
        }

        private int Take(List<F_Param> target, int start, int count)
        {
            for (int i = start; i < start + count && i < m_Params.Count; i++)
            {
                target.Add(m_Params[i]);
            }
            return start + count;
        }

        private F_Param CreateParam(IIdent ident)
        {
            return new F_Param(ident, -1, CompileFactory, ObjectFactory);
        }

        public int CountInputs()
        {
            return InstanceOffset + m_InParams.Count;
        }

        private static F_Param GetAt(List<F_Param> list, int index)
        {
            return index >= 0 && index < list.Count ? list[index] : null;
        }

        public F_Param GetOpParam(int index) => GetAt(m_OpParams, index);

        public F_Param GetInParam(int index) => GetAt(m_InParams, index);

        public F_Param GetOutParam(int index) => GetAt(m_OutParams, index);

        public F_Param GetInOutParam(int index) => GetAt(m_InOutParams, index);

        public F_Param GetRetParam(int index) => GetAt(m_RetParams, index);

        public int GetOpParamCount() => m_OpParams.Count;

        public int GetInParamCount() => m_InParams.Count;

        public int GetOutParamCount() => m_OutParams.Count;

        public int GetInoutParamCount() => m_InOutParams.Count;

        public int GetRetParamCount() => m_RetParams.Count;

        /// <summary>
        /// The actual parameter wired to the formal parameter parName of the called block or
        /// instruction, or null.
        /// </summary>
        public IFailsafeParam GetActPar2FormParName(string parName)
        {
            int formalIndex = -1;
            if (m_Node.BlockInterface != null && m_Node.BlockInterface.BlockParameterInfos != null)
            {
                formalIndex = m_Node.BlockInterface.BlockParameterInfos.FindIndex(t => t.Name == parName);
            }
            if (formalIndex == -1 && InstructionIdent?.LibraryParameterInfo != null)
            {
                formalIndex = System.Array.FindIndex(InstructionIdent.LibraryParameterInfo, t => t.Name == parName);
            }
            if (formalIndex == -1)
            {
                return null;
            }
            // The sons start with the instance (FB) and EN, then follow the formal parameters.
            int index = formalIndex + InstanceOffset + 1;
            return index < m_Params.Count ? m_Params[index] : null;
        }

        /// <summary>
        /// True when this son is wired to an input (EN or an input) of the call parent.
        /// </summary>
        public bool IsInput(FNode parent)
        {
            int position = 0;
            for (IClassicNode son = parent.Node.FirstSon; son != null && son != m_Node; son = son.Right)
            {
                if (!(son.Ident is IBlockInterfaceInfo))
                {
                    position++;
                }
            }
#pragma warning disable CS0618
            if (!parent.Node.CountSections(out int ins, out _, out _, out _))
#pragma warning restore CS0618
            {
                return true;
            }
            return position < parent.InstanceOffset + ins + 1;
        }

        /// <summary>
        /// A plain operand needs a result bit of its own unless it is handed unnegated to an input
        /// of a call.
        /// </summary>
        public bool NeedsVke(bool isInput)
        {
            return !isInput || m_Node.Negated;
        }

        /// <summary>
        /// True for instructions that set the overflow bit; with considerLibProxy also for calls
        /// of F-library proxy blocks, which can set it in their code.
        /// </summary>
        public bool IsOVRelevant(bool considerLibProxy)
        {
            switch (m_Node.GateType)
            {
                case GateType.Add:
                case GateType.Sub:
                case GateType.Mul:
                case GateType.Div:
                case GateType.Mod:
                case GateType.Neg:
                case GateType.Abs:
                case GateType.Convert:
                case GateType.Round:
                case GateType.Trunc:
                case GateType.Ceil:
                case GateType.Floor:
                case GateType.Inc:
                case GateType.Dec:
                case GateType.Calc:
                    return true;
            }
            if (considerLibProxy && IsCallOperation())
            {
                IFBlock calledBlock = GetCalledBlock(out _);
                return calledBlock != null && CompileFactory.CreateClassicBlockHelper().IsFLibProxy(calledBlock);
            }
            return false;
        }

        /// <summary>
        /// True when this node writes the given interface member through one of its parameters.
        /// </summary>
        public bool IsParamInitialized(IMember param)
        {
            if (param == null)
            {
                return false;
            }
            return m_OpParams.Concat(m_OutParams).Concat(m_InOutParams).Concat(m_RetParams)
                .Any(p => p != null && p.StdParam != null && F_Param.IsWrite(p.StdParam)
                          && F_Param.GetIdentName(p.StdParam).TrimStart('#').Trim('"') == param.Name);
        }

        public IFBlock GetCalledBlock(out bool isMultiInst)
        {
            isMultiInst = false;
            if (!IsCallOperation())
            {
                return null;
            }
            if (InstructionIdent != null)
            {
                return CompileFactory.CreateClassicBlockHelper().GetCodeblockOfInstruction(InstructionIdent, "Siemens.Welrator.IECPL", this);
            }
            IIdent blockIdent = m_Node.Ident;
            if (blockIdent == null)
            {
                return null;
            }
            IOfflineBlockBase block;
            if (blockIdent is IInterfaceAccess interfaceAccess)
            {
                // A multi-instance: the FB is named by the type of the interface member.
                isMultiInst = true;
                block = CompileFactory.BlockFinder.FindBlockByName(Block.Block.FCpu, BlockClass.FunctionBlock, interfaceAccess.Type.Name);
            }
            else
            {
                BlockClass blockClass = blockIdent is IFBBlock ? BlockClass.FunctionBlock : blockIdent is IFCBlock ? BlockClass.FunctionCall : BlockClass.Unknown;
                block = CompileFactory.BlockFinder.FindBlockByName(Block.Block.FCpu, blockClass, F_Param.GetIdentName(blockIdent));
            }
            return block as IFBlock;
        }

        /// <summary>
        /// The called block even where the call is no plausible one (for the messages).
        /// </summary>
        public IFBlock GetAnyCalledBlock(out bool plausible)
        {
            IFBlock block = GetCalledBlock(out _);
            plausible = block != null;
            if (block == null && m_Node.Ident != null)
            {
                block = CompileFactory.BlockFinder.FindBlockByName(Block.Block.FCpu, BlockClass.Unknown, F_Param.GetIdentName(m_Node.Ident)) as IFBlock;
            }
            return block;
        }

        public IFBlock GetCalledBlockCoded(IDomainServiceProcessState progressbar, out bool isMultiInst)
        {
            IFBlock calledBlock = GetCalledBlock(out isMultiInst);
            if (calledBlock == null)
            {
                return null;
            }
            IFBlock coded = calledBlock is IFCodeBlock codeBlock ? Block.GetCalledCoded(codeBlock) : null;
            return coded ?? Block.Group.GetCodedBlock(calledBlock.Name);
        }

        public bool TryGetIdbIdent(out IDBBlock idBlock)
        {
            idBlock = (GetContactParam(0) ?? GetContactParam(1)) as IDBBlock;
            return idBlock != null;
        }

        public IFDataBlock GetIDB()
        {
            if (!IsCallOperation())
            {
                return null;
            }
            switch (GetContactParam(0) ?? GetContactParam(1))
            {
                case IDBBlock idbBlock:
                    return CompileFactory.BlockFinder.FindBlockByName(Block.Block.FCpu, BlockClass.DataBlock, F_Param.GetIdentName(idbBlock)) as IFDataBlock;
                case IGlobalAccess globalAccess:
                    return CompileFactory.BlockFinder.FindBlockByAdress(Block.Block.FCpu, BlockClass.DataBlock, globalAccess.DBNumber).OfType<IFDataBlock>().FirstOrDefault();
            }
            return null;
        }

        public IFDataBlock GetIDBCoded()
        {
            if (m_IdbCoded != null)
            {
                return m_IdbCoded;
            }
            IFDataBlock idb = GetIDB();
            return idb != null ? Block.Group.GetCodedBlock(idb.Name) as IFDataBlock : null;
        }

        /// <summary>
        /// The communication DB of a send or receive call (SEND_DB first, then RCV_DB).
        /// </summary>
        public IFDataBlock GetCommDB()
        {
            IFailsafeParam param = GetActPar2FormParName("SEND_DB") ?? GetActPar2FormParName("RCV_DB");
            if (param?.StdParam is IDBBlock dbIdent)
            {
                return Block.Program.GetBlock(BlockClass.DB, dbIdent.Number) as IFDataBlock;
            }
            return null;
        }

        public void CreateIdb()
        {
            if (IsCallOperation())
            {
                m_IdbCoded = Block.ProgramIntern.CreateIdb(this, Block.IdentManager) ?? m_IdbCoded;
            }
        }

        /// <summary>
        /// The macro of the instruction: the call macro (unconditional FB or FC call) for calls,
        /// else the one of the gate for its source and destination types, in the overflow variant
        /// when the next network reads the OV bit and the coil variant when a coil is wired on.
        /// </summary>
        public IFailsafeCompileMakro GetMakro()
        {
            if (m_Makro == null)
            {
                IFailsafeCompileMakroCollection makros = Block.ProgramIntern.Makros;
                string functionSet = Block.Program.FunctionSet;
                string instructionName = InstructionIdent?.Name ?? m_Node.GateType.ToString();
                if (IsCallOperation() && InstructionIdent == null)
                {
                    string id = InstanceOffset == 1 ? "FC_CALL_FB_UNCOND_300400" : "FC_CALL_FC_UNCOND_300400";
                    m_Makro = makros.Get(instructionName, id, functionSet);
                }
                else
                {
                    bool ov = IsOVRelevant(false) && Block.IsOvUsedInNextNet(m_Net);
                    m_Makro = makros.Get(instructionName, m_Node.SrcType, m_Node.DestType, ov, ConnectFollows, functionSet);
                }
            }
            return m_Makro;
        }

        /// <summary>
        /// Hands the sons' parameters to the network by path number (inputs first, outputs after
        /// them) and inserts the macro code of the node.
        /// </summary>
        public void Compile(IFailsafeCompileUnitFactory factory)
        {
            for (int i = 0; i < m_Params.Count; i++)
            {
                m_Net.SetContactParam(m_TeilpfadNr + i, m_Params[i]);
            }
            GetMakro()?.InsertMacroCode(factory, Block.Group, this, CompileFactory.LoadGlobalHwcnInfo(), m_TeilpfadNr, m_TeilpfadInput, out _);
            CompileRun++;
        }
    }
}
