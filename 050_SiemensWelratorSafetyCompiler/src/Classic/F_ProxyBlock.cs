/*
 * Wraps one failsafe code block during safety compilation: it reads the block's networks, collects
 * the blocks, instance data blocks and multi-instances the block calls, and builds a tree of child
 * proxies. It then drives the phases that create, size, fill and compile a hidden coded function
 * block for the source block. ReadBlockCode must run first, because it sets the runtime group, the
 * networks and the child proxies. The later phases are numbered 1 to 5 in their progress texts;
 * each one visits the child proxies recursively, and the interface, idb and code phases keep done
 * flags so a second call does not redo the work. Ident managers for the source block (or its
 * shadow copy) and for the coded block are opened on demand: the source one is reference-counted
 * through Register and Unregister, and the coded one is opened once by RegisterCoded and closed by
 * UnregisterCoded.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.AddIn.Common;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal.Meta;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BasicTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common.Exceptions;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Model.IdentManagement;
using Siemens.Welrator.Safety.Model.ObjectFrameAssemblyInfo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// A proxy belongs to one runtime group once ReadBlockCode has run. Proxies of called blocks
    /// are looked up in that group by block name, so a block reached from several callers is read
    /// only once.
    /// </summary>
    internal class F_ProxyBlock : F_Block, IFailsafeProxyBlock
    {
        /// <summary>
        /// Program that owns the compilation. It is also cast to the internal program interface for
        /// logging, block numbering, shadow tracking and macros.
        /// </summary>
        readonly IFailsafeProgram m_Program;
        /// <summary>
        /// Runtime group, set by ReadBlockCode. Every later phase that touches Group relies on it
        /// being set there first.
        /// </summary>
        private IFailsafeRuntimegroup m_Alg;
        /// <summary>
        /// The user's block as passed to the constructor. Lookups by CPU and the final failsafe
        /// attributes always use this block, never the shadow.
        /// </summary>
        private readonly IFCodeBlock m_Block;
        /// <summary>
        /// One entry per compile unit of the block (or of its shadow). Entries are filled in
        /// compile-unit order, so a list position and the net's index start out the same.
        /// </summary>
        private List<IFailsafeNet> m_Nets;
        /// list used temporarily during compilation
        private List<IIdent> m_Instructions;
        /// temporarily for CAS
        private IFCodeBlock m_ProxyShadow;   // when called block is in know how mode

        /// <summary>
        /// Backing store for MaxTeilpfadNr. CompileBlockInterface turns it into a reserve of two
        /// bytes per unit.
        /// </summary>
        private int m_MaxVkeZwerg;
        /// <summary>
        /// Reset to 0 at the start of ReadBlockCode. It is exposed so the macro compilation can
        /// number its labels.
        /// </summary>
        private int m_LabelCounter;
        /// <summary>
        /// Called code blocks keyed by AbsoluteName, so a later entry with the same key replaces an
        /// earlier one. ReadCalledBlocks turns these entries into child proxies.
        /// </summary>
        private Dictionary<string, IFCodeBlock> m_CalledBlocks;
        /// <summary>
        /// Multi-instance blocks that Program.GetBlock could not resolve, keyed by Name. The first
        /// entry for a name is kept.
        /// </summary>
        private IDictionary<string, IFCodeBlock> m_UnknownMultiInstances;
        /// <summary>
        /// Instance data blocks called from this block, keyed by Name. The dictionary is created
        /// lazily on the first entry, so it stays null when no IDB is found.
        /// </summary>
        private Dictionary<string, IFDataBlock> m_CalledIdbs;
        /// <summary>
        /// Maps user jump labels to the net that carries them. GetCodedLabel turns a label into the
        /// coded label text.
        /// </summary>
        private Dictionary<string, FNet> m_UserLabels;
        /// <summary>
        /// Looked up by GetCodedParam2StdParam using a standard parameter name.
        /// </summary>
        private readonly Dictionary<string, IFailsafeParam> m_StdPar2codedPar;

        /// <summary>
        /// Child proxies created by this proxy in ReadCalledBlocks. Every recursive phase, and
        /// Dispose, walks only this list.
        /// </summary>
        private List<IFailsafeProxyBlock> m_CalledProxies;

        /// <summary>
        /// Proxies that already existed in the group when this block called them. They are kept
        /// only so GetCalledCoded can find their coded block; no phase recurses through them.
        /// </summary>
        private List<IFailsafeProxyBlock> m_AllCalledProxies;
        /// <summary>
        /// When set, CompileTracerCorr inserts a second macro after the tracer macro.
        /// </summary>
        private bool m_IsProgrammBlock;

        /// <summary>
        /// Ident manager of Block, which is the shadow when one exists. It is created when
        /// m_RegisterCount is 0 and disposed when the count drops from 1.
        /// </summary>
        IFailsafeIdentManager m_Cookie;

        // used for ref count
        int m_RegisterCount;

        // result of CreateFailsafeBlock
        private IFCodeBlock m_CodedBlock;
        /// <summary>
        /// Ident manager of the coded block. RegisterCoded opens it only once, and UnregisterCoded
        /// disposes it.
        /// </summary>
        private IFailsafeIdentManager m_CookieCoded;
        /// <summary>
        /// Largest LocalDataSizeWithChildren seen among child proxies, in bytes. It is raised in
        /// CalcLocalsizeChildren.
        /// </summary>
        private uint m_MaxLddSizeChildren;
        /// <summary>
        /// Largest coded local data size among children. Both ImportImageBlocks (from called coded
        /// blocks) and CalcLocalsizeChildren raise it. CompileBlockInterface then passes it to the
        /// interface generator.
        /// </summary>
        private uint m_MaxLddSizeChildrenCoded;
        /// <summary>
        /// Name of the source block, captured at construction. It is used in progress texts and in
        /// error messages.
        /// </summary>
        private readonly string m_BlockName;
        /// <summary>
        /// The done flags make repeated interface, code and idb phases no-ops for this proxy. The
        /// child recursion and the progress update still run.
        /// </summary>
        private bool m_InterfaceDone;
        private bool m_CodeDone;
        private bool m_IdbsDone;


        /// <summary>
        ///  Get block you have to compile
        /// </summary>
        public IFCodeBlock Block
        {
            // While a shadow copy exists (library or know-how-protected source), its compile units
            // and idents are the ones read and registered. The original block stays reachable
            // through BlockWithoutShadow.
            get { return (m_ProxyShadow != null) ? m_ProxyShadow : m_Block; }
        }

        /// <summary>
        ///  Block that is compiled.
        /// </summary>
        public IFCodeBlock BlockWithoutShadow
        {
            get { return m_Block; }
        }

        public bool IsProgramBlock
        {
            // Set by the caller; only CompileTracerCorr reads it.
            get { return m_IsProgrammBlock; }
            set { m_IsProgrammBlock = value; }
        }

        /// <summary>
        /// maximum number of vke to realize - used to calc back up size
        /// </summary>
        public int MaxTeilpfadNr
        {
            // Stored here by the network reading code. CompileBlockInterface reads it when it
            // sizes the backup region.
            get { return m_MaxVkeZwerg; }
            set { m_MaxVkeZwerg = value; }
        }

        /// <summary>
        /// used to label compile markro for timer...
        /// </summary>
        public int LabelCounter
        {
            get { return m_LabelCounter; }
            set { m_LabelCounter = value; }
        }

        public IFailsafeProgram Program
        {
            get { return m_Program; }
        }
        public IFailsafeInternProgram ProgramIntern
        {
            // Null when the program does not implement the internal interface. Members such as
            // LogErrorMessage are then reached through a null reference.
            get { return m_Program as IFailsafeInternProgram; }
        }

        public IFailsafeRuntimegroup Group
        {
            // Null until ReadBlockCode assigns the runtime group.
            get { return m_Alg; }
        }

        // result of CreateFailsafeBlock
        public IFBlock CodedBlock
        {
            get { return m_CodedBlock; }
        }

        /// <summary>
        /// Stays -1 until GetCodedBlockNumber gets a free number from an internal program.
        /// CreateFCoded creates no block while it is -1.
        /// </summary>
        int m_CodedNr = -1;

        public int CodedFBNr
        {
            get { return m_CodedNr; }
        }

        public List<IFailsafeNet> Nets
        {
            get { return m_Nets; }
        }

        /// <summary>
        /// The source block's classic local data length plus the largest child requirement. For
        /// example, 20 own bytes and a child needing 40 give 60.
        /// </summary>
        private uint LocalDataSizeWithChildren
        {
            get { return BlockWithoutShadow.LocalClassicDataLength + m_MaxLddSizeChildren; }
        }

        private uint CodedLocalDataSizeWithChildren
        {
            get
            {
                // Before CreateFailsafeBlock has made the coded block, the standard size is the
                // best available estimate, so the else branch falls back to it.
                if (m_CodedBlock != null)
                {
                    uint multiInstanceRegLength = 0;
                    // Four extra bytes are reserved only when the block calls anything. For
                    // example, 30 coded local bytes, one call and 50 bytes for children give 30 +
                    // 4 + 50 = 84.
                    if (m_CalledBlocks.Any())
                    {
                        multiInstanceRegLength = 4;
                    }
                    return m_CodedBlock.LocalClassicDataLength + multiInstanceRegLength + m_MaxLddSizeChildrenCoded;
                }
                else
                {
                    return LocalDataSizeWithChildren;
                }
            }
        }

        /// <summary>
        /// When true at the end of ReadBlockCode, the proxy is recorded with the program's list of
        /// proxies with special accesses.
        /// </summary>
        public bool HasSpecialAccess { get; set; }

        // returns the identmanager with the used idents
        public IFailsafeIdentManager IdentManager
        {
            // Null unless Register has been called and not yet balanced by Unregister.
            get { return m_Cookie; }
        }

        /// <summary>
        /// Only allocates the collections and records the block. Nothing is read until
        /// ReadBlockCode.
        /// </summary>
        public F_ProxyBlock(IFailsafeProgram prog, Siemens.Welrator.Safety.Interface.FOM.IFCodeBlock block,
                            IClassicCompileFactory compileFactory, IFailsafeDevSetting devSettingService, Siemens.Welrator.Safety.Interface.KnowHowProtection.IFailsafeKnowHowProtection knowHowProtection, IFailsafeObjectFactory objectFactory)
            : base(compileFactory, devSettingService, knowHowProtection, objectFactory)
        {
            m_BlockAlreadyCalled = false;
            m_Program = prog;
            m_Block = block;
            // The capacity is one slot more than the compile-unit count; the list still grows if
            // more nets are added.
            m_Nets = new List<IFailsafeNet>(block.GetCompileUnits().Count() + 1);
            m_Instructions = new List<IIdent>();
            m_UserLabels = new Dictionary<string, FNet>(20);
            m_StdPar2codedPar = new Dictionary<string, IFailsafeParam>();
            m_CalledBlocks = new Dictionary<string, IFCodeBlock>();
            m_UnknownMultiInstances = new Dictionary<string, IFCodeBlock>();
            m_AllCalledProxies = new List<IFailsafeProxyBlock>();
            m_BlockName = block.Name;
        }


        /// <summary>
        /// For adapt label purpose
        /// </summary>
        /// <returns></returns>
        public int GetLabelCounter()
        {
            // Returns the same value as the LabelCounter property.
            return LabelCounter;
        }

        /// <summary>
        /// Registers every child proxy first (depth first), then this one, so each proxy's count
        /// rises by one.
        /// </summary>
        public void RegisterAll()
        {
            if (m_CalledProxies != null)
            {
                foreach (var proxy in m_CalledProxies.OfType<F_ProxyBlock>())
                {
                    proxy.RegisterAll();
                }
            }
            Register();
        }

        /// <summary>
        /// Reference-counted opening of the ident manager of Block. The manager is created when the
        /// count is 0, or when the manager is null despite a count. For example, Register twice
        /// then Unregister twice creates the manager once and disposes it on the second Unregister.
        /// </summary>
        public void Register()
        {
            // this happens sometimes, even if it should be not possible
            if ((m_RegisterCount == 0) || (m_Cookie == null))
            {
                // Block is the shadow when one exists, so the idents belong to the copy that is
                // actually read.
                m_Cookie = Block.RegisterIdentManager(false);
                m_Cookie.Register(false);
            }
            m_RegisterCount += 1;
        }

        /// <summary>
        /// Deletes the shadow copies of the whole child tree, children first. The field is cleared
        /// even when the shadow is no longer valid, so Block falls back to the original.
        /// </summary>
        public void ReleaseShadowBlocks()
        {
            if (m_CalledProxies != null)
            {
                foreach (var proxy in m_CalledProxies.OfType<F_ProxyBlock>())
                {
                    proxy.ReleaseShadowBlocks();
                }
            }
            if (m_ProxyShadow != null)
            {
                if (m_ProxyShadow.IsValid)
                    m_ProxyShadow.Delete();
            }
            m_ProxyShadow = null;
        }

        /// <summary>
        /// Children are disposed first. Then this proxy drops one registration and its shadow. The
        /// coded block reference is cleared but the block itself is not deleted; DeleteCodedBlock
        /// does that.
        /// </summary>
        public void Dispose()
        {
            if (m_CalledProxies != null)
            {
                foreach (var proxy in m_CalledProxies.OfType<F_ProxyBlock>())
                {
                    proxy.Dispose();
                }
            }
            Unregister();
            ReleaseShadowBlocks();
            m_CodedBlock = null;
        }

        /// <summary>
        /// Mirror of RegisterAll: it lowers the count of every proxy in the tree by one.
        /// </summary>
        public void UnregisterAll()
        {
            if (m_CalledProxies != null)
            {
                foreach (var proxy in m_CalledProxies.OfType<F_ProxyBlock>())
                {
                    proxy.UnregisterAll();
                }
            }
            Unregister();
        }

        public void Unregister()
        {
            // The count is checked before it is decremented, so the manager is disposed exactly on
            // the 1 to 0 step. The count never goes below 0 on extra calls.
            if (m_RegisterCount == 1 && m_Cookie != null) // has to be before decrement
            {
                m_Cookie.Dispose();
                m_Cookie = null;
            }

            if (m_RegisterCount > 0)
                m_RegisterCount -= 1;
        }

        /// <summary>
        ///  Add the idb used
        /// </summary>
        /// <param name="alg"></param>
        /// <param name="idbIdent"></param>
        public void AddUsedDb(IFailsafeRuntimegroup alg, IIdent idbIdent)
        {
            // Adds the data block both as used and as a user DB of the group. Idents that cannot
            // be resolved are ignored.
            IOfflineBlockBase idb;
            if ((idbIdent != null) && TryGetBlockFromIdent(idbIdent, out idb))
            {
                alg.AddUsedBlock(idb);
                alg.AddUserDB(idb);
            }
        }

        /// <summary>
        /// One call instruction can name a library instruction, a block and an instance DB; each
        /// one that is not null is recorded through its own helper.
        /// </summary>
        public void AddCalledBlock(IFailsafeRuntimegroup alg, IInstruction instrucIdent, IIdent blockIdent, IIdent idbIdent, FNode node)
        {
            AddCalledBlockFromInstructionIdent(instrucIdent, node);
            AddCalledBlockFromBlockIdent(alg, blockIdent);
            AddCalledBlockFromIdbIdent(alg, idbIdent);
        }

        private void AddCalledBlockFromIdbIdent(IFailsafeRuntimegroup alg, IIdent idbIdent)
        {
            if (idbIdent != null)
            {
                IFDataBlock idb = null;
                // A named IDB is looked up by name. A global access is looked up by its DB number,
                // and the first data block found at that number is taken. Other ident kinds leave
                // idb null and add nothing.
                switch (idbIdent)
                {
                    case IDBBlock idbBlock:
                        idb = CompileFactory.BlockFinder.FindBlockByName(
                                m_Block.FCpu,
                                BlockClass.DataBlock,
                                GetIdentName(idbBlock)) as IFDataBlock;
                        break;
                    case IGlobalAccess globalAccess:
                        idb = CompileFactory.BlockFinder.FindBlockByAdress(m_Block.FCpu, BlockClass.DataBlock, globalAccess.DBNumber)
                            .OfType<IFDataBlock>()
                            .FirstOrDefault();
                        break;
                }
                if (idb != null)
                {
                    if (m_CalledIdbs == null)
                    {
                        m_CalledIdbs = new Dictionary<string, IFDataBlock>();
                    }
                    var key = idb.Name;
                    // The first IDB recorded for a name wins. The group is still told that the
                    // block is used every time.
                    if (!(m_CalledIdbs.ContainsKey(key)))
                    {
                        m_CalledIdbs.Add(key, idb);
                    }
                    alg.AddUsedBlock(idb);
                }
            }
        }

        private void AddCalledBlockFromBlockIdent(IFailsafeRuntimegroup alg, IIdent blockIdent)
        {
            if (blockIdent != null)
            {
                IOfflineBlockBase block = null;
                // A block passed as a parameter is found through its interface type. The name is
                // tried first; otherwise the low 16 bits of Rid are used as the FB number, for
                // example a Rid of 0x00010005 gives FB 5.
                if (blockIdent.Scope == OperandScope.Param)
                {
                    var ifacAccess = blockIdent as IInterfaceAccess;
                    if (ifacAccess != null)
                    {
                        var blockIfac = CompileFactory.BlockFinder.FindBlockByName(m_Block.FCpu, BlockClass.FunctionBlock, ifacAccess.Type.Name);
                        if (blockIfac != null)
                        {
                            block = blockIfac;
                        }
                        else
                        {
                            int number = (int)ifacAccess.Type.Rid & 0xFFFF;
                            block = CompileFactory.BlockFinder.FindBlockByAdress(m_Block.FCpu, BlockClass.FunctionBlock, number).FirstOrDefault();
                        }

                    }
                }
                else
                {
                    var fb = blockIdent as IFBBlock;
                    var fc = blockIdent as IFCBlock;
                    var db = blockIdent as IDBBlock;
                    // When the ident is none of the three block kinds, the lookup runs with the
                    // Unknown class.
                    BlockClass blkClass = BlockClass.Unknown;
                    if (fb != null)
                    {
                        blkClass = BlockClass.FunctionBlock;
                    }
                    else if (fc != null)
                    {
                        blkClass = BlockClass.FunctionCall;
                    }
                    else if (db != null)
                    {
                        blkClass = BlockClass.DataBlock;
                    }
                    block = CompileFactory.BlockFinder.FindBlockByName(m_Block.FCpu, blkClass, GetIdentName(blockIdent));
                }
                if (block != null)
                {
                    var calledBlock = block as IFCodeBlock;
                    var idb = block as IFDataBlock;
                    if (calledBlock != null)
                    {
                        // When a block calls one with the same name as Block (which may be the
                        // shadow), the original block is stored instead, so self-calls are keyed
                        // and checked against the user's block.
                        if (calledBlock.Name == Block.Name)
                        {
                            calledBlock = BlockWithoutShadow;
                        }
                        var key = calledBlock.AbsoluteName;
                        m_CalledBlocks[key] = calledBlock;
                    }
                    else if (idb != null)
                    {
                        if (m_CalledIdbs == null)
                        {
                            m_CalledIdbs = new Dictionary<string, IFDataBlock>();
                        }
                        var key = idb.Name;
                        if (!(m_CalledIdbs.ContainsKey(key)))
                        {
                            m_CalledIdbs.Add(key, idb);
                        }
                        alg.AddUsedBlock(idb);
                    }
                }
            }
        }

        private void AddCalledBlockFromInstructionIdent(IInstruction instrucIdent, FNode node)
        {
            if (instrucIdent != null)
            {
                // Resolves the block behind a library instruction for the named compiler type. The
                // key always comes from this block, but the stored value may be replaced by the
                // library block found below.
                IFCodeBlock calledBlock = GetCodeblockOfInstruction(instrucIdent, "Siemens.Simatic.IECPL", node) as IFCodeBlock;
                if (calledBlock != null)
                {
                    string key = calledBlock.AbsoluteName;
                    string name = calledBlock.Name;
                    // If the called block is inside a library, we need to lookup the IB from the IDENT
                    IFCodeBlock calledLibBlock = GetCalledLibraryBlockFromIdent(name, instrucIdent);
                    if (calledLibBlock != null)
                    {
                        m_CalledBlocks[key] = calledLibBlock;
                    }
                    else
                    {
                        m_CalledBlocks[key] = calledBlock;
                    }
                }
            }
        }

        private IFCodeBlock GetCalledLibraryBlockFromIdent(string name, IInstruction instrucIdent)
        {
            // First tries an FB with the same name in the CPU. Only if none exists does it ask the
            // program's library lookup, using the instruction's VersionId as a Guid.
            IFCodeBlock calledLibBlock = CompileFactory.BlockFinder.FindBlockByName(m_Block.FCpu, BlockClass.FunctionBlock, name) as IFCodeBlock;
            if (calledLibBlock == null)
            {
                // Variable calledBlock will be used to identify libraries, if the IB could not be found
                ProgramIntern.TryGetCalledLibraryBlock(
                    (Guid)instrucIdent.VersionId,
                    name,
                    out IFBlock calledBlock);
                // Null when the library lookup does not find a code block; the caller then stores
                // the block resolved from the instruction.
                calledLibBlock = calledBlock as IFCodeBlock;
            }
            return calledLibBlock;
        }

        private void AddCalledBlock(IFCodeBlock block)
        {
            if (block != null)
            {
                // Same AbsoluteName keying as the other call paths, so a multi-instance already
                // found through a call is simply overwritten with the same block.
                var key = block.AbsoluteName;
                m_CalledBlocks[key] = block;
            }
        }

        /// <summary>
        /// Returns the number of the network the given block is used from
        /// </summary>
        /// <returns></returns>
        public int GetNetworkNrOfCalledBlock(IFBlock calledBlock, IFDataBlock idb)
        {
            // Compares block and IDB by reference over the networks in order, and returns the
            // first match. For example, a match in the net with NetNum 0 returns 1.
            foreach (var fNet in Nets)
            {
                foreach (var fNode in fNet.Nodes)
                {
                    bool mcrNeeded;
                    IFBlock block = fNode.GetCalledBlock(out mcrNeeded);
                    if (block == calledBlock)
                    {
                        if (fNode.GetIDB() == idb)
                        {
                            return fNet.NetNum + 1; // Network begins with 1 in the UI
                        }
                    }
                }
            }
            // Zero cannot be a real result because network numbers returned here start at 1.
            return 0; // block seems to be not used in this pc
        }

        
        public IEnumerable<IUdt> GetUsedUdts()
        {
           
            // The enumeration is lazy, so the ident manager is opened only when the caller starts
            // iterating. It is released when iteration reaches the end.
            Register(); // unregister will be done at the end. During the yield there's no guarantee for this

            foreach (var udt in  GetUdtsOfGlobalAccess())
            {
                yield return udt;
            }

            Unregister();
        }

        private IEnumerable<IUdt> GetUdtsOfGlobalAccess()
        {
            // Every global access ident of the block contributes the UDT of its data block and the
            // UDTs along its member path. The same UDT can be yielded more than once.
            var idents = IdentManager.GetIdentsByType(typeof(IGlobalAccess), false, IdentSearchMode.Default);
            foreach (var idba in idents.Cast<IGlobalAccessWrapper>())
            {
                foreach (var udt in GetUdtsOfIdent(idba))
                {
                    yield return udt;
                }
            }
        }

        private IEnumerable<IUdt> GetUdtsOfIdent(IGlobalAccessWrapper globAccess)
        {
            // Yields the UDT of the accessed data block when that block is UDT-based, then the
            // UDTs of the accessed member and its parents.
            var standardUdtDb = globAccess.DataBlockBase;
            foreach (var udt in GetUdtOfBlock(standardUdtDb))
            {
                yield return udt;
            }

            if (globAccess.HasDataMember)
            {
                foreach (var udt in GetUdtsOfMember(globAccess.DataMember))
                {
                    yield return udt;
                }
            }
        }

        private IEnumerable<IUdt> GetUdtsOfMember(IFDataMember member)
        {
            var memberUdt = GetUdtsOfDataType(member);
            if (memberUdt != null)
            {
                yield return memberUdt;
            }

            // Walks up the member chain, so an access like A.B.C yields the UDT of C (if any),
            // then of B, then of A.
            if (member.HasParent)
            {
                foreach (var udt in GetUdtsOfMember(member.Parent))
                {
                    yield return udt;
                }
            }
        }

        private IUdt GetUdtsOfDataType(IFDataMember member)
        {
            if (member.IsUdt)
            {
                return member.Udt;
            }
            return null;
        }

        private IEnumerable<IUdt> GetUdtOfBlock(IOfflineBlockBase block)
        {
            // Only UDT-based data blocks yield anything; other blocks yield an empty sequence.
            var udtDb = block as IUdtDataBlock;
            if (udtDb != null)
            {
                yield return udtDb.Udt;
            }
        }

        /// <summary>
        /// Checks this block's IDBs by name, then searches the child proxy tree depth first.
        /// Proxies in m_AllCalledProxies are not searched.
        /// </summary>
        public bool IsIdbUsed(string name)
        {
            var isUsed = false;
            if (m_CalledIdbs != null)
            {
                IFDataBlock block;
                isUsed = m_CalledIdbs.TryGetValue(name, out block);
            }

            if (!(isUsed) && (m_CalledProxies != null))
            {
                foreach (var cprx in m_CalledProxies.OfType<F_ProxyBlock>())
                {
                    isUsed = cprx.IsIdbUsed(name);
                    if (isUsed)
                        return true;
                }
            }

            return isUsed;
        }

        /// <summary>
        /// Find a used parameter by the name of the parameter of the std-block.
        /// </summary>
        public IFailsafeParam GetCodedParam2StdParam(string stdName)
        {
            if (stdName != null)
            {
                IFailsafeParam cprx = null;
                // Returns null both for a null name and for a name that has no entry.
                if (m_StdPar2codedPar.TryGetValue(stdName, out cprx))
                {
                    return cprx;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a parameter to the parameter "block" of the coded function block
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        public void AddParam2Coded(string name, TypeClass type)
        {
            // Does nothing before CreateFailsafeBlock has made the coded block. An existing member
            // with the same name is left untouched, so repeated calls add one temporary variable
            // at most.
            if (m_CodedBlock != null)
            {
                IBlockInterface blockIfac = m_CodedBlock.BlockInterface;
                var member = blockIfac.GetChildByNameOrDefault(name);
                if (member != null)
                {
                    return;
                }
                IVariableDefinition varDef = VariableDefinition.Create(name, type, Section.Temporary, VariableSettings.All);
                blockIfac.AddVariable(varDef);
            }
        }

        public void AddLabel(string labelName, FNet net)
        {
            // Dictionary.Add throws an ArgumentException when the same label is added twice.
            m_UserLabels.Add(labelName, net);
        }

        public string GetCodedLabel(string userLabel)
        {
            FNet net = null;
            // A fresh NumberFormatInfo gives culture-independent formatting, so the label text
            // does not depend on the machine's locale.
            IFormatProvider nf = new NumberFormatInfo();
            if (m_UserLabels.TryGetValue(userLabel, out net))
            {
                if (net != null)
                {
                    // The coded label uses the zero-based NetNum. For example, a label on the net
                    // with NetNum 3 becomes "_3".
                    return "_" + net.NetNum.ToString(nf);
                }
            }
            return null;
        }

        /// <summary>
        /// has the next network the bit OV used for jmp settings
        /// </summary>
        /// <param name="net"></param>
        /// <returns></returns>
        public bool IsOvUsedInNextNet(IFailsafeNet net)
        {
            bool searchedNetFound = false;
            // Returns OVUsed of the net directly after the given one. Returns false when the given
            // net is the last one or is not in the list. Entries that are not FNet are skipped.
            foreach (var n in m_Nets.OfType<FNet>())
            {
                if (searchedNetFound)
                {
                    return n.OVUsed;
                }
                if (n == net)
                {
                    searchedNetFound = true;
                }
            }
            return false;
        }

        //------------------------------ for compile start -------------------
        /// <summary>
        /// Builds the offline name of the coded block
        /// </summary>
        /// <param name="stdName"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        internal static string BuildCodedBlockName(string stdName, IFailsafeRuntimegroup group)
        {
            // For example, a standard name "Motor" in runtime group 2 gives "F_Motor_2_C". Without
            // group information it gives "F_Motor_C".
            string name = "F_" + stdName;
            if (group != null && group.AlgInfo != null)
            {
                name += "_" + group.AlgInfo.RuntimegroupID;
            }
            name += "_C";
            return name;
        }

        /// <summary>
        /// Phase 5: compiles the children's code first. This block is compiled only if all children
        /// succeeded. After the first pass, m_CodeDone makes later calls return only the children's
        /// result.
        /// </summary>
        public bool CompileBlockCode(IDomainServiceProcessState progressbar)
        {
            bool fret = CompileCalledProxies(progressbar);
            if (fret)
            {
                UpdateProgress(progressbar, " / 5");
                if (!m_CodeDone)
                {
                    // Both ident managers must be open while the nets are compiled; they are
                    // closed again below in reverse order.
                    Register();   // to avoid double call
                    RegisterCoded();  // to avoid double call
                    bool locked = false;

                    // The coded block is unlocked for editing only when the know-how service
                    // reports that it locked it. It is relocked after the nets are written.
                    var kh = CompileFactory.LoadKnowHowProtectionService();
                    if (kh != null)
                    {
                        locked = kh.UnlockBlock(m_CodedBlock);
                    }

                    // Reset to 0 so each coded block starts its code generation with that register
                    // state.
                    Group.OpenDBRegister = 0;

                    // The tracer prefix and all nets are written in one ident manager transaction.
                    // The tracer unit is written first so it stays compile unit 0.
                    using (m_CookieCoded.IdentManager.OpenTransaction())
                    {
                        CompileTracerCorr(m_CodedBlock, m_CookieCoded, Group);
                        CompileNets(m_CodedBlock, m_CookieCoded);
                    }
                    if (locked)
                    {
                        kh.LockBlock(m_CodedBlock);
                    }

                    if (IsDeveloperSettingActive(DevelopmentSettings.CopyFeedbackContextToNewOfflineBlock) &&
                        m_CodedBlock.FeedbackContext == null)
                    {
                        m_CodedBlock.FeedbackContext = m_Program.FeedbackContext;
                    }

                    // Compiles the coded block after its code is written. The failsafe attributes
                    // and block info are recorded only on success.
                    fret = CompileBlock(m_CodedBlock, Group.ProgramIntern.MakeArtifactsResetter);
                    if (fret)
                    {
                        SetFailsafeAttributes();

                        if (ProgramIntern.CompilationInfo != null)
                        {
                            // Block info is recorded for both the source and the coded block. The
                            // print parameter data is attached to the source block's info.
                            var fblk = Group.AddFBlockInfo(BlockWithoutShadow);
                            Group.AddFBlockInfo(m_CodedBlock);
                            AddPrintParameterInfo(fblk);
                        }
                    }
                    else
                    {
                        LogCodedError();
                    }
                    // m_CodeDone is set even on failure, so a failed block is not compiled again
                    // in the same run.
                    UnregisterCoded();
                    Unregister();
                    m_CodeDone = true;
                }
            }
            return fret;
        }

        private void LogCodedError()
        {
            // The edit command points at the user's block, so navigation from the message opens
            // the source and not the hidden coded block.
            ILocationNavigator locationNavigator = new CommandLocationNavigator(Program.CreateEditCommand(BlockWithoutShadow, null));
            string key = "S7FCO_ERR_CO_BLK_BUILDFAILED";
            string codedName = m_CodedBlock.Name;
            // When the coded block's MC7 length exceeds the CPU's maximum FB size, a size error is
            // logged under the source block's name instead of the generic build error.
            if (GetCodedMc7Len() > ProgramIntern.GetControllerTarget().CpuInformation.MaximumFbSize)
            {
                key = "S7FCO_ERR_FBFC_TOO_BIG";
                codedName = m_BlockName;
            }
            ProgramIntern.LogErrorMessage(key, codedName, null, locationNavigator);
        }

        private int GetCodedMc7Len()
        {
            // 0 when the coded block has no loadable binary, so the size check in LogCodedError
            // then fails and the generic message is used.
            int mc7Length = 0;
            if (m_CodedBlock.HasBlockLoadableBinary)
            {
                var block = m_CodedBlock.LoadableBlockBinary as ILoadableBinary;
                if (block != null)
                {
                    mc7Length = block.MC7Length;
                }
            }
            return mc7Length;
        }

        /// <summary>
        /// remove the coded blocks after complete compile
        /// </summary>
        public void DeleteCodedBlock()
        {
            // Deletes coded blocks bottom-up through the child tree. The reference is cleared so a
            // second call does nothing.
            if (m_CalledProxies != null)
            {
                foreach (var proxy in m_CalledProxies.OfType<F_ProxyBlock>())
                {
                    proxy.DeleteCodedBlock();
                }
            }
            if (m_CodedBlock != null)
            {
                m_CodedBlock.Delete();
                m_CodedBlock = null;
            }
        }

        /// <summary>
        /// Funktion calculates and compiles the block interface of the coded block
        /// depending on the local datasize.
        /// </summary>
        /// <remarks>
        /// This func contains the following logic
        /// 1 - calc the datasize
        /// - the lokal stack of calling block is included in the BlockInterface length
        /// - needed temp space for backup and restore is defined by the number signals to store
        /// 2 - call the interface compiler
        /// </remarks>
        public bool CompileBlockInterface(IFailsafeRuntimegroup rtg, uint lddReserveParent, IDomainServiceProcessState progressbar)
        {
            // Starts as false, but is set on both branches below.
            bool fret = false;
            // DataRegion for Back and restore: 1 for AR1 and 1 for AR2, 4 for VKE 1..31
            // fine tuning by local list of VKE points with conflicts
            // VVZS + FC-Tracer need 4 byte
            uint lddreserve = (uint)(10 + m_MaxVkeZwerg * 2 + 32);
            if (m_CalledProxies != null)
            {
                foreach (var cp in m_CalledProxies.OfType<F_ProxyBlock>())
                {
                    // Each child is given the parent's reserve plus this level's reserve. For
                    // example, a root with 48 bytes passes 48, and a child with m_MaxVkeZwerg = 2
                    // adds 46 and passes 94 on.
                    cp.CompileBlockInterface(rtg, (lddReserveParent + lddreserve), progressbar);
                    // Children are sized first so m_MaxLddSizeChildrenCoded includes the whole
                    // subtree before this block's interface is generated.
                    CalcLocalsizeChildren(cp);  // of the called blocks
                }
            }

            UpdateProgress(progressbar, " / 3");
            if (!m_InterfaceDone)
            {
                RegisterCoded();  // to avoid double call

                // The casts need the group's AlgDB to be an IFBlock and the coded block to exist,
                // so CreateFailsafeBlock must have run.
                fret = CompileFactory.CreateInterfaceGenerator().
                    CompileBlockInterface(rtg, this, m_CodedBlock, (IFBlock)rtg.AlgDB, lddReserveParent, this.m_MaxLddSizeChildrenCoded);
                // The returned value is the interface generator's result; the result of compiling
                // the block afterwards is not checked here.
                CompileBlock(m_CodedBlock, rtg.ProgramIntern.MakeArtifactsResetter);
                UnregisterCoded();
                m_InterfaceDone = true;
            }
            else
            {
                fret = true;
            }

            return fret;
        }

        /// <summary>
        /// Returns the coded block (FX_COD) to the offline std block F_Std
        /// </summary>
        /// <returns></returns>
        public IFBlock GetCalledCoded(IFCodeBlock stdBlk)
        {
            // Matches by the name of the child's original block. Proxies created here are checked
            // first, then proxies that were shared from elsewhere in the group. Returns null if
            // neither list has a match.
            string stdName = stdBlk.Name;
            // if called through hand coded
            foreach (var cproxy in m_CalledProxies.OfType<F_ProxyBlock>())
            {
                string intfName = cproxy.BlockWithoutShadow.Name;
                if (stdName == intfName)
                {
                    return cproxy.CodedBlock;
                }
            }

            // if called through lib implementation
            foreach (var cproxy in m_AllCalledProxies.OfType<F_ProxyBlock>())
            {
                string intfName = cproxy.BlockWithoutShadow.Name;
                if (stdName == intfName)
                {
                    return cproxy.CodedBlock;
                }
            }
            return null;
        }

        /// <summary>
        /// The "coded" block is defined in the block interface in a format which
        /// is included in a operand type with 2 bytes. We call it RID later.
        /// This function checks wether or not we need rids for the block.
        /// </summary>
        public bool ImportImageBlocks(IDomainServiceProcessState progressbar)
        {
            // Phase 2: children first. Then every called coded block's local stack size raises
            // m_MaxLddSizeChildrenCoded.
            if (m_CalledProxies != null)
            {
                foreach (var cp in m_CalledProxies.OfType<F_ProxyBlock>())
                {
                    cp.ImportImageBlocks(progressbar);
                }
            }
            UpdateProgress(progressbar, " / 2");

            foreach (var net in m_Nets)
            {
                foreach (var node in net.Nodes)
                {
                    bool mcrNeeded;
                    IFBlock cblock = node.GetCalledBlockCoded(progressbar, out mcrNeeded);
                    if (cblock != null)
                    {
                        // The interface reports bits, so a stack of 320 bits counts as 40 bytes.
                        uint lds = BlockInterfaceLstackBitSize(cblock) / 8;
                        if (lds > m_MaxLddSizeChildrenCoded)
                        {
                            m_MaxLddSizeChildrenCoded = lds;
                        }
                    }
                }
            }

            // data will be handled by blockInfo object
            return true;
        }

        public bool CreateIdbs(IDomainServiceProcessState progressbar)
        {
            // Phase 4: children first. Then each FNode creates its own instance DB. The flag stops
            // a second pass from creating them again.
            if (m_CalledProxies != null)
            {
                foreach (var cp in m_CalledProxies.OfType<F_ProxyBlock>())
                {
                    cp.CreateIdbs(progressbar);
                }
            }
            UpdateProgress(progressbar, " / 4");
            if (!m_IdbsDone)
            {
                foreach (var net in m_Nets)
                {
                    foreach (var node in net.Nodes.OfType<FNode>())
                    {
                        node.CreateIdb();
                    }
                }
                m_IdbsDone = true;
            }
            // Always true; failures are not reported through this return value.
            return true;
        }
        //------------------------------ for compile end ---------------------

        private void AddUnknownMultiInstancesToCalledBlocks()
        {
            // Unresolved multi-instances are added only when their language is known. Blocks
            // already present under the same AbsoluteName are kept.
            var unknownMultislopesButSupported = m_UnknownMultiInstances.Values.Where(t => t.Language != ProgrammingLanguage.Undefined);
            foreach (var cp in unknownMultislopesButSupported)
            {
                if (!m_CalledBlocks.ContainsKey(cp.AbsoluteName))
                {
                    m_CalledBlocks[cp.AbsoluteName] = cp;
                }
            }
        }

        /// <summary>
        /// Marks this proxy while the recursion check passes through it. A cycle in the call graph
        /// therefore stops here instead of recursing without end.
        /// </summary>
        private bool m_BlockAlreadyCalled = false;
        /// <summary>
        /// Searches the called blocks for the block of proxyToBeChecked, following the group's
        /// proxies depth first. On a direct hit it reports this block's name as the forbidden
        /// block. The flag is cleared again afterwards, so later checks start fresh.
        /// </summary>
        public bool CheckRekursivCall(IFailsafeProxyBlock proxyToBeChecked, out string forbiddenBlockName)
        {
            bool foundRekursivCalledBlock = false;
            forbiddenBlockName = String.Empty;
            if (!m_BlockAlreadyCalled)
            {
                m_BlockAlreadyCalled = true;
                foreach (var cp in m_CalledBlocks.Values)
                {
                    var fblkname = cp.Name;
                    var checkedBlock = m_Alg.GetProxy(fblkname);
                    // A called block without a proxy in the group compares against null and can
                    // never match.
                    if (proxyToBeChecked.Block.Name ==
                        (((checkedBlock != null) ? checkedBlock.Block.Name : null)))
                    {
                        forbiddenBlockName = BlockWithoutShadow.Name;
                        foundRekursivCalledBlock = true;
                    }
                    else if (checkedBlock != null)
                    {
                        foundRekursivCalledBlock = checkedBlock.CheckRekursivCall(proxyToBeChecked, out forbiddenBlockName);
                    }
                    if (foundRekursivCalledBlock)
                    {
                        break;
                    }
                }
                m_BlockAlreadyCalled = false;
            }

            return foundRekursivCalledBlock;
        }

        /// <summary>
        /// Reads this block and, recursively, all blocks it calls into the runtime group. It
        /// returns false if anything fails. A block that is not a failsafe proxy always returns
        /// false; an error is logged only when its type is not one of the standard kinds.
        /// </summary>
        public bool ReadBlockCode(IFailsafeRuntimegroup alg, bool mainSafety)
        {
            bool b_ret = true;

            m_LabelCounter = 0;
            m_Alg = alg;
            alg.AddUsedBlock(BlockWithoutShadow);
            // Know-how-protected blocks must have their interface adapted first, otherwise nothing
            // is read.
            if (!TryAdaptInterface())
            {
                return false;
            }
            if (IsFProxy(BlockWithoutShadow))
            {
                ILoadableBinary binary = BlockWithoutShadow.LoadableBlockBinary as ILoadableBinary;
                // Only a source whose binary is in the Defined state is read. Otherwise an error
                // is logged, but only while the compile has not yet finished.
                if (binary != null && binary.SourceObject.CurrentChangeState == ChangeState.Defined)
                {
                    // m_ProxyShadow stays null when no copy is needed. Block is then the original
                    // block.
                    if (!TryGetLibProxyCodeBlock(mainSafety, out m_ProxyShadow))
                    {
                        return false;   // copy failed
                    }
                    // enable the necessary compiler setting
                    Block.UpdateCompilerSettings();
                    

                    // Register is called after the shadow is chosen, so the ident manager belongs
                    // to the block that is actually read. It is balanced by Unregister after the
                    // nets are read.
                    Register();
                    // The idents are checked and adapted before the instructions are collected, so
                    // the instruction list reflects the adapted idents.
                    CheckAndUpdateIdents();
                    IEnumerable<IFCompileUnit> compileUnits;
                    if (m_ProxyShadow != null)
                    {
                        compileUnits = m_ProxyShadow.GetCompileUnits();
                    }
                    else
                    {
                        compileUnits = Block.GetCompileUnits();
                    }

                    // After IDENT check the block is ready for reading the instructions
                    var instrucs = m_Cookie.IdentManager.GetIdentsByType(typeof(IInstruction), false, IdentManagerConstants.DefaultIdentSearchMode);
                    if (instrucs != null)
                    {
                        foreach (var ist in instrucs)
                        {
                            if (ist is IInstruction)
                            {
                                m_Instructions.Add(ist);
                            }
                        }
                    }


                    // The first pass looks up multi-instance blocks by their display name with
                    // quotes kept.
                    GetMultiinstances(true);  // used for foreign safety call verifications

                    int i = 0;
                    foreach (var comUnit in compileUnits)
                    {
                            // The running index i becomes the net's number, so nets are numbered
                            // 0, 1, 2 in compile-unit order.
                            FNet n = new FNet(this, comUnit, i, CompileFactory);
                            if (!n.Read(alg))
                            {                                
                                GenerateCompileErrorMessage(alg, "S7FCO_ERR_CO_BLK_BUILDFAILED");
                                // The first failing network stops the loop. The nets already read
                                // are kept and the read is reported as failed.
                                b_ret = false;
                                break;
                            }
                            m_Nets.Add(n);
                        i++;
                    }

                    // The second pass strips the quotes, so blocks that the first pass missed can
                    // be found by their plain name.
                    GetMultiinstances(false);  // used for find block in library
                    Unregister();
                    // if a block is once found to be non valid then no further calls should be done
                    alg.AddProxy(this);
                    // The proxy is registered with the group before its called blocks are read. A
                    // cycle back to this block then finds the existing proxy instead of creating a
                    // new one.
                    AddUnknownMultiInstancesToCalledBlocks();
                    // The &= keeps an earlier network failure even if all called blocks read
                    // correctly.
                    b_ret &= ReadCalledBlocks(alg);
                }
                else if (alg.ProgramIntern.CompileState != FailsafeCompileState.Finished)
                {
                    GenerateCompileErrorMessage(alg, "S7FCO_ERR_CO_BLK_BUILDFAILED");
                    b_ret = false;
                }
            }
            else
            {
                FailsafeBlockType blkType = alg.ProgramIntern.GetS7FBlkType(Block);
                if (blkType != FailsafeBlockType.Standard && blkType != FailsafeBlockType.StandardIntern && blkType != FailsafeBlockType.StandardMulti)
                {
                    GenerateCompileErrorMessage(alg, "S7FCO_ERR_NO_VALID_BLOCK_CALL");
                }   

                b_ret = false;
            }

            // This runs on every path through the method, including the ones that return false.
            if (HasSpecialAccess)
            {
                ProgramIntern.AddProxyWithSpecialAccesses(this);
            }
            return b_ret;
        }

        private bool TryAdaptInterface()
        {
            // Blocks without know-how protection need no adaptation and pass directly.
            return !this.BlockWithoutShadow.IsKnowHowProtected || this.CompileFactory.LoadBlockPatcher().TryAdaptInterface(this.BlockWithoutShadow.ExtractEncapsulatedBlock<IBlock>());
        }

        private void GenerateCompileErrorMessage(IFailsafeRuntimegroup alg, string errorMessage)
        {
            ILocationNavigator locationNavigator = new CommandLocationNavigator(alg.Program.CreateEditCommand(BlockWithoutShadow, null));
            // Every error logged here names the source block, whatever block was actually being
            // read.
            ProgramIntern.LogErrorMessage(errorMessage, m_BlockName, null, locationNavigator);
        }

        /// <summary>
        /// Checks the idents of the block and adapts them if necessary
        /// </summary>
        private void CheckAndUpdateIdents()
        {
            // The state is saved before adaptation so HaveToCompileBlock can tell whether adapting
            // the idents turned a defined block into an undefined one.
            ChangeState savedCompileState = Block.CompileState;
            IIdentManagerExternal identManager = m_Cookie.IdentManager;
            IList<IdentCheckResult> checkResults = identManager.CheckIdents();
            if (checkResults.Count > 0)
            {
                Block.FeedbackContext = Program.FeedbackContext;
                // A shadow copy with another name gets no feedback context, so its messages are
                // not reported under the program.
                if (Block.Name != BlockWithoutShadow.Name)
                {
                    Block.FeedbackContext = null;
                }
                // The adapted operands are keyed by integer, and every compile unit of Block
                // applies them to its own logic.
                Dictionary<int, List<OperandUpdateInfo>> adaptedIdents = identManager.AdaptIdents(checkResults);
                foreach (var compileUnit in Block.GetCompileUnits())
                {
                    compileUnit.AdaptIdentsInFlgUnit(adaptedIdents);
                }
                CompileAdaptedBlockIfNeeded(adaptedIdents, savedCompileState);
            }
        }

        private void CompileAdaptedBlockIfNeeded(Dictionary<int, List<OperandUpdateInfo>> adaptedIdents, ChangeState savedCompileState)
        {
            if (HaveToCompileBlock(adaptedIdents, savedCompileState))
            {
                CompileBlock(Block, Group.ProgramIntern.MakeArtifactsResetter);
            }
        }

        private bool HaveToCompileBlock(Dictionary<int, List<OperandUpdateInfo>> adaptedIdents, ChangeState savedCompileState)
        {
            // Recompiles only the original block (no shadow), and only when idents were adapted
            // and the block went from Defined to not Defined.
            return m_ProxyShadow == null
                && adaptedIdents != null
                && adaptedIdents.Count > 0
                && savedCompileState == ChangeState.Defined
                && Block.CompileState != ChangeState.Defined;
        }

        /// <summary>
        /// Collect the blocks that are used in the multiinstanceblock
        /// </summary>
        /// <param name="firstTryToKeepSignatureConstant"></param>
        private void GetMultiinstances(bool firstTryToKeepSignatureConstant)
        {
            // Scans the MULTIINSTANCE section of Block's interface. Only members of operand type
            // Instance count. Found FBs go into m_CalledBlocks, and the rest go to the unknown
            // list.
            IMemberView memberView = GetMemberView(Block);
            if (memberView != null)
            {
                IMemberContainer mc = GetSectionContainer(memberView, Section.MULTIINSTANCE);
                if ((mc != null) && (mc.Children != null))
                {
                    foreach (var navi in mc.Children.OfType<IMember>())
                    {
                        if (navi != null)
                        {
                            if (navi.TypeData.OperandType == TypeClass.Instance)
                            {
                                var block = Program.GetBlock(BlockClass.FunctionBlock, GetName(navi, firstTryToKeepSignatureConstant)) as IFCodeBlock;
                                if (block != null)
                                {
                                    AddCalledBlock(block);
                                }
                                else
                                {
                                    AddUnknownMultiInstance(navi);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void AddUnknownMultiInstance(IMember member)
        {
            // Resolves the member's type through its external block logic. Members whose logic has
            // no core object, or that the object factory cannot wrap, are ignored.
            var blockLogic = member.TypeData.GetExternalBlockLogic() as IIECPLObject;
            IFCodeBlock block;
            if (blockLogic?.CoreObject != null)
            {
                if (CompileFactory.FailsafeObjectFactory.TryCreate<IFCodeBlock>(blockLogic.CoreObject, out block))
                {
                    if (!m_UnknownMultiInstances.ContainsKey(block.Name))
                    {
                        m_UnknownMultiInstances.Add(block.Name, block);
                    }
                }
            }
        }

        private static string GetName(IMember navi, bool firstTryToKeepSignatureConstant)
        {
            var name = navi.TypeData.DisplayName;
            if (!firstTryToKeepSignatureConstant)
            {
                // For example, a display name "\"Valve\"" becomes "Valve" on the second pass.
                name = name.Replace("\"", string.Empty);
            }
            return name;
        }

        public void UnregisterCoded()
        {
            // The manager is disposed only while the coded block still exists. After
            // DeleteCodedBlock it is left alone.
            if (m_CookieCoded != null)
            {
                if (m_CodedBlock != null)
                {
                    m_CookieCoded.Dispose();
                    m_CookieCoded = null;
                }
            }
        }

        private void ImportImageBlocks()
        {
            // Image blocks are imported only for called blocks of type StandardImage or
            // StandardMulti. Each import is marked failsafe in its binary and added to the group.
            foreach (var block in m_CalledBlocks.Values)
            {
                FailsafeBlockType btyp = ProgramIntern.GetS7FBlkType(block);
                if ((btyp == FailsafeBlockType.StandardImage) || (btyp == FailsafeBlockType.StandardMulti))
                {
                    int safetyProgrammNumber;
                    IFBlock img = ProgramIntern.ImportImageBlock(block, out safetyProgrammNumber);
                    if (img != null)
                    {
                        SetFailsafeInLoadableBinary(img, true);
                        Group.AddUsedBlock(img);
                    }
                }
            }
        }

        public bool IsParamUsedInRelevantNetwork(IIdent param)
        {
            // Networks that IsOneChannelNW reports as one-channel are skipped, so a parameter used
            // only there counts as unused.
            foreach (var net in m_Nets.OfType<FNet>())
            {
                if (!net.IsOneChannelNW())
                {
                    if (net.UsedInNet(param))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Create FY and FX block
        /// </summary>
        public bool CreateFailsafeBlock(IDomainServiceProcessState progressbar)
        {
            // Phase 1: creates this block's coded block before the children's. A child's failure
            // makes the result false, but the other children are still processed.
            bool b_ret = true;
            try
            {
                UpdateProgress(progressbar, " / 1");
                string codedName;
                m_CodedBlock = CreateFCoded(out codedName);
                ProgramIntern.AddUsedBlock(m_CodedBlock);
                // Adds the start value signature of the original block to the group through the
                // program's block manager.
                Group.AddStartvalSignature(BlockWithoutShadow, null, ProgramIntern.FailsafeBlockManager);

                ImportImageBlocks();

                if (m_CalledProxies != null)
                {
                    foreach (var cp in m_CalledProxies.OfType<F_ProxyBlock>())
                    {
                        if (!cp.CreateFailsafeBlock(progressbar))
                        {
                            b_ret = false;
                        }
                    }
                }

                // make sure that code block creation was done
                if (b_ret && m_CodedBlock == null)
                {
                    b_ret = false;
                    ILocationNavigator locationNavigator = new CommandLocationNavigator(Program.CreateEditCommand(BlockWithoutShadow, null));
                    ProgramIntern.LogErrorMessage("S7FCO_ERR_CO_BLK_BUILDFAILED", codedName, null, locationNavigator);
                }
            }
            catch (NullReferenceException nullRef)
            {
                b_ret = false;
                // A null reference during creation is reported on the block's feedback context
                // instead of ending the compile.
                Block.FeedbackContext.LogDirect(MessageClass.Error, 0xAFFE, 0xAFFE, new MultiLanguageString(nullRef.Message), null, false, null);
            }
            return b_ret;
        }

        /// <summary>
        /// Find a network by its label
        /// </summary>
        /// <param name="csLabel"></param>
        /// <returns></returns>
        public IFailsafeNet GetNetworkByLabel(String csLabel)
        {
            foreach (IFailsafeNet fsn in m_Nets)
            {
                // Returns the first net with an exactly matching label. Nets without a label never
                // match.
                if ((fsn.NetworkLabel != null) && (fsn.NetworkLabel == csLabel))
                {
                    return fsn;
                }
            }
            return null;
        }

        public IFailsafeNet GetNetworkByNetnum(int num)
        {
            foreach (var net in m_Nets)
            {
                // Compares with the zero-based NetNum, not with the one-based network number shown
                // to the user.
                if (net.NetNum == num)
                {
                    return net;
                }
            }
            return null;
        }

        public bool ContainsJumpInstruction()
        {
            if (GetFirstNetworkWithJumpInstruction() != null)
            {
                return true;
            }
            return false;
        }

        public IFailsafeNet GetFirstNetworkWithJumpInstruction()
        {
            foreach (IFailsafeNet net in Nets)
            {

                // Either jump type counts. The first network in list order that contains one is
                // returned.
                if (net.ContainsInstrType(GateType.Jmp))
                {
                    return net;
                }
                if (net.ContainsInstrType(GateType.Jpn))
                {
                    return net;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the instructions of the blocks
        /// </summary>
        public IEnumerable<IIdent> InstructionIdents
        {
            get { return m_Instructions; }
        }

        private string GetIdentName(IIdent ident)
        {
            // Delegates to the shared name helper in F_Param, so names match those used for
            // parameters.
            return F_Param.GetIdentName(ident);
        }

        /// <summary>
        ///  Get block from a Global Access(IIdent)
        /// </summary>
        /// <param name="idbIdent"></param>
        /// <param name="idb"></param>
        /// <returns>True if the block can be found, false oterwise</returns>
        private bool TryGetBlockFromIdent(IIdent idbIdent, out IOfflineBlockBase idb)
        {
            idb = null;
            var idbBlock = idbIdent as IDBBlock;
            var globAccess = idbIdent as IGlobalAccess;

            // The block behind an IDB ident is first wrapped through the object factory, with a
            // name search as the fallback. A global access falls back to the first data block with
            // its DB number.
            if (idbBlock != null)
            {
                if (!CompileFactory.FailsafeObjectFactory.TryCreate<IOfflineBlockBase>(idbBlock.GetBlock(), out idb))
                    idb = CompileFactory.BlockFinder.FindBlockByName(
                        m_Block.FCpu,
                        BlockClass.DataBlock,
                        GetIdentName(idbBlock));
            }
            else if ((globAccess != null) && !(CompileFactory.FailsafeObjectFactory.TryCreate<IOfflineBlockBase>(globAccess.GetBlock(), out idb)))
            {
                var fblocks = CompileFactory.BlockFinder.FindBlockByAdress(m_Block.FCpu, BlockClass.DataBlock, globAccess.DBNumber);
                idb = fblocks.FirstOrDefault();
            }
            // True only when one of the paths above produced a block; other ident kinds give
            // false.
            return idb != null;
        }

        private void CompileTracerCorr(IFCodeBlock codedBlock, IFailsafeIdentManager cookieCoded, IFailsafeRuntimegroup group)
        {
            // Compile unit 0 of the coded block must exist before the tracer macro can be
            // inserted, so an empty unit is appended if needed.
            var comUnitFact = CompileFactory.CreateCompileUnitfactory(cookieCoded);
            if (!(comUnitFact.GetCompileUnit(codedBlock, 0)))
            {
                comUnitFact.AppendCompileUnit(codedBlock, null, null);
            }
            IFailsafeCompileMakroCollection mcs = null;
            var intProg = m_Program as IFailsafeInternProgram;
            if (intProg != null)
            {
                mcs = intProg.Makros;
            }
            // Without a macro collection nothing is inserted or written, and the factory is not
            // disposed on that path.
            if (mcs != null)
            {
                IFailsafeCompileMakro mcr = null;
                mcr = mcs.Get("FC_CALL_TRACER_300400", m_Program.FunctionSet);
                bool mcrNeeded;
                if (mcr != null)
                {
                    mcr.InsertMacroCode(comUnitFact, group, null, CompileFactory.LoadGlobalHwcnInfo(), 0, 0, out mcrNeeded);
                }
                else
                {
                    // The tracer macro is expected for the program's function set. Its absence is
                    // logged but does not stop the write below.
                    ProgramIntern.LogErrorMessage("S7FCO_ERR_CO_NO_COMPLIST", null, null, null);
                }
                if (m_IsProgrammBlock)
                {
                    mcr = mcs.Get("FC_CALL_PLZ_FENGINEINTERNAL", m_Program.FunctionSet);
                    if (mcr != null)
                    {
                        mcr.InsertMacroCode(comUnitFact, group, null, CompileFactory.LoadGlobalHwcnInfo(), 0, 0, out mcrNeeded);
                    }
                }
                // Writes the unit with the inserted macro code. The factory is disposed right
                // after, so it must not be reused.
                comUnitFact.WriteCompileUnit(false, true);
                comUnitFact.Dispose();
            }
        }

        private FailsafePrintParameterTypeKey GetTypeKey(IFBlock calledBlock)
        {
            string name = calledBlock.Name; 
            // Any name not listed maps to ThirdParty. For example, a user block called "MyComm"
            // gets ThirdParty even if it is a communication block.
            FailsafePrintParameterTypeKey key = FailsafePrintParameterTypeKey.ThirdParty;
            switch (name)
            {
                case "F_SENDDP":
                case "F_RCVDP":
                    key = FailsafePrintParameterTypeKey.Profibus;
                    break;
                case "F_SENDS7":
                case "F_RCVS7":
                    key = FailsafePrintParameterTypeKey.Ethernet;
                    break;
            }
            return key;
        }

        private void AddPrintParameterInfo(IFailsafeBlockInfo blockInfo)
        {
            // Adds print records only for call nodes whose block has a library description (found
            // by header author) and a block description (found by header name). Every print
            // descriptor of that block gives one record.
            foreach (IFailsafeNet net in Nets)
            {
                foreach (IFailsafeNode node in net.Nodes)
                {
                    if (node.IsCallOperation())
                    {
                        IInstruction ident = node.InstructionIdent;

                        bool mcrNeeded;
                        IFBlock block = node.GetCalledBlock(out mcrNeeded);
                        if (block != null)
                        {
                            IFDataBlock idb = node.GetIDB();
                            IFailsafeLibDescr lib = ProgramIntern.GetFLibDescrByAuthor(block.HeaderAuthor);
                            if (lib != null)
                            {
                                IFailsafeLibBlkDescr f_blk = lib.GetFLibBlkDescrByName(block.HeaderName);
                                if (f_blk != null)
                                {
                                    IEnumerable<IFailsafeBlkPrintDescr> enu = f_blk.GetFBlkPrintDescrs();
                                    foreach (IFailsafeBlkPrintDescr desc in enu)
                                    {
                                        string paramName = String.Empty;
                                        if (desc.ParamName != null)
                                        {
                                            paramName = desc.ParamName;
                                        }
                                        // The descriptor's parameter name, or an empty string when
                                        // it has none, selects the actual parameter. Its standard
                                        // ident name is printed when present.
                                        IFailsafeParam param = node.GetActPar2FormParName(paramName);
                                        string nameOfParameter = String.Empty;
                                        if (param != null && param.StdParam != null)
                                        {
                                            nameOfParameter = F_Param.GetIdentName(param.StdParam);
                                        }
                                        // The label looks like "Name[Abs]", with " /
                                        // IdbName[IdbAbs]" added when the call has an instance DB.
                                        string nameOfCalledBlock = block.Name + "[";
                                        nameOfCalledBlock = nameOfCalledBlock + block.AbsoluteName + "]";
                                        if (idb != null)
                                        {
                                            nameOfCalledBlock = nameOfCalledBlock + " / ";
                                            nameOfCalledBlock = nameOfCalledBlock + idb.Name + "[";
                                            nameOfCalledBlock = nameOfCalledBlock + idb.AbsoluteName + "]";
                                        }
                                        NameOfCalledBlockData calledBlock;
                                        string runtimeGroup = Group.GetName();
                                        var instruction = String.Empty;
                                        if (ident != null)
                                        {
                                           instruction = F_Param.GetIdentName(ident);
                                        }
                                        if (!String.IsNullOrEmpty(instruction))
                                        {
                                            calledBlock = new NameOfCalledBlockData(nameOfCalledBlock, instruction);
                                        }
                                        else
                                        {
                                            calledBlock = new NameOfCalledBlockData(nameOfCalledBlock);
                                        }
                                        FailsafePrintParameterTypeKey typeKey = GetTypeKey(block);
                                        // The network number is converted to the one-based form
                                        // shown to the user, for example NetNum 4 prints as "5".
                                        FailsafePrintDataParameter printDataParameter = new FailsafePrintDataParameter(calledBlock, instruction, (net.NetNum + 1).ToString(), runtimeGroup, paramName, nameOfParameter, typeKey);
                                        ProgramIntern.CompilationInfo.AddPrintData(blockInfo, printDataParameter);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each network create a compile unit in the compiled block
        /// </summary>
        private void CompileNets(IFCodeBlock codedBlock, IFailsafeIdentManager cookieCoded)
        {
            // The nets are compiled in list order. Each FNet appends its code to the coded block
            // through the coded ident manager.
            foreach (var net in m_Nets.OfType<FNet>())
            {
                net.Compile(codedBlock, cookieCoded);
            }
        }

        /// <summary>
        ///  Set various standard attributes to the compiled blocs.
        /// </summary>
        private void SetFailsafeAttributes()
        {
            // Both the original and the coded block get the same protection bit in their loadable
            // binaries. The coded block is also hidden and takes the source's CodeVersion1.
            SetFailsafeInLoadableBinary(m_Block, GetFaisafeProtectionBit(true));
            m_CodedBlock.HiddenFromUser = true;
            m_CodedBlock.CodeVersion1 = m_Block.CodeVersion1;
            SetFailsafeInLoadableBinary(m_CodedBlock, GetFaisafeProtectionBit(true));
        }

        private bool CompileCalledProxies(IDomainServiceProcessState progressbar)
        {
            bool bret = true;
            if (m_CalledProxies != null)
            {
                // Every child is compiled even after a failure, so errors of all children are
                // logged in one run.
                foreach (var cp in m_CalledProxies)
                {
                    if (!cp.CompileBlockCode(progressbar))
                        bret = false;
                }
            }
            return bret;
        }

        private void UpdateProgress(IDomainServiceProcessState progressbar, string addString)
        {
            if (progressbar != null)
            {
                // The progress text is the block name plus the phase suffix, for example "Motor /
                // 3".
                string pStr = m_BlockName;
                if (addString != null)
                {
                    pStr = pStr + addString;
                }
                progressbar.ActionInfo = pStr;
            }
        }

        private void CalcLocalsizeChildren(F_ProxyBlock proxy)
        {
            // The child's coded subtree size raises m_MaxLddSizeChildrenCoded, and its standard
            // subtree size raises m_MaxLddSizeChildren. The local variable names are the reverse
            // of the fields they feed.
            uint localDataSizeChildren = proxy.CodedLocalDataSizeWithChildren;
            if (localDataSizeChildren > m_MaxLddSizeChildrenCoded)
            {
                m_MaxLddSizeChildrenCoded = localDataSizeChildren;
            }
            uint localDataSizeChildrenCoded = proxy.LocalDataSizeWithChildren;
            if (localDataSizeChildrenCoded > m_MaxLddSizeChildren)
            {
                m_MaxLddSizeChildren = localDataSizeChildrenCoded;
            }
        }

        /// <summary>
        /// Read the blocks that are called by this block
        /// </summary>
        private bool ReadCalledBlocks(IFailsafeRuntimegroup alg)
        {
            bool b_ret = true;
            // Creates one proxy per called failsafe block that the group does not yet know, and
            // reads it recursively. Blocks that already have a proxy are only listed in
            // m_AllCalledProxies. Every called block is added to the group as used.
            if (m_CalledBlocks != null)
            {
                if (m_CalledProxies == null)
                {
                    m_CalledProxies = new List<IFailsafeProxyBlock>(m_CalledBlocks.Count);
                }

                foreach (var calledBlock in m_CalledBlocks.Values)
                {
                    if (calledBlock != null)
                    {
                        var cblkName = calledBlock.Name;
                        IFailsafeProxyBlock prx = alg.GetProxy(cblkName);
                        alg.AddUsedBlock(calledBlock);
                        if (prx == null)
                        {
                            if (IsFProxy(calledBlock))
                            {
                                if (m_Program != null)
                                {
                                    prx = CompileFactory.CreateProxyBlock(m_Program, calledBlock);
                                }
                                if (prx != null)
                                {
                                    // The child reads with mainSafety false. The &= keeps any
                                    // earlier failure.
                                    b_ret &= prx.ReadBlockCode(alg, false);
                                    m_CalledProxies.Add(prx);
                                }
                            }
                        }
                        else
                        {
                            m_AllCalledProxies.Add(prx);
                        }
                    }
                }
            }

            return b_ret;
        }

        private bool ExistsBlock()
        {
            return (BlockWithoutShadow != null) && BlockWithoutShadow.IsValid;
        }

        private bool TryGetLibProxyCodeBlock(bool mainSafety, out IFCodeBlock blockWithCompileUnits)
        {
            // Returns true with a null copy when the block needs no shadow. It returns false only
            // when a released instance cannot be copied, or when a block in temporary library edit
            // mode is still locked.
            blockWithCompileUnits = null;
            if (ExistsBlock())
            {
                // only f-block from lib  are permitted
                if (IsFLibProxy(BlockWithoutShadow))
                {
                    VelvoTroLibInstruction plcLibInstruction = null;
                    var target = this.Program.GetControllerTarget();
                    VelvoTroLibTargetAccess plcLibTargetAccess = target.LibTargetAccess;
                    // Library blocks are looked up by their exact version for the failsafe
                    // compiler. Each implementation is copied into the PLC until one yields a code
                    // block.
                    if (Block.FBlockExtension is IFLibraryBlock flib)
                    {
                        var lookupCriterion = new LookupExactVersion(new PlcLibElementVersionId(flib.VersionGuid)).WithTypeOfCompiler("Siemens.Simatic.FPlus.FEngine");
                        plcLibInstruction = (VelvoTroLibInstruction)plcLibTargetAccess.LookupInLibrary(lookupCriterion, null);
                    }

                    var ibName = BlockWithoutShadow.Name;
                    if (plcLibInstruction != null)
                    {
                        foreach (ImplementationDetails impl in plcLibInstruction.Implementations.Values)
                        {
                            var iecplObject = plcLibInstruction.CopyToPlc(impl);
                            var block = this.CompileFactory.FailsafeObjectFactory.Create<IOfflineBlockBase>(iecplObject.CoreObject);
                            int blockNumber;
                            this.CompileFactory.LoadFailsafeData().GetNextFailsafeBlockNumber(this.Program.GetControllerTarget(), BlockClass.FunctionBlock, out blockNumber);

                            // The copy is renamed to the library block's name with the next free
                            // failsafe FB number. If that fails, it is wrapped directly from the
                            // copied core object.
                            blockWithCompileUnits = ProgramIntern.FailsafeBlockManager.GetRenamedBlockObject(this.Program.BlockContainer, ibName, blockNumber, false, block) as IFCodeBlock;
                            if (blockWithCompileUnits == null)
                            {
                                blockWithCompileUnits = ObjectFactory.Create<IFCodeBlock>(iecplObject.CoreObject);
                            }
                            if (blockWithCompileUnits != null)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    var isProtectedBlock = BlockWithoutShadow.ProtectionMode != ProtectionMode.None;
                    // When the tracer-subroutine development setting is active, the main safety
                    // block is treated like a called block and is copied only if it is protected.
                    if ((mainSafety)
                        && IsDeveloperSettingActive(DevelopmentSettings.CompileTracerSubroutine))
                    {
                        mainSafety = false;
                    }
                    if (mainSafety || isProtectedBlock)
                    {
                        // A released library instance is copied through its core object. If that
                        // fails, reading stops.
                        if (IsReleasedInstanceBlock())
                        {
                            var coreObject = IecplLibraryTypeHelper.MakeCopyOfReleasedInstanceCoreObject(BlockWithoutShadow.ExtractEncapsulatedCoreObject());
                            if (coreObject == null || !ObjectFactory.TryCreate<IFCodeBlock>(coreObject, out blockWithCompileUnits))
                            {
                                return false;
                            }
                        }
                        else if (!IsInTemporaryLibraryEditMode())
                        {
                            var f = ProgramIntern.FailsafeBlockManager.GetFolderForCompilerBlocks(Program.GetControllerTarget());
                            // The block manager makes a plain copy of the block.
                            blockWithCompileUnits = ProgramIntern.FailsafeBlockManager.GetCopyOfBlock(BlockWithoutShadow);
                        }
                        else if (!BlockWithoutShadow.IsUnlocked)
                        {
                            ILocationNavigator locationNavigator = new CommandLocationNavigator(
                                m_Alg.Program.CreateEditCommand(BlockWithoutShadow, null));
                            ProgramIntern.LogErrorMessage("SFCO_ERR_REMOVE_KHP_FOR_FBLOCK", m_BlockName, null, locationNavigator);
                            return false;
                        }
                    }
                }
            }

            if (blockWithCompileUnits != null)
            {
                // A protected copy is unlocked so its compile units can be read. The copy is
                // registered with the program as a shadow block.
                if (blockWithCompileUnits.ProtectionMode != ProtectionMode.None)
                {
                    CompileFactory.LoadKnowHowProtectionService().UnlockBlock(blockWithCompileUnits);
                }

                ProgramIntern.AddShadowBlocks(blockWithCompileUnits);
            }
            return true;
        }

        private bool IsInTemporaryLibraryEditMode()
        {
            // True only when the block's core object has a by-copy library instance object that
            // reports it is in work.
            var libraryElement = BlockWithoutShadow.ExtractEncapsulatedCoreObject().AccessService<Siemens.Automation.CommonServices.Library.IByCopyInstanceObject>();
            var isInTemporaryEditMode = false;
            if (libraryElement != null)
            {
                isInTemporaryEditMode = libraryElement.IsInWork();
            }

            return isInTemporaryEditMode;
        }

        private bool IsReleasedInstanceBlock()
        {
            var instanceObj = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(BlockWithoutShadow.ExtractEncapsulatedCoreObject());
            // Released means the instance object exists, has a version and is not in work.
            return instanceObj != null && instanceObj.HasVersion() && !instanceObj.IsInWork();
        }

        private int GetCodedBlockNumber(string codedName)
        {
            var program = m_Program as IFailsafeInternProgram;

            // Any existing block with the coded name is deleted first, so a new coded block with a
            // new free number can take the name.
            var deleteBlock = CompileFactory.BlockFinder.FindBlockByName(m_Block.FCpu, BlockClass.FunctionBlock, codedName);
            if (deleteBlock != null)
            {
                deleteBlock.Delete();
            }

            if (program != null)
            {
                // Without an internal program, m_CodedNr keeps its current value, which is -1 on
                // first use.
                m_CodedNr = program.GetFreeBlockNr(BlockClass.FunctionBlock);
            }
            return m_CodedNr;
        }

        private string GetCodedHeadername()
        {
            IFormatProvider nf = new NumberFormatInfo();
            string headerName = "FCO";
            if (Block != null)
            {
                if (Block.BlockType == BlockClass.FunctionCall)
                {
                    headerName = headerName + "C";
                }
                else
                {
                    headerName = headerName + "B";
                }
                // For example, FB 26 gives "FCOB001A" and FC 300 gives "FCOC012C". Without a block
                // the name is "FCOD1".
                headerName = headerName + string.Format("{0:X4}", Block.BlockNumber); // number as hex
            }
            else
            {
                headerName = headerName + "D";
                headerName = headerName + 1.ToString(nf);
            }
            return headerName;
        }

        private IFCodeBlock CreateFCoded(out string codedName)
        {
            IOfflineBlockBase block = null;
            // The coded block goes into the safety compiler system folder when the program
            // provides one; otherwise it goes into the source block's folder.
            var folder = BlockWithoutShadow.Folder;
            var blkName = BlockWithoutShadow.AbsoluteName;

            // Built from the AbsoluteName, so the coded name follows the absolute name and not the
            // display name.
            codedName = BuildCodedBlockName(blkName, Group);
            var blkManager = CompileFactory.LoadFailsafeBlockManager();

            var intProg = m_Program as IFailsafeInternProgram;
            if (intProg != null)
            {
                folder = intProg.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);
            }
            m_CodedNr = GetCodedBlockNumber(codedName);
            if (m_CodedNr != -1)
            {
                string headerName = GetCodedHeadername();
                // The author is "FRTG" plus the runtime group ID as four hex digits, for example
                // group 10 gives "FRTG000A".
                var headerAuthor = "FRTG" + string.Format("{0:X4}", m_Alg.AlgInfo.RuntimegroupID);
                var headerFamily = "Safety11";
                block = blkManager.CreateCodeBlock(folder, BlockClass.FunctionBlock, m_CodedNr, GetLanguageFCoded(),
                    codedName, headerName, headerFamily, headerAuthor, true);
            }
            if (block != null)
            {
                bool codeVersion;
                // Coded blocks of FCs always use CodeVersion1; coded blocks of FBs copy the source
                // block's setting.
                if (this.Block.BlockType == BlockClass.FunctionCall)
                {
                    codeVersion = true;
                }
                else
                {
                    codeVersion = Block.CodeVersion1;
                }
                ((IFCodeBlock)block).CodeVersion1 = codeVersion;
            }
            return block as IFCodeBlock;
        }

        private void RegisterCoded()
        {
            // Opens the coded block's ident manager only once and only after the coded block
            // exists. Further calls before UnregisterCoded do nothing.
            if (m_CookieCoded == null && m_CodedBlock != null)
            {
                m_CookieCoded = m_CodedBlock.RegisterIdentManager(false);
                m_CookieCoded.Register(false);
            }
        }
    }
}
