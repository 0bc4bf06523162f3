/*
 * Builds and compiles the safety blocks of one failsafe runtime group. It collects what the group
 * uses (proxy blocks, tags, user data blocks, I/O modules, send instructions), then creates the
 * call, control, diagnostic, communication, algorithm, CDV and image data blocks and adds
 * temporary call units to the group's program block. ReadCode must run first, because it sets the
 * program and the program proxy that nearly every later method dereferences. Compile builds the
 * blocks through CreateFailsafeBlocks, which is also the only place that assigns the two call
 * blocks that WriteFCall and AddFCall2ProgrammBlock need. Most blocks found under a generated name
 * are deleted and created again, sometimes keeping their old number, and every AddUsedBlock call
 * is also passed on to the program.
 */
namespace Siemens.Welrator.Safety.Compiler.Classic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Goto;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.Safety.Common.BlockGeneration;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Compiler.Classic;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

    /// <summary>
    /// The failsafe runtimegroup object structure.
    /// </summary>
    internal class FailsafeRuntimegroup : IFailsafeRuntimegroup
    {
        /// <summary>
        /// Tags that are not F-peripheral parameters, keyed by the name from F_Param.GetIdentName;
        /// a later tag with the same name replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, IIdent> m_UsedTags;
        /// <summary>
        /// Name-keyed blocks registered through AddUsedBlock; it stays null until the first
        /// AddUsedBlock call, and the first block registered under a name is kept.
        /// </summary>
        private Dictionary<string, IOfflineBlockBase> m_UsedBlockList;
        /// <summary>
        /// Folder given at construction; its Cpu, or the folder itself, is the scope for several
        /// lookups of blocks by number and by name.
        /// </summary>
        private readonly IFolder m_Parent;
        /// <summary>
        /// Proxy blocks keyed by the name of their block without shadow; AddProxy overwrites an
        /// entry with the same name.
        /// </summary>
        private readonly Dictionary<string, IFailsafeProxyBlock> m_Proxies;
        /// <summary>
        /// Name-keyed blocks that IsBlockUsed searches; only AddProxy and AddUserDB write it, so
        /// blocks registered only through AddUsedBlock are not found here.
        /// </summary>
        private readonly Dictionary<string, IOfflineBlockBase> m_UsedBlocks;
        /// <summary>
        /// Proxy of the group's program block, created in ReadCode; null before ReadCode or when no
        /// proxy block was found.
        /// </summary>
        private IFailsafeProxyBlock m_ProgramBlock;
        /// <summary>
        /// User data blocks keyed by AbsoluteName, without F_DB and F_SYSTEM_DB types;
        /// CreateFailsafeBlocks passes each one to WriteImageDB to get an image DB.
        /// </summary>
        private readonly Dictionary<string, IFDataBlock> m_UserDbs;
        /// <summary>
        /// Maps a user DB number to its image DB number; AddUserdbNr2ImagedbNr overwrites entries,
        /// while WriteImageDB only adds numbers not yet mapped.
        /// </summary>
        private readonly Dictionary<int, int> m_UserdbNr2ImagedbNr;
        /// <summary>
        /// Logical addresses of used F-modules without duplicates, kept in the same order as
        /// m_UsedDrivers, so index i in both lists refers to one module.
        /// </summary>
        private readonly List<int> m_DriverAdr;
        /// <summary>
        /// Modules that AddUsedModule accepted, one for each address in m_DriverAdr.
        /// </summary>
        private readonly List<IFModule> m_UsedDrivers;
        /// <summary>
        /// Send instructions in the order they were added; nothing here removes them.
        /// </summary>
        private readonly List<IFailsafeNode> m_SendInstructions;
        /// <summary>
        /// Algorithm information of the group; besides reading the group and its IDs, this class
        /// writes FCallNr, Ctrl1Nr, Ctrl2Nr and AlgDbNr into it.
        /// </summary>
        private readonly IFailsafeAlgInfo m_AlgInfo;

        /// <summary>
        /// Set by ReadCode; ProgramIntern is a cast of this same reference.
        /// </summary>
        private IFailsafeProgram m_Program;
        /// <summary>
        /// Control block 1 with its IDB, set only when CreateFailsafeBlocks got past the F_CTRL1
        /// step.
        /// </summary>
        private FBlockInstance m_Ctrl1;
        /// <summary>
        /// Control block 2 with its IDB; AddFCall2ProgrammBlock and CallFCoded read its IDB.
        /// </summary>
        private FBlockInstance m_Ctrl2;
        /// <summary>
        /// Diagnostic FB with its IDB, created only when the group uses driver addresses.
        /// </summary>
        private FBlockInstance m_DiagInstance;
        /// <summary>
        /// Input driver instances added by AddDriverIn in call order, without duplicate checks.
        /// </summary>
        private readonly IList<IFBlockInstance> m_DriverBlocksIn;
        /// <summary>
        /// Output driver instances added by AddDriverOut in call order, without duplicate checks.
        /// </summary>
        private readonly IList<IFBlockInstance> m_DriverBlocksOut;
        /// <summary>
        /// Coded image blocks keyed by the user DB's Name; WriteImageDB fills it and GetCodedBlock
        /// searches it before asking the program.
        /// </summary>
        private readonly Dictionary<string, IFBlock> m_CodedBlocks;
        /// <summary>
        /// Call block part 1, created in CreateFailsafeBlocks and written in WriteFCall.
        /// </summary>
        private FCallBlock m_CallBlk;
        /// <summary>
        /// Call block part 2, created only when part 1 was created.
        /// </summary>
        private FCallBlock m_CallBlkPart2;
        /// <summary>
        /// F_RTGCO2 instance, set only when runtime group communication is in use and its IDB could
        /// be created.
        /// </summary>
        private FBlockInstance m_CopyDb;
        /// <summary>
        /// Returned by reference from ReintegratedDrivers, so callers read and change this same
        /// list.
        /// </summary>
        private readonly List<int> m_ReintegratedDrivers;

        /// <summary>
        /// The coded main safety IDB.
        /// </summary>
        private IFDataBlock m_MainSafetyIdbCoded;

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeRuntimegroup"/> class.
        /// </summary>
        /// <param name="parent">
        /// The parent.
        /// </param>
        /// <param name="algInfo">
        /// The algorithm information.
        /// </param>
        /// <param name="compileFactory">
        /// The compile factory.
        /// </param>
        public FailsafeRuntimegroup(IFolder parent, IFailsafeAlgInfo algInfo, IClassicCompileFactory compileFactory)
        {
            // Every collection is created empty here except m_UsedBlockList, which AddUsedBlock
            // creates on first use.
            m_UsedTags = new Dictionary<string, IIdent>();
            m_Proxies = new Dictionary<string, IFailsafeProxyBlock>();
            m_UsedBlocks = new Dictionary<string, IOfflineBlockBase>();
            m_UserDbs = new Dictionary<string, IFDataBlock>();
            m_UserdbNr2ImagedbNr = new Dictionary<int, int>();
            m_SendInstructions = new List<IFailsafeNode>();
            m_DriverAdr = new List<int>();
            m_UsedDrivers = new List<IFModule>();
            m_DriverBlocksIn = new List<IFBlockInstance>();
            m_DriverBlocksOut = new List<IFBlockInstance>();
            m_CodedBlocks = new Dictionary<string, IFBlock>();
            m_ReintegratedDrivers = new List<int>();
            // Parent and algInfo are stored without null checks; GetName and most build steps
            // dereference AlgInfo.Group directly.
            m_Parent = parent;
            m_AlgInfo = algInfo;
            this.CompileFactory = compileFactory;
        }

        /// <summary>
        /// Gets the program.
        /// </summary>
        public IFailsafeProgram Program
        {
            get
            {
                // Null until ReadCode has run.
                return this.m_Program;
            }
        }

        /// <summary>
        /// Gets the program intern.
        /// </summary>
        public IFailsafeInternProgram ProgramIntern
        {
            get
            {
                // The as cast gives null when the program does not implement
                // IFailsafeInternProgram; only AddStartvalSignature and CallFCoded check for that,
                // and the rest dereference the result directly.
                return this.m_Program as IFailsafeInternProgram;
            }
        }

        /// <summary>
        /// Gets the program proxy.
        /// </summary>
        public IFailsafeProxyBlock ProgramProxy
        {
            get
            {
                // Null until ReadCode has created the proxy.
                return this.m_ProgramBlock;
            }
        }

        /// <summary>
        /// Gets the copy db.
        /// </summary>
        public IFBlockInstance CopyDb
        {
            get
            {
                // Stays null unless CreateRtgCommBlocks created the F_RTGCO2 IDB.
                return this.m_CopyDb;
            }
        }

        /// <summary>
        /// Gets the used tags.
        /// </summary>
        public Dictionary<string, IIdent> UsedTags
        {
            get
            {
                // Returns the live dictionary, not a copy.
                return this.m_UsedTags;
            }
        }

        /// <summary>
        /// Gets the used block list.
        /// </summary>
        public Dictionary<string, IOfflineBlockBase> UsedBlockList
        {
            get
            {
                // Can return null when AddUsedBlock has never been called.
                return this.m_UsedBlockList;
            }
        }

        /// <summary>
        /// Gets the reintegrated drivers.
        /// </summary>
        public List<int> ReintegratedDrivers
        {
            get
            {
                // Returns the field itself, so changes made by callers are seen here.
                return this.m_ReintegratedDrivers;
            }
        }

        /// <summary>
        /// Gets the driver adresses.
        /// </summary>
        public IEnumerable<int> DriverAdresses
        {
            get
            {
                // The underlying list is returned as an enumerable, so enumeration reflects later
                // AddUsedModule calls.
                return this.m_DriverAdr;
            }
        }

        /// <summary>
        /// Gets the used drivers.
        /// </summary>
        public IEnumerable<IFModule> UsedDrivers
        {
            get
            {
                // Same order as DriverAdresses.
                return this.m_UsedDrivers;
            }
        }

        /// <summary>
        /// Gets the alg information.
        /// </summary>
        public IFailsafeAlgInfo AlgInfo
        {
            get
            {
                return this.m_AlgInfo;
            }
        }

        /// <summary>
        /// Gets the alg database.
        /// </summary>
        public IOfflineBlockBase AlgDB { get; private set; }

        /// <summary>
        /// Gets the function call1.
        /// </summary>
        public FCallBlock FCall1
        {
            get
            {
                // Null before CreateFailsafeBlocks has run.
                return this.m_CallBlk;
            }
        }

        /// <summary>
        /// Gets the control1 call.
        /// </summary>
        public IFBlockInstance Ctrl1Call
        {
            get
            {
                // Null unless F_CTRL1 and its IDB were created.
                return this.m_Ctrl1;
            }
        }

        /// <summary>
        /// Gets the control2 call.
        /// </summary>
        public IFBlockInstance Ctrl2Call
        {
            get
            {
                // Null unless F_CTRL2 and its IDB were created.
                return this.m_Ctrl2;
            }
        }

        /// <summary>
        /// Gets the driver BLKS.
        /// </summary>
        public IList<IFBlockInstance> DriverBlocksIn
        {
            get
            {
                // The live list that AddDriverIn appends to.
                return this.m_DriverBlocksIn;
            }
        }

        /// <summary>
        /// Gets the driver BLKS.
        /// </summary>
        public IList<IFBlockInstance> DriverBlocksOut
        {
            get
            {
                // The live list that AddDriverOut appends to.
                return this.m_DriverBlocksOut;
            }
        }

        /// <summary>
        /// Gets the diag call.
        /// </summary>
        public FBlockInstance DiagCall
        {
            get
            {
                // Null when the group has no driver addresses or F_DIAG_N could not be got.
                return this.m_DiagInstance;
            }
        }

        /// <summary>
        /// Gets the user DBs.
        /// </summary>
        internal Dictionary<string, IFDataBlock> UserDbs
        {
            get
            {
                // Live dictionary of user DBs that get image DBs.
                return this.m_UserDbs;
            }
        }

        /// <summary>
        /// Source of the block finder, block helpers, factories and settings; a new classic block
        /// helper is created for each individual operation.
        /// </summary>
        private IClassicCompileFactory CompileFactory { get; set; }

        /// <summary>
        /// Gets or sets the open database register.
        /// </summary>
        public int OpenDBRegister { get; set; }

        /// <summary>
        /// Gets the number of the coded idb.
        /// </summary>
        public int CodedIDBNumber { get; private set; }

        /// <summary>
        /// Gets the send instructions.
        /// </summary>
        public List<IFailsafeNode> SendInstructions
        {
            get
            {
                // Returns the live list; entries stay in insertion order.
                return this.m_SendInstructions;
            }
        }

        /// <summary>
        /// Gets the main safety idb coded.
        /// </summary>
        public IFDataBlock MainSafetyIdbCoded
        {
            get
            {
                // Set by CreateMainSafetyIdbCoded, which WriteFCall calls.
                return this.m_MainSafetyIdbCoded;
            }
        }

        /// <summary>
        /// Gets the group name.
        /// </summary>
        /// <returns>
        /// The name of the runtime group
        /// </returns>
        public string GetName()
        {
            // Throws when AlgInfo or its Group is null.
            return this.AlgInfo.Group.Name;
        }

        /// <summary>
        /// Adds the userdbNr2 imagedbNr.
        /// </summary>
        /// <param name="stdNr">
        /// The standard nr.
        /// </param>
        /// <param name="codedNr">
        /// The coded nr.
        /// </param>
        public void AddUserdbNr2ImagedbNr(int stdNr, int codedNr)
        {
            // Replaces an existing mapping for stdNr, unlike WriteImageDB, which keeps the first.
            this.m_UserdbNr2ImagedbNr[stdNr] = codedNr;
        }

        /// <summary>
        /// Adds the proxy.
        /// </summary>
        /// <param name="proxy">
        /// The proxy.
        /// </param>
        public void AddProxy(IFailsafeProxyBlock proxy)
        {
            // The name of the block without shadow is the key in both dictionaries, so adding a
            // proxy with the same name replaces both the proxy and its used-block entry.
            var name = proxy.BlockWithoutShadow.Name;
            this.m_Proxies[name] = proxy;
            this.m_UsedBlocks[name] = proxy.BlockWithoutShadow;
        }

        /// <summary>
        /// Adds the send instruction.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        public void AddSendInstruction(IFailsafeNode node)
        {
            // Appended without a duplicate check.
            this.m_SendInstructions.Add(node);
        }

        /// <summary>
        /// Gets the used udts.
        /// </summary>
        /// <returns>
        /// The used udts.
        /// </returns>
        public IEnumerable<IUdt> GetUsedUdts()
        {
            // Lazy iterator: the proxies are read when the caller enumerates, and UDTs used by
            // several proxies come out once for each proxy.
            foreach (IFailsafeProxyBlock proxy in this.Proxies.Values)
            {
                foreach (IUdt udt in proxy.GetUsedUdts())
                {
                    yield return udt;
                }
            }
        }

        /// <summary>
        /// Gets the alg information.
        /// </summary>
        /// <returns>The failsafe algorithm information.</returns>
        public IFailsafeAlgInfo GetAlgInfo()
        {
            // Same value as the AlgInfo property.
            return this.AlgInfo;
        }

        /// <summary>
        /// Adds the user database.
        /// </summary>
        /// <param name="userDb">
        /// The user database.
        /// </param>
        public void AddUserDB(IOfflineBlockBase userDb)
        {
            // A null block is ignored, which also covers a failed lookup in the number overload.
            if (userDb != null)
            {
                // Only shared data blocks are classified and may become user DBs; other blocks
                // reach only m_UsedBlocks below.
                if (userDb is IFSharedDataBlock)
                {
                    // Needs Program to be set, because KnowHow is taken from it.
                    FailsafeBlockType type = this.Program.KnowHow.GetS7FBlkType(userDb);
                    switch (type)
                    {
                        // F_DB and F_SYSTEM_DB blocks get no image DB, but they still go through
                        // AddUsedBlock and into m_UsedBlocks.
                        case FailsafeBlockType.F_DB:
                        case FailsafeBlockType.F_SYSTEM_DB:
                            break;
                        default:
                            {
                                string aName = ((IFSharedDataBlock)userDb).AbsoluteName;
                                // The first block seen for an absolute name is kept.
                                if (!this.m_UserDbs.ContainsKey(aName))
                                {
                                    this.m_UserDbs[aName] = (IFDataBlock)userDb;
                                }

                                break;
                            }
                    }

                    // AddUsedBlock also forwards the block to the program's own used-block list.
                    this.AddUsedBlock(userDb);
                }

                // Every non-null block is stored by Name, replacing an earlier block with the same
                // name.
                var name = userDb.Name;
                this.m_UsedBlocks[name] = userDb;
            }
        }

        /// <summary>
        /// Adds the user database.
        /// </summary>
        /// <param name="dbNr">
        /// The database nr.
        /// </param>
        public void AddUserDB(uint dbNr)
        {
            // Searches the parent's CPU for a DB with this number and takes the first match or
            // null.
            var uDb = this.CompileFactory.BlockFinder.FindBlockByAdress(m_Parent.Cpu, BlockClass.BLOCK_DB, (int)dbNr)
                         .FirstOrDefault();
            this.AddUserDB(uDb);
        }

        /// <summary>
        /// Releases the shadow blocks.
        /// </summary>
        public void ReleaseShadowBlocks()
        {
            // No effect before ReadCode has created the program proxy.
            if (this.m_ProgramBlock != null)
            {
                this.m_ProgramBlock.ReleaseShadowBlocks();
            }
        }

        /// <summary>
        /// Disposes program structure.
        /// </summary>
        public void Dispose()
        {
            // Only the program proxy is disposed; the dictionaries and created blocks are left as
            // they are.
            if (this.m_ProgramBlock != null)
            {
                this.m_ProgramBlock.Dispose();
            }
        }

        /// <summary>
        /// Gets the coded block.
        /// </summary>
        /// <param name="uncodedName">The uncoded name.</param>
        /// <returns>
        /// The coded block
        /// </returns>
        public IFBlock GetCodedBlock(string uncodedName)
        {
            // The cache that WriteImageDB fills is checked first; a null name makes TryGetValue
            // throw ArgumentNullException.
            this.m_CodedBlocks.TryGetValue(uncodedName, out var codedBlock);
            if (codedBlock == null)
            {
                // Fallback: finds a FUNCTION block with the uncoded name and asks the program for
                // its image block; that result is not added to the cache.
                IOfflineBlockBase uncBlock = this.Program.GetBlock(BlockClass.FUNCTION, uncodedName);
                if (uncBlock != null)
                {
                    codedBlock = this.ProgramIntern.GetImageBlock(uncBlock);
                }
            }

            // Null when neither the cache nor the program knows a coded block.
            return codedBlock;
        }

        /// <summary>
        /// Adds the driver in.
        /// </summary>
        /// <param name="driver">
        /// The driver.
        /// </param>
        /// <param name="idb">
        /// The idb.
        /// </param>
        internal void AddDriverIn(IFCodeBlock driver, IFDataBlock idb)
        {
            // Each call appends a new instance, so the same driver added twice appears twice.
            this.m_DriverBlocksIn.Add(new FBlockInstance(driver, idb));
        }

        /// <summary>
        /// Adds the driver out.
        /// </summary>
        /// <param name="driver">
        /// The driver.
        /// </param>
        /// <param name="idb">
        /// The idb.
        /// </param>
        internal void AddDriverOut(IFCodeBlock driver, IFDataBlock idb)
        {
            // Each call appends a new instance, so the same driver added twice appears twice.
            this.m_DriverBlocksOut.Add(new FBlockInstance(driver, idb));
        }

        /// <summary>
        /// Gets the proxy.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// The F-PROXY
        /// </returns>
        public IFailsafeProxyBlock GetProxy(string name)
        {
            // Stays null when no proxy is registered under the name.
            IFailsafeProxyBlock proxy = null;

            this.m_Proxies.TryGetValue(name, out proxy);

            return proxy;
        }

        /// <summary>
        /// Gets the proxies.
        /// </summary>
        public Dictionary<String, IFailsafeProxyBlock> Proxies
        {
            get
            {
                return this.m_Proxies;
            }
        }

        /// <summary>
        /// Gets the proxy.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <param name="nr">
        /// The nr.
        /// </param>
        /// <returns>
        /// The F-PROXY
        /// </returns>
        public IFailsafeProxyBlock GetProxy(BlockClass type, int nr)
        {
            // Linear scan over proxies that are F_ProxyBlock instances; other proxy types are
            // never matched, and the first block with the same type and number wins.
            foreach (var proxyBlock in this.m_Proxies.Values.OfType<F_ProxyBlock>())
            {
                if (proxyBlock.BlockWithoutShadow.BlockType == type && proxyBlock.BlockWithoutShadow.BlockNumber == nr)
                {
                    return proxyBlock;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the used tag.
        /// </summary>
        /// <param name="tag">
        /// The tag.
        /// </param>
        public void AddUsedTag(IFailsafeParam tag)
        {
            IFailsafeModuledataInfo mdi;

            var ident = tag.StdParam;
            // An F-peripheral parameter records its module as a driver instead of adding a tag
            // entry.
            if (F_Param.IsFPeripherieParam(ident, this.Program, out mdi))
            {
                this.AddUsedModule(mdi.FailsafeModule);
            }
            else
            {
                // Tags with the same identifier name overwrite each other.
                var identname = F_Param.GetIdentName(ident);
                this.m_UsedTags[identname] = ident;
            }

            // Every tag is passed to the program, whichever branch ran above.
            this.ProgramIntern.AddTag(tag, this);
        }

        /// <summary>
        /// Gets the image database number.
        /// </summary>
        /// <param name="userDbNr">
        /// The user database number.
        /// </param>
        /// <returns>
        /// The image database number.
        /// </returns>
        public int GetImageDbNr(int userDbNr)
        {
            // Yields 0 when the user DB number has no mapping, so a caller cannot tell that apart
            // from a mapping to 0.
            var blocknr = 0;
            this.m_UserdbNr2ImagedbNr.TryGetValue(userDbNr, out blocknr);

            return blocknr;
        }

        /// <summary>
        /// Determines whether [is block used] [the specified block].
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>
        /// True, if the block is used by the fail safe runtime group.
        /// </returns>
        public bool IsBlockUsed(IOfflineBlockBase block)
        {
            // Linear search over m_UsedBlocks values, which only AddProxy and AddUserDB fill.
            return this.UsedBlocks.ContainsValue(block);
        }

        /// <summary>
        /// Gets the used blocks.
        /// </summary>
        private Dictionary<string, IOfflineBlockBase> UsedBlocks
        {
            get
            {
                return this.m_UsedBlocks;
            }
        }

        /// <summary>
        /// Adds the startval signature.
        /// </summary>
        /// <param name="fb">The fb.</param>
        /// <param name="idb">The idb.</param>
        /// <param name="blkManager">The block manager.</param>
        public void AddStartvalSignature(IFCodeBlock fb, IFBlock idb, IClassicBlockManager blkManager)
        {
            // Records a start-value signature of an FB for printing: it reuses the signature from
            // the previous compile when the interface is unchanged, otherwise it compiles the
            // given IDB or a temporary one and uses its checksum; nothing happens without an
            // intern program or compilation info.
            var prog = this.ProgramIntern;
            if (prog == null)
            {
                return;
            }

            var info = prog.CompilationInfo;
            if (info == null)
            {
                return;
            }

            // Checked before AddFBlockInfo so that the stored signature and the interface
            // timestamps are those of the block as it was before this call.
            var exist = this.GetStartvalSignatureFromPrevCompile(fb, out var prevCompiledSignature);

            var blkInfo = prog.AddFBlockInfo(fb);
            // A block that already has a signature is skipped, so repeated calls for the same FB
            // do nothing more.
            if (blkInfo == null || info.HasStartvalSignature(blkInfo))
            {
                return;
            }

            // With an unchanged interface the previous signature is used, and no IDB is created or
            // compiled.
            if (exist)
            {
                info.AddStartvalSignature4Print(blkInfo, prevCompiledSignature);
                return;
            }

            // Only fills idb when none was given, a block manager exists and fb is a
            // FUNCTION_BLOCK.
            var idbCreated = this.TryCreateIdb(fb, blkManager, prog, ref idb);

            // No IDB, given or created, means no signature can be recorded.
            if (idb == null)
            {
                return;
            }

            var ldb = idb.LoadableBlockBinary as ILoadableBinary;
            // An IDB whose binary is missing or not in COMPILER_VALID state is compiled first and
            // then flagged failsafe in its loadable binary.
            if (ldb == null || ldb.SourceObject.CurrentChangeState != ChangeState.COMPILER_VALID)
            {
                this.CompileFactory.CreateClassicBlockHelper()
                    .CompileBlock(idb, prog.MakeArtifactsResetter);
                this.CompileFactory.CreateClassicBlockHelper()
                    .SetFailsafeInLoadableBinary(idb, true);
            }

            // Read again after the possible compile so the checksum comes from the compiled
            // binary.
            ldb = idb.LoadableBlockBinary as ILoadableBinary;
            if (ldb != null && ldb.SourceObject.CurrentChangeState == ChangeState.COMPILER_VALID)
            {
                // Recorded only when the binary is compiler-valid; after a failed compile no
                // signature is stored.
                info.AddStartvalSignature4Print(blkInfo, ldb.Checksum);
            }

            if (idbCreated)
            {
                // The temporary IDB is deleted again so it does not remain in the project.
                idb.Delete();
            }
        }

        /// <summary>
        /// Tries the create idb.
        /// </summary>
        /// <param name="fb">The fb.</param>
        /// <param name="blkManager">The block manager.</param>
        /// <param name="program">The prog.</param>
        /// <param name="idb">The idb.</param>
        /// <returns>True, if object has been created; otherwise false</returns>
        private bool TryCreateIdb(
            IFCodeBlock fb,
            IClassicBlockManager blkManager,
            IFailsafeInternProgram program,
            ref IFBlock idb)
        {
            // Returning false leaves the caller's idb unchanged.
            if (idb != null || blkManager == null || fb.BlockType != BlockClass.FUNCTION_BLOCK)
            {
                return false;
            }

            // The dummy DB number comes from the failsafe number area for this controller target.
            this.ProgramIntern.FailsafeData.GetFailsafeNumberAreaDbTo(program.GetControllerTarget(), out var dummyIdbNr);
            var folder = program.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);
            // The name and flag strings are fixed, so every temporary IDB gets the same name and
            // number; AddStartvalSignature deletes it before the next one is made.
            var dbCreationInfo = new DbCreationInformation(folder, "F_Dummy_IDB4Startval", dummyIdbNr, (IFFunctionBlock)fb, "F", "F", "F");
            idb = blkManager.CreateIDB(dbCreationInfo);

            // True only when CreateIDB returned a block, which tells the caller to delete it
            // later.
            return idb != null;
        }

        /// <summary>
        /// Creates the failsafe blocks.
        /// </summary>
        /// <param name="blkManager">
        /// The blk manager.
        /// </param>
        /// <param name="progressbar">
        /// The progress bar.
        /// </param>
        /// <returns>
        /// True, if successful; otherwise false.
        /// </returns>
        private bool CreateFailsafeBlocks(IClassicBlockManager blkManager, IDomainServiceProcessState progressbar)
        {
            // Build order: algorithm IDB, call block parts 1 and 2, algorithm DB, CDV DBs,
            // diagnostic blocks, F_CTRL1, F_CTRL2, communication blocks, then one image DB per
            // user DB; a false return comes only from the control block steps.
            var proginfo = Program.BlockContainer;
            var f_folder = ProgramIntern.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);
            // A new NumberFormatInfo holds invariant settings, so numbers in block names do not
            // depend on the current culture.
            var nfi = new System.Globalization.NumberFormatInfo();

            //// Alg-Block (Alg-Dummy/Engine)
            this.ProgramIntern.FailsafeData.GetRuntimegroupBlocks(this.AlgInfo.Group, out _, out var algIdb, out _);

            // The algorithm IDB's actual values are reset before it is registered as used.
            if (algIdb != null)
            {
                this.CompileFactory.CreateClassicBlockHelper()
                    .ResetActualValues(algIdb, this.ProgramIntern);
                this.AddUsedBlock(algIdb);
            }

            //// F_Call(_P1)
            this.m_CallBlk = this.CompileFactory.CreateCallBlock();
            // Part 2 is created only after part 1 was created; when part 1 fails the method still
            // goes on and FCallNr keeps its previous value.
            if (this.m_CallBlk.CreatePart1(f_folder, this))
            {
                // FCallNr goes into the names given to the control and diagnostic IDBs further
                // down.
                this.AlgInfo.FCallNr = this.m_CallBlk.Block.BlockNumber;
                this.AddUsedBlock(this.m_CallBlk.Block);

                //// F_Call (_P2)
                this.m_CallBlkPart2 = this.CompileFactory.CreateCallBlock();
                if (this.m_CallBlkPart2.CreatePart2(f_folder, this))
                {
                    this.AddUsedBlock(this.m_CallBlkPart2.Block);
                }
            }

            //// AlgDB
            if (progressbar != null)
            {
                // Progress labels only change the displayed action text.
                progressbar.ActionInfo = "RtgDb";
            }

            // Sets AlgDB when a DB number is available; Compile and CompileAlgDB use that block
            // later.
            this.WriteAlgDB();

            // Splits the module data of all driver addresses over as many CDV DBs as needed.
            this.CreateCDVDB(progressbar);

            if (progressbar != null)
            {
                progressbar.ActionInfo = "F_DIAGN";
            }

            // Creates nothing when the group has no driver addresses.
            this.CreateDiagBlocks(blkManager, proginfo, f_folder);

            //// f_Ctrl1-Block
            if (progressbar != null)
            {
                progressbar.ActionInfo = "F_CTRL_1";
            }

            IFCodeBlock f_Ctrl1 = null;
            // GetFreeBlockNr returns -1 when no number is free, and then F_CTRL1 is not imported.
            var blnr = this.ProgramIntern.GetFreeBlockNr(BlockClass.FUNCTION_BLOCK);
            if (blnr != -1)
            {
                // F_CTRL1 is imported without a version guid, unlike F_CTRL2, which goes through
                // GetOrImportSystemBlock.
                f_Ctrl1 = blkManager.GetOrImportBlock(
                        proginfo.Cpu as IFCpu,
                        f_folder,
                        "F_CTRL1",
                        BlockClass.FUNCTION_BLOCK,
                        blnr) as IFCodeBlock;
            }

            if (f_Ctrl1 != null)
            {
                int idbnr = 0;

                // With ProxyType 2 and ProxyNr 5 the name is "F_CTRL1IDB25_C".
                var f_Ctrl1_idbname = "F_CTRL1IDB" + this.m_AlgInfo.ProxyType.ToString(nfi)
                                     +
                                     this.m_AlgInfo.ProxyNr.ToString(nfi) + "_C";

                // A DB left under this name is deleted so that a new one can be created; its old
                // number is not reused.
                var delblk = this.CompileFactory.BlockFinder.FindBlockByName(proginfo, BlockClass.BLOCK_DB, f_Ctrl1_idbname);
                if (delblk != null)
                {
                    delblk.Delete();
                }

                if (idbnr == 0)
                {
                    // A free DB number is taken and stored in Ctrl1Nr.
                    idbnr = this.ProgramIntern.GetFreeBlockNr(BlockClass.BLOCK_DB);
                    this.AlgInfo.Ctrl1Nr = idbnr;
                }

                // Without a free DB number the whole build stops with false.
                if (idbnr == -1)
                {
                    return false;
                }

                // FCallNr is written as four hex digits: 300 gives "012C", so fct is "FCT1012C";
                // RuntimegroupID 1 gives caller "FRTG0001".
                var zkf = string.Format("{0:X4}", this.AlgInfo.FCallNr);
                var fct = "FCT1" + zkf;
                string caller = string.Format("{0}{1:X4}", "FRTG", this.AlgInfo.RuntimegroupID);

                IFDataBlock idb2 = blkManager.CreateIDB(
                        new DbCreationInformation(
                            f_folder,
                            f_Ctrl1_idbname,
                            idbnr,
                            (IFFunctionBlock)f_Ctrl1,
                            fct,
                            "Safety11",
                            caller));
                // Records the start-value signature with the IDB just created, so no temporary IDB
                // is needed.
                this.AddStartvalSignature(f_Ctrl1, idb2, blkManager);

                // F_CTRL1 and its IDB are kept as one instance and both are registered as used.
                this.m_Ctrl1 = new FBlockInstance(f_Ctrl1, idb2);
                this.AddUsedBlock(f_Ctrl1);
                this.AddUsedBlock(idb2);
            }
            else
            {
                if (this.Program.FeedbackContext != null)
                {
                    // Logged only when a feedback context exists; the build fails either way.
                    this.ProgramIntern.LogErrorMessage("S7FCO_ERR_BLOCK_MISSING", "F_CTRL_1", null, null);
                }

                // An early return leaves F_CTRL2, the communication blocks and the image DBs not
                // created.
                return false;
            }

            //// f_Ctrl2-Block
            if (progressbar != null)
            {
                progressbar.ActionInfo = "F_CTRL_2";
            }

            IFCodeBlock f_Ctrl2 = null;
            blnr = this.ProgramIntern.GetFreeBlockNr(BlockClass.FUNCTION_BLOCK);
            if (blnr != -1)
            {
                // Imported through GetOrImportSystemBlock, which adds the library version guid
                // when one is known.
                f_Ctrl2 = this.GetOrImportSystemBlock(blkManager, proginfo, f_folder, "F_CTRL2", BlockClass.FUNCTION_BLOCK, blnr) as IFCodeBlock;
            }

            if (f_Ctrl2 != null)
            {
                var idbnr = 0;

                // Same naming as for F_CTRL1: ProxyType 2 and ProxyNr 5 give "F_CTRL2IDB25_C".
                var f_Ctrl2_idbname = "F_CTRL2IDB" + this.m_AlgInfo.ProxyType.ToString(nfi)
                                     +
                                     this.m_AlgInfo.ProxyNr.ToString(nfi) + "_C";

                // A DB left under this name is deleted before the new one is created.
                var delblk = this.CompileFactory.BlockFinder.FindBlockByName(proginfo, BlockClass.BLOCK_DB, f_Ctrl2_idbname);
                if (delblk != null)
                {
                    delblk.Delete();
                }

                if (idbnr == 0)
                {
                    // The new DB number is stored in Ctrl2Nr.
                    idbnr = this.ProgramIntern.GetFreeBlockNr(BlockClass.BLOCK_DB);
                    this.AlgInfo.Ctrl2Nr = idbnr;
                }

                if (idbnr == -1)
                {
                    return false;
                }

                // Same hex format as for control block 1: FCallNr 300 gives "FCT2012C".
                var zkf = string.Format("{0:X4}", this.AlgInfo.FCallNr);
                var fct = "FCT2" + zkf;

                string caller = string.Format("{0}{1:X4}", "FRTG", this.AlgInfo.RuntimegroupID);

                IFDataBlock idb3 = blkManager.CreateIDB(
                    new DbCreationInformation(
                            f_folder,
                            f_Ctrl2_idbname,
                            idbnr,
                            (IFFunctionBlock)f_Ctrl2,
                            fct,
                            "Safety11",
                            caller));
                // Signature recorded with the new IDB before the instance is stored.
                this.AddStartvalSignature(f_Ctrl2, idb3, blkManager);

                this.m_Ctrl2 = new FBlockInstance(f_Ctrl2, idb3);
                this.AddUsedBlock(f_Ctrl2);
                this.AddUsedBlock(idb3);
            }
            else
            {
                // Unlike the F_CTRL1 branch, this error is logged without first checking the
                // feedback context.
                this.ProgramIntern.LogErrorMessage("S7FCO_ERR_BLOCK_MISSING", "F_CTRL_2", null, null);

                return false;
            }

            // Runs only after both control blocks exist.
            this.CreateRtgCommBlocks(blkManager, progressbar);

            foreach (var userdb in this.m_UserDbs.Values)
            {
                // Null entries are skipped; each remaining user DB gets or reuses an image DB.
                if (userdb != null)
                {
                    this.WriteImageDB(userdb, progressbar);
                }
            }

            return true;
        }

        private bool IsDeveloperSettingActive(DevelopmentSettings developmentSettings)
        {
            // The settings are loaded again on every call.
            return this.CompileFactory.LoadFailsafeDevSetting().IsDeveloperSettingActive(developmentSettings);
        }

        /// <summary>
        /// Gets the or import system block.
        /// </summary>
        /// <param name="blkManager">The BLK manager.</param>
        /// <param name="parentFolder">The parent folder.</param>
        /// <param name="systemParent">The system parent.</param>
        /// <param name="blkName">Name of the block.</param>
        /// <param name="blkType">Type of the block.</param>
        /// <param name="blkNr">The block number.</param>
        /// <returns>The imported system block</returns>
        private IOfflineBlockBase GetOrImportSystemBlock(
            IFailsafeBlockManager blkManager,
            IFolder parentFolder,
            IFolder systemParent,
            string blkName,
            BlockClass blkType,
            int blkNr)
        {
            // Stays null when there is no failsafe data or library know-how, and null is then
            // passed on as the version guid.
            string blkVersionGuid = null;

            var controller = this.Program.GetControllerTarget();
            if (this.ProgramIntern.FailsafeData != null)
            {
                // try set SD version guid if SD library blk is inserted into system folder.
                var libraryKnowledge = this.ProgramIntern.KnowHow;
                if (libraryKnowledge != null)
                {
                    // Looks up the version guid for this block name and controller target.
                    blkVersionGuid = libraryKnowledge.GetVersionGuid(controller, blkName);
                }
            }

            // The CPU comes from parentFolder, while the block is placed in systemParent.
            return blkManager.GetOrImportBlock(
                parentFolder.Cpu as IFCpu,
                systemParent,
                blkName,
                blkType,
                blkNr,
                blkVersionGuid);
        }

        /// <summary>
        /// Creates the RTG comm blocks.
        /// </summary>
        /// <param name="blkManager">The block manager.</param>
        /// <param name="progressbar">The progress bar.</param>
        private void CreateRtgCommBlocks(IClassicBlockManager blkManager, IDomainServiceProcessState progressbar)
        {
            if (progressbar != null)
            {
                // The progress text is set even when no communication is configured.
                progressbar.ActionInfo = "F_RTGCO2";
            }

            //// need blocks only if comunication is configured
            if (this.ProgramIntern.RtgComUsed())
            {
                IFFunctionBlock f_rtgcom2 = null;

                // Reached only when the program reports runtime group communication in use.
                var f_folder = this.ProgramIntern.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);

                // Each communication creates its own objects first; an element of another type
                // makes the foreach cast throw InvalidCastException.
                foreach (FailsafeRuntimegroupCommunication comm in this.m_AlgInfo.AlgComms)
                {
                    comm.CreateFailsafeBlkObj(this);
                }

                // Without a free FB number F_RTGCO2 is not imported and none of its blocks are
                // created.
                var fronr = this.ProgramIntern.GetFreeBlockNr(BlockClass.FUNCTION_BLOCK);
                if (fronr != -1)
                {
                    f_rtgcom2 = blkManager.GetOrImportBlock(
                        this.Program.BlockContainer.Cpu as IFCpu,
                        f_folder,
                        "F_RTGCO2",
                        BlockClass.FUNCTION_BLOCK,
                        fronr) as IFFunctionBlock;
                }

                if (f_rtgcom2 != null)
                {
                    this.AddUsedBlock(f_rtgcom2);
                    // With ProxyType 2 and ProxyNr 5 the name is "_F_RTGCO225_IDB"; these ToString
                    // calls use the current culture.
                    var instIdbName = "_F_RTGCO2" + this.AlgInfo.ProxyType.ToString() + this.AlgInfo.ProxyNr.ToString() + "_IDB";
                    var instIdb = this.Program.GetBlock(BlockClass.BLOCK_DB, instIdbName) as IFDataBlock;
                    int nr;
                    // An existing IDB gives up its number to the new one and is deleted; otherwise
                    // a free DB number is taken.
                    if (instIdb != null)
                    {
                        nr = instIdb.BlockNumber;
                        instIdb.Delete();
                    }
                    else
                    {
                        nr = this.ProgramIntern.GetFreeBlockNr(BlockClass.BLOCK_DB);
                    }

                    // Number 0 and the no-free-number value -1 both skip creating the IDB.
                    if (nr != 0 && nr != -1)
                    {
                        // The S7 name is "FIMI" followed by the digit 0.
                        var s7Name = "FIMI" + 0.ToString(new System.Globalization.NumberFormatInfo());
                        var caller = string.Format("{0}{1:X4}", "FRTG", this.AlgInfo.RuntimegroupID);

                        instIdb = blkManager.CreateIDB(
                                    new DbCreationInformation(
                                        f_folder,
                                        instIdbName,
                                        nr,
                                        f_rtgcom2,
                                        s7Name,
                                        "Safety11",
                                        caller));

                        // The new IDB is compiled, then flagged failsafe with the protection bit,
                        // then gets its start-value signature.
                        this.CompileFactory.CreateClassicBlockHelper()
                            .CompileBlock(instIdb, this.ProgramIntern.MakeArtifactsResetter);
                        this.CompileFactory.CreateClassicBlockHelper()
                            .SetFailsafeInLoadableBinary(
                                instIdb,
                                this.CompileFactory.CreateClassicBlockHelper()
                                    .GetFaisafeProtectionBit(true));
                        this.AddStartvalSignature(f_rtgcom2, instIdb, blkManager);

                        // CopyDb is set only on this path.
                        this.m_CopyDb = new FBlockInstance(f_rtgcom2, instIdb);
                        this.AddUsedBlock(instIdb);
                    }
                }
            }
        }

        /// <summary>
        /// Compiles the algorithm database.
        /// </summary>
        private void CompileAlgDB()
        {
            // AlgDB must already be set by WriteAlgDB; the cast to IFBlock throws when it is some
            // other block type.
            this.CompileFactory.CreateClassicBlockHelper().CompileBlock((IFBlock)this.AlgDB, this.ProgramIntern.MakeArtifactsResetter);
            this.CompileFactory.CreateClassicBlockHelper()
                .SetFailsafeInLoadableBinary(this.AlgDB, this.CompileFactory.CreateClassicBlockHelper().GetFaisafeProtectionBit(true));

            // The block info is tagged with this group when compilation info exists.
            var blkInfo = this.ProgramIntern.AddFBlockInfo(this.AlgDB);
            var info = this.ProgramIntern.CompilationInfo;
            if (info != null)
            {
                info.AddRuntimegroupName(blkInfo, this);
            }
        }

        /// <summary>
        /// Writes the algorithm database.
        /// </summary>
        private void WriteAlgDB()
        {
            // Direct cast, so a program that is not an intern program throws here.
            var prog = (IFailsafeInternProgram)this.m_Program;

            var nfi = new System.Globalization.NumberFormatInfo();
            // RuntimegroupID 3 gives the name "F_EngineRtgDB3_C".
            var algDbName = "F_EngineRtgDB" + this.AlgInfo.RuntimegroupID.ToString(nfi) + "_C";
            var blkSearcher = this.CompileFactory.BlockFinder;
            var db = blkSearcher.FindBlockByName(this.m_Parent, BlockClass.BLOCK_DB, algDbName);

            // An existing DB keeps its number for the new algorithm DB and is deleted first.
            if (db != null)
            {
                this.AlgInfo.AlgDbNr = db.BlockNumber;
                db.Delete();
            }
            else
            {
                this.AlgInfo.AlgDbNr = prog.GetFreeBlockNr(BlockClass.BLOCK_DB);
            }

            // With no usable number nothing is written and AlgDB keeps its earlier value.
            if (this.AlgInfo.AlgDbNr != 0 && this.AlgInfo.AlgDbNr != -1)
            {
                // The factory gets this group, so the DB's content comes from this group's state.
                FAlgDB fAlgDb = this.CompileFactory.CreateAlgDb(this);

                var f_folder = prog.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);
                fAlgDb.Write(f_folder.Cpu as IFCpu);

                // AlgDB points at the block just written.
                this.AlgDB = fAlgDb.Block;

                this.AddUsedBlock(fAlgDb.Block);
            }
        }

        /// <summary>
        /// Writes the database of image.
        /// </summary>
        /// <param name="userDb">
        /// The user database.
        /// </param>
        /// <param name="progressbar">
        /// The progress bar.
        /// </param>
        private void WriteImageDB(IFDataBlock userDb, IDomainServiceProcessState progressbar)
        {
            // AbsoluteName is used to build the coded name, while Name is the key for
            // m_CodedBlocks and AddImageBlock.
            var blkName = userDb.AbsoluteName;
            var blkFullName = userDb.Name;
            // Builds the coded block name from the absolute name with no second argument.
            var fcodedName = F_ProxyBlock.BuildCodedBlockName(blkName, null);
            var idbBlockNr = -1;
            var prog = this.ProgramIntern;
            var compileInfo = prog.CompilationInfo;
            // Every user DB is flagged failsafe and registered as used, including types that get
            // no image DB below.
            this.CompileFactory.CreateClassicBlockHelper()
                .SetFailsafeInLoadableBinary(userDb, true);

            this.AddUsedBlock(userDb);

            // Only standard DBs of type STD_DB_TO and FB or SFB instances get an image DB; other
            // types stop here.
            switch (this.Program.KnowHow.GetS7FBlkType(userDb))
            {
                case FailsafeBlockType.STD_DB_TO:
                case FailsafeBlockType.SFB_INSTANCE:
                case FailsafeBlockType.FB_INSTANCE:
                    {
                        var stdDbNr = userDb.BlockNumber;
                        if (progressbar != null)
                        {
                            progressbar.ActionInfo = blkName;
                        }

                        // UserDB: ImageDB exactly once -> no add necessary
                        var imageDbInfo = prog.GetImageBlock(userDb);
                        // The program keeps at most one image DB per user DB, so one that already
                        // exists is reused instead of created.
                        if (imageDbInfo == null)
                        {
                            // already exist?
                            var imageDbInfoOld = this.CompileFactory.BlockFinder.FindBlockByName(this.m_Parent, BlockClass.BLOCK_DB, fcodedName);
                            // A coded DB left from an earlier run gives up its number and is
                            // deleted.
                            if (imageDbInfoOld != null)
                            {
                                idbBlockNr = imageDbInfoOld.BlockNumber;
                                imageDbInfoOld.Delete();
                            }

                            // -1 means no old DB was found, so a free number is taken.
                            if (idbBlockNr == -1)
                            {
                                idbBlockNr = prog.GetFreeBlockNr(BlockClass.BLOCK_DB);
                            }

                            // With no number at all the user DB gets no image DB.
                            if (idbBlockNr != -1)
                            {
                                // Only a missing mapping is added, so an earlier
                                // AddUserdbNr2ImagedbNr entry wins.
                                if (!this.m_UserdbNr2ImagedbNr.ContainsKey(stdDbNr))
                                {
                                    this.m_UserdbNr2ImagedbNr[stdDbNr] = idbBlockNr;
                                }

                                var f_folder = prog.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);

                                //// use specific safety caller
                                var caller = string.Format("{0}{1:X4}", "FRTG", this.AlgInfo.RuntimegroupID);

                                // The S7 name is "FCDB" plus the user DB number in four hex
                                // digits: DB 10 gives "FCDB000A".
                                string igbnam = "FCDB" + stdDbNr.ToString("X4");

                                // A shared DB with no FB is created in the system safety compiler
                                // folder.
                                var idb = this.ProgramIntern.FailsafeBlockManager.CreateSharedDB(
                                        new DbCreationInformation(
                                            f_folder,
                                            fcodedName,
                                            idbBlockNr,
                                            null,
                                            igbnam,
                                            "Safety11",
                                            caller));

                                if (idb != null)
                                {
                                    // The ident manager stays registered only inside this using
                                    // block.
                                    using (idb.RegisterIdentManager(false))
                                    {
                                        var iface_gen = this.CompileFactory.CreateInterfaceGenerator();

                                        // Generates the image DB's interface from the user DB for
                                        // this group.
                                        iface_gen.CompileBlockInterface(
                                            this.Program,
                                            this.AlgInfo.Group,
                                            userDb,
                                            idb);

                                        // Protection bit, the cache entry, AddImageBlock and the
                                        // block infos follow only a successful compile.
                                        if (this.CompileFactory.CreateClassicBlockHelper().CompileBlock(idb, this.ProgramIntern.MakeArtifactsResetter))
                                        {
                                            this.CompileFactory.CreateClassicBlockHelper()
                                                .SetFailsafeInLoadableBinary(
                                                    idb,
                                                    this.CompileFactory.CreateClassicBlockHelper()
                                                        .GetFaisafeProtectionBit(true));

                                            // The first coded block stored for a name is kept.
                                            if (!this.m_CodedBlocks.ContainsKey(blkFullName))
                                            {
                                                this.m_CodedBlocks.Add(blkFullName, idb);
                                            }

                                            // Registers the image with the program so that later
                                            // groups reuse it through GetImageBlock.
                                            this.ProgramIntern.AddImageBlock(blkFullName, idb);

                                            // Both the user DB and its image are tagged with this
                                            // group.
                                            var userFBinfo = prog.AddFBlockInfo(userDb);
                                            var codeFBinfo = prog.AddFBlockInfo(idb);

                                            if (compileInfo != null)
                                            {
                                                compileInfo.AddRuntimegroupName(userFBinfo, this);
                                                compileInfo.AddRuntimegroupName(codeFBinfo, this);
                                            }
                                        }

                                        // The image DB is registered as used even when its compile
                                        // failed.
                                        this.AddUsedBlock(idb);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reused image: the number map and cache are filled without
                            // overwriting existing entries.
                            if (!this.m_UserdbNr2ImagedbNr.ContainsKey(stdDbNr))
                            {
                                this.m_UserdbNr2ImagedbNr[stdDbNr] = imageDbInfo.BlockNumber;
                            }

                            if (!this.m_CodedBlocks.ContainsKey(blkFullName))
                            {
                                this.m_CodedBlocks.Add(blkFullName, imageDbInfo);
                            }

                            if (compileInfo != null)
                            {
                                var userFBinfo = prog.AddFBlockInfo(userDb);
                                var codeFBinfo = prog.AddFBlockInfo(imageDbInfo);

                                if (compileInfo != null)
                                {
                                    compileInfo.AddRuntimegroupName(userFBinfo, this);
                                    compileInfo.AddRuntimegroupName(codeFBinfo, this);
                                }
                            }

                            // The reused image DB is also registered as used by this group.
                            this.AddUsedBlock(imageDbInfo);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Writes the fcall.
        /// </summary>
        /// <param name="progressbar">
        /// The progress bar.
        /// </param>
        /// <returns>
        /// Return true - if compilation succseeded, else otherwise.
        /// </returns>
        public bool WriteFCall(IDomainServiceProcessState progressbar)
        {
            // Direct cast, so a program that is not an intern program throws here.
            var prog = (IFailsafeInternProgram)this.m_Program;
            var f_folder = prog.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);

            // Idents are registered for the time the call blocks are written and unregistered
            // before returning, on success or failure.
            if (this.m_ProgramBlock != null)
            {
                this.m_ProgramBlock.RegisterAll();
            }

            // A new coded main IDB, with a new number, is created on every call before the call
            // blocks are written.
            this.CreateMainSafetyIdbCoded(f_folder);

            // Throws when CreateFailsafeBlocks has not set m_CallBlk; part 2 is written only after
            // part 1 compiled.
            var compileOk = this.m_CallBlk.WritePart1(f_folder, this, progressbar);
            if (compileOk)
            {
                this.AddUsedBlock(this.m_CallBlk.Block);
                prog.AddFBlockInfo(this.m_CallBlk.Block);
                compileOk = this.m_CallBlkPart2.WritePart2(f_folder, this, progressbar);
                if (compileOk)
                {
                    this.AddUsedBlock(this.m_CallBlkPart2.Block);
                    prog.AddFBlockInfo(this.m_CallBlkPart2.Block);
                }
            }

            // A failure in either part deletes the coded block and both call blocks.
            if (!compileOk)
            {
                this.DeleteCodedAndCall();
            }

            if (this.m_ProgramBlock != null)
            {
                this.m_ProgramBlock.UnregisterAll();
            }

            return compileOk;
        }

        /// <summary>
        /// Creates the main safety idb coded.
        /// </summary>
        /// <param name="folder">The folder.</param>
        private void CreateMainSafetyIdbCoded(IFolder folder)
        {
            var nfi = new System.Globalization.NumberFormatInfo();

            // A new free number is taken each time and kept in CodedIDBNumber for
            // AddFCall2ProgrammBlock; number 42 gives the name "F_42_C".
            var idbnr = this.ProgramIntern.GetFreeBlockNr(BlockClass.BLOCK_DB);
            this.CodedIDBNumber = idbnr;
            var codedIdbName = "F_" + idbnr.ToString(nfi) + "_C";

            // A DB under the fixed name "_F_PROXY_IDB_C" and a DB under the new name are both
            // deleted when present.
            this.CompileFactory.BlockFinder.FindBlockByName(folder.Cpu, BlockClass.BLOCK_DB, "_F_PROXY_IDB_C")?.Delete();
            this.CompileFactory.BlockFinder.FindBlockByName(folder.Cpu, BlockClass.BLOCK_DB, codedIdbName)?.Delete();

            var blkMngr = this.ProgramIntern.FailsafeBlockManager;
            // CodedFBNr 100 gives "0064", so the S7 name is "FCDI0064".
            var zkf = string.Format("{0:X4}", this.ProgramProxy.CodedFBNr);
            var idbNameS7 = "FCDI" + zkf;

            var callerFCoded = string.Format("{0}{1:X4}", "FRTG", this.AlgInfo.RuntimegroupID);

            // The coded FB is found by number on the folder's CPU; the as cast gives null for
            // another block type, and that null is passed on to CreateIDB.
            var proxy = this.CompileFactory.BlockFinder.FindBlockByAdress(
                folder.Cpu,
                BlockClass.FUNCTION_BLOCK,
                this.ProgramProxy.CodedFBNr).FirstOrDefault() as IFFunctionBlock;
            // The folder argument is only used for lookups and deletions; the new IDB goes into
            // the system safety compiler folder.
            var correctFolder = this.ProgramIntern.GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);
            this.m_MainSafetyIdbCoded = blkMngr.CreateIDB(
                        new DbCreationInformation(
                            correctFolder,
                            codedIdbName,
                            idbnr,
                            proxy,
                            idbNameS7,
                            "Safety11",
                            callerFCoded));

            this.AddUsedBlock(this.m_MainSafetyIdbCoded);
        }

        /// <summary>
        /// Updates the safety main idb.
        /// </summary>
        internal void UpdateSafetyMainIdb()
        {
            // Only a proxy type of 14 updates the main IDB; other types do nothing.
            if (this.m_AlgInfo.ProxyType == 14)
            {
                this.ProgramIntern.FailsafeData.GetRuntimegroupBlocks(this.m_AlgInfo.Group, out _, out var algIdb, out _);
                if (algIdb != null)
                {
                    var idbName = algIdb.Name;
                    // Recreates or updates the algorithm IDB under its existing name for the
                    // program proxy's block, then compiles it and flags it failsafe.
                    algIdb = this.CompileFactory.CreateCompileUnitfactory(this.ProgramProxy.IdentManager)
                        .CreateOrUpdateIdb(
                            null,
                            this,
                            this.Program.BlockContainer,
                            idbName,
                            this.ProgramProxy.Block,
                            true,
                            this.CompileFactory.LoadGlobalHwcnInfo(),
                            this.CompileFactory.LoadSyntaxCheck());
                    this.CompileFactory.CreateClassicBlockHelper()
                        .CompileBlock(algIdb, this.ProgramIntern.MakeArtifactsResetter);
                    this.CompileFactory.CreateClassicBlockHelper()
                        .SetFailsafeInLoadableBinary(algIdb, true);
                    this.ProgramIntern.AddFBlockInfo(algIdb);
                    // Registered with the program directly, so it does not enter this group's
                    // m_UsedBlockList.
                    this.ProgramIntern.AddUsedBlock(algIdb);
                }
            }
        }

        /// <summary>
        /// Adds the F-Block info.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>The F-Block info</returns>
        public IFailsafeBlockInfo AddFBlockInfo(IFBlock block)
        {
            // A null block info passes through without a group tag.
            var blockInfo = this.ProgramIntern.AddFBlockInfo(block);
            if (blockInfo != null)
            {
                var info = this.ProgramIntern.CompilationInfo;
                if (info != null)
                {
                    info.AddRuntimegroupName(blockInfo, this);
                }
            }

            return blockInfo;
        }

        /// <summary>
        /// Copies the debug information.
        /// </summary>
        /// <param name="programBlockUnit">The program block unit.</param>
        /// <param name="shadowBlockUnit">The shadow block unit.</param>
        private void CopyDebugInfo(IFCompileUnit programBlockUnit, IFCompileUnit shadowBlockUnit)
        {
            // Copied only when both units carry debug information.
            if (shadowBlockUnit.HasDebugInfo && programBlockUnit.HasDebugInfo)
            {
                programBlockUnit.DebugInformation = shadowBlockUnit.DebugInformation;
            }
        }

        /// <summary>
        /// Copies the debug information.
        /// </summary>
        /// <param name="programBlock">The program block.</param>
        /// <param name="shadowBlock">The shadow block.</param>
        private void CopyDebugInfo(IFCodeBlock programBlock, IFCodeBlock shadowBlock)
        {
            if (programBlock != null && shadowBlock != null)
            {
                if (shadowBlock.HasDebugInfo)
                {
                    programBlock.DebugInformation = shadowBlock.DebugInformation;
                }

                // The compile time is copied whenever both blocks exist, even when the shadow has
                // no debug information.
                programBlock.TimeStamps.CompileTime = shadowBlock.TimeStamps.CompileTime;

                var programBlockCompileUnits = programBlock.GetCompileUnits();
                var shadowBlockCompileUnits = shadowBlock.GetCompileUnits();

                // The shadow block holds two more units than the program block, one at the start
                // and one at the end, so program unit i matches shadow unit i+1; with 3 and 5
                // units, shadow units 1 to 3 are copied and 0 and 4 are skipped.
                if (shadowBlockCompileUnits != null &&
                    programBlockCompileUnits != null &&
                    shadowBlockCompileUnits.Count() == programBlockCompileUnits.Count() + 2)
                {
                    for (var i = 0; i < programBlockCompileUnits.Count(); i++)
                    {
                        this.CopyDebugInfo(programBlockCompileUnits.ElementAt(i), shadowBlockCompileUnits.ElementAt(i + 1));
                    }
                }
            }
        }

        /// <summary>
        /// Adds the F call to programmm block.
        /// </summary>
        /// <returns>The bool value</returns>
        internal bool AddFCall2ProgrammBlock()
        {
            // Puts temporary calls into the program's code block: a first unit that calls call
            // block part 1, and a last unit that calls the coded FB, then part 2, then an NU_L
            // operand; it compiles the block, copies the binary to the block without shadow and
            // removes both units again.
            var ret = false;
            IFCodeBlock mainSafetyCoded = null;
            IFCodeBlock blockWithCode = null;
            IFCodeBlock fcall1Block = null;
            IFCodeBlock fcall2Block = null;
            if (this.ProgramProxy != null)
            {
                // The coded block, when it exists, is the one that gets the temporary units.
                mainSafetyCoded = this.ProgramProxy.Block;
                blockWithCode = this.ProgramProxy.BlockWithoutShadow;
            }

            if (this.m_CallBlk != null)
            {
                fcall1Block = this.m_CallBlk.Block;
            }

            if (this.m_CallBlkPart2 != null)
            {
                fcall2Block = this.m_CallBlkPart2.Block;
            }

            // Without the block and both call blocks nothing is built and false is returned
            // without a message.
            if (blockWithCode != null && fcall1Block != null && fcall2Block != null)
            {
                var fc1FCnr = fcall1Block.BlockNumber;
                var fc2FCnr = fcall2Block.BlockNumber;
                var idbFCnr = this.ProgramProxy.CodedFBNr;
                var idbDBnr = this.CodedIDBNumber;
                // Throws when F_CTRL2 was not created, because Ctrl2Call is then null.
                var ctrl2dbNr = this.Ctrl2Call.Idb.BlockNumber;
                IFCodeBlock codeBlock = mainSafetyCoded ?? blockWithCode;
                // The ident manager is released at the end of this block, after the factory is
                // disposed further down.
                using (var identManager = codeBlock.RegisterIdentManager(false))
                {
                    var myFactory = this.CompileFactory.CreateCompileUnitfactory(identManager);

                    // add 0th compile unit
                    if (myFactory.InsertCompileUnit(codeBlock, 0, null, codeBlock.Language))
                    {
                        // Kept so the unit can be converted and later deleted.
                        var dummyCompileUnit1 = myFactory.GetCompileUnit();

                        // posKennung is an output of each CreateIdent and names the location for
                        // the reference and operands that follow; argPos is set to 0 before each
                        // operand.
                        int posKennung = 0, argPos = 0;

                        // add statement
                        var statement1 = myFactory.AddStatement();
                        IAwlStatement statement2 = null;

                        // add Operand with reference: Auf Absolut-FB
                        var id = myFactory.CreateIdent(AwlOperator.AW_CALL, 1, typeof(IFCBlock), fc1FCnr, null, fcall1Block, out posKennung);
                        var reference = statement1.CreateReference(posKennung, id);
                        myFactory.AddOperands(statement1, this, AwlOperator.AW_CALL, reference, posKennung, null, argPos);

                        // add compile unit
                        myFactory.WriteCompileUnit(false, true);

                        // add 2nd compile unit
                        myFactory.AppendCompileUnit(codeBlock, null, "Dummy4Test", codeBlock.Language);

                        // The appended "Dummy4Test" unit is the last one in the block and is
                        // removed again later.
                        var dummyCompileUnit2 = myFactory.GetCompileUnit();

                        // The coded FB call, with its IDB and the CTRL2 DB, goes into the open
                        // unit before the part 2 call.
                        this.CallFCoded(myFactory, idbFCnr, idbDBnr, ctrl2dbNr);

                        statement2 = myFactory.AddStatement();

                        // add Operand with reference: Auf Absolut-FB
                        id = myFactory.CreateIdent(AwlOperator.AW_CALL, 1, typeof(IFCBlock), fc2FCnr, null, fcall2Block, out posKennung);
                        reference = statement2.CreateReference(posKennung, id);
                        argPos = 0;
                        myFactory.AddOperands(statement2, this, AwlOperator.AW_CALL, reference, posKennung, null, argPos);

                        statement2 = myFactory.AddStatement();

                        // add Operand with reference: Auf Absolut-FB
                        id = myFactory.CreateIdent(AwlOperator.NU_L, 1, typeof(IConstant), 0, new[] { "W#16#0000" }, null, out posKennung);
                        reference = statement2.CreateReference(posKennung, id);
                        argPos = 0;
                        myFactory.AddOperands(statement2, this, AwlOperator.NU_L, reference, posKennung, null, argPos);

                        // add compile unit
                        myFactory.WriteCompileUnit(false, true);

                        // The factory is disposed before the language conversion and compile.
                        myFactory.Dispose();

                        // Both temporary units are converted to the block's language before the
                        // compile.
                        this.ConvertProgrammingLanguage(dummyCompileUnit1, dummyCompileUnit2, codeBlock);

                        // Takes the modification time of the block without shadow before the
                        // compile; after a successful compile the compiled time is copied back.
                        codeBlock.TimeStamps.CodeModificationTime = blockWithCode.TimeStamps.CodeModificationTime;
                        ret = this.CompileFactory.CreateClassicBlockHelper()
                            .CompileBlock(codeBlock, this.ProgramIntern.MakeArtifactsResetter);

                        if (ret)
                        {
                            blockWithCode.TimeStamps.CodeModificationTime = codeBlock.TimeStamps.CodeModificationTime;
                            this.CompileFactory.CreateClassicBlockHelper()
                                .SetFailsafeInLoadableBinary(
                                    codeBlock,
                                    this.CompileFactory.CreateClassicBlockHelper()
                                        .GetFaisafeProtectionBit(true));

                            // The binary is copied only when a distinct coded block exists and
                            // both blocks are valid.
                            if (mainSafetyCoded != null && mainSafetyCoded.IsValid && blockWithCode.IsValid && !mainSafetyCoded.Equals(blockWithCode))
                            {
                                var ldbMainInfo = blockWithCode.LoadableBlockBinary as ILoadableBinary;
                                var ldbMainSafetyCoded = mainSafetyCoded.LoadableBlockBinary as ILoadableBinary;
                                if (ldbMainInfo != null && ldbMainSafetyCoded != null)
                                {
                                    // Header, MC7, AddInfo and ASSSB are copied from the coded
                                    // block's binary, and the checksum is then recalculated.
                                    ldbMainInfo.SetBinaryData(
                                        ldbMainSafetyCoded.Header,
                                        ldbMainSafetyCoded.MC7,
                                        ldbMainSafetyCoded.AddInfo,
                                        ldbMainSafetyCoded.ASSSB);
                                    ldbMainInfo.RecalculateChecksum(true);

                                    this.CopyDebugInfo(blockWithCode, mainSafetyCoded);

                                    // The block without shadow is marked compiler-valid and handed
                                    // to the artifacts resetter.
                                    blockWithCode.CompileState = ChangeState.COMPILER_VALID;
                                    this.ProgramIntern.MakeArtifactsResetter.AddBlock(blockWithCode);
                                }
                            }

                            // The block and both call blocks are tagged with this group.
                            this.AddFBlockInfo(blockWithCode);
                            this.AddFBlockInfo(fcall1Block);
                            this.AddFBlockInfo(fcall2Block);
                        }

                        // The temporary units are removed whether the compile succeeded or not.
                        this.RemoveAdditionalUnits(dummyCompileUnit1, dummyCompileUnit2, blockWithCode, codeBlock);
                    }
                    else
                    {
                        // A failure to insert the first unit is logged as a failed F-CALL build,
                        // and false is returned.
                        this.ProgramIntern.LogErrorMessage("S7FCO_ERR_CO_BLK_BUILDFAILED", "F-CALL", null, null);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Units are deleted from blockWithCode (the caller passes the coded block), while
        /// timestamps and compile state are restored on programBlock (the caller passes the block
        /// without shadow).
        /// </summary>
        private void RemoveAdditionalUnits(IFCompileUnit dummyCompileUnit1, IFCompileUnit dummyCompileUnit2, IFCodeBlock programBlock, IFCodeBlock blockWithCode)
        {
            // With this developer setting active the temporary units are left in place.
            if (this.IsDeveloperSettingActive(DevelopmentSettings.UnitTests_CreateFCallPart2))
            {
                return;
            }

            if (dummyCompileUnit1 != null || dummyCompileUnit2 != null)
            {
                // Taken before the deletions so that they leave no trace in the timestamps.
                var time = programBlock.TimeStamps.CodeModificationTime;
                var modifiedTime = programBlock.TimeStamps.Modified;
                if (dummyCompileUnit1 != null && blockWithCode.GetCompileUnits().Any())
                {
                    // The first unit is at index 0 and the appended one at the last index; an
                    // empty unit list skips the deletion.
                    blockWithCode.DeleteCompileUnitAt(0);
                }

                if (dummyCompileUnit2 != null && blockWithCode.GetCompileUnits().Any())
                {
                    blockWithCode.DeleteCompileUnitAt(blockWithCode.GetCompileUnits().Count() - 1);
                }

                programBlock.TimeStamps.CodeModificationTime = time;
                programBlock.TimeStamps.Modified = modifiedTime;
                // The block is marked compiler-valid after the units are removed.
                programBlock.CompileState = ChangeState.COMPILER_VALID;
            }
        }

        private void ConvertProgrammingLanguage(IFCompileUnit dummyCompileUnit1, IFCompileUnit dummyCompileUnit2, IFCodeBlock blockWithCode)
        {
            // Null units are skipped; the target language comes from the block passed in.
            dummyCompileUnit1?.ConvertTo(blockWithCode.Language);
            dummyCompileUnit2?.ConvertTo(blockWithCode.Language);
        }

        /// <summary>
        /// Calls the F coded.
        /// </summary>
        /// <param name="myFactory">
        /// The my factory.
        /// </param>
        /// <param name="blkNr">
        /// The BLK nr.
        /// </param>
        /// <param name="idbNr">
        /// The idb nr.
        /// </param>
        /// <param name="ctrl2dbNr">
        /// The control 2 DB nr.
        /// </param>
        private void CallFCoded(IFailsafeCompileUnitFactory myFactory, int blkNr, int idbNr, int ctrl2dbNr)
        {
            // Adds the coded FB call from a macro to the open unit: an ident for the CTRL2 DB, one
            // for the coded FB and one for its IDB, then one statement for each macro instruction;
            // at the end the locations of the created idents are deleted.
            IFailsafeCompileMakro makro = null;
            var elementsToReserve = new List<IIdent>();
            var allocatedElements = new List<IIdent>();
            var toAllocateElements = new List<IIdent>();
            IIdent id1 = null, id2 = null, id3 = null;
            var kennung1 = 0;
            var kennung2 = 0;
            var kennung3 = 0;

            // A CTRL2 DB number of 0 creates no ident for it; the number comes from m_Ctrl2.Idb,
            // which the ident also points at.
            if (ctrl2dbNr != 0)
            {
                id3 = myFactory.CreateIdent(AwlOperator.AW_CALL, 1, typeof(IDBBlock), ctrl2dbNr, new[] { "CTRL2_DB" }, this.m_Ctrl2.Idb, out kennung3);
            }

            // The macro is looked up by a fixed name for the program's function set; without
            // macros no statements are added.
            if (this.ProgramIntern != null && this.ProgramIntern.Makros != null)
            {
                makro = this.ProgramIntern.Makros.Get(
                    "FC_CALL_FB_UNCOND_300400",
                    this.Program.FunctionSet);
            }

            if (makro != null)
            {
                // m_ProgramBlock is dereferenced here, so it must exist once a macro is found.
                var mainSafetyCoded = this.m_ProgramBlock.CodedBlock;
                if (mainSafetyCoded != null)
                {
                    id1 = myFactory.CreateIdent(
                        AwlOperator.AW_CALL,
                        1,
                        typeof(IFBBlock),
                        blkNr,
                        new[] { string.Empty },
                        mainSafetyCoded,
                        out kennung1);
                    toAllocateElements.Add(id1);

                    // IDB number 0 skips the IDB ident, and the macro is then used with only the
                    // FB ident.
                    if (idbNr != 0)
                    {
                        // The IDB is looked up by number in the parent folder; when none is found,
                        // no IDB ident is made.
                        var idb = this.CompileFactory.BlockFinder.FindBlockByAdress(this.m_Parent, BlockClass.BLOCK_DB, idbNr).FirstOrDefault();
                        if (idb != null)
                        {
                            var idbCodedSafetyTrees = mainSafetyCoded as IFCodeBlock;
                            var userDbSafetyCodedName = idb.Name;

                            // Creates or updates the IDB under the found DB's name for the coded
                            // FB, together with the main safety IDB.
                            myFactory.CreateOrUpdateIdb(
                                null,
                                this,
                                this.Program.BlockContainer,
                                userDbSafetyCodedName,
                                idbCodedSafetyTrees,
                                this.GetMainSafetyIdb(),
                                true,
                                this.CompileFactory.LoadGlobalHwcnInfo(),
                                this.CompileFactory.LoadSyntaxCheck());
                            // No IDB is given, so AddStartvalSignature may create its temporary
                            // IDB.
                            this.AddStartvalSignature(idbCodedSafetyTrees, null, this.ProgramIntern.FailsafeBlockManager);

                            // The IDB ident uses argument position 2 and the FB ident position 1.
                            id2 = myFactory.CreateIdent(AwlOperator.AW_CALL, 2, typeof(IDBBlock), idbNr, new[] { string.Empty }, idb, out kennung2);
                            toAllocateElements.Add(id2);
                        }
                    }

                    foreach (IFailsafeCompileMakroInstruction ci in makro.GetInstructions())
                    {
                        myFactory.AddStatement(this, ci, 0, elementsToReserve, allocatedElements, allocatedElements, toAllocateElements, out _);
                    }
                }
            }

            // A location value of 0 means CreateIdent recorded none, so nothing is deleted.
            if (id3 != null && kennung3 != 0)
            {
                id3.DeleteLocation(myFactory.NetId, kennung3);
            }

            if (id1 != null && kennung1 != 0)
            {
                id1.DeleteLocation(myFactory.NetId, kennung1);
            }

            if (id2 != null && kennung2 != 0)
            {
                id2.DeleteLocation(myFactory.NetId, kennung2);
            }
        }

        /// <summary>
        /// Gets the main safety idb.
        /// </summary>
        /// <returns>The ifinstance data block</returns>
        internal IFInstanceDataBlock GetMainSafetyIdb()
        {
            // Only the IDB output of GetRuntimegroupBlocks is used; it can be null.
            this.ProgramIntern.FailsafeData.GetRuntimegroupBlocks(this.AlgInfo.Group, out _, out var algIdb, out _);
            return algIdb;
        }

        /// <summary>
        /// Finds the proxy block.
        /// </summary>
        /// <returns>
        /// The F-PROXY
        /// </returns>
        private IFCodeBlock FindProxyBlock()
        {
            IFCodeBlock proxy = null;
            IFCodeBlock algDummy = null;
            if (this.AlgInfo != null)
            {
                // The proxy is the first output of GetRuntimegroupBlocks; with no AlgInfo nothing
                // is looked up and null is returned.
                this.ProgramIntern.FailsafeData.GetRuntimegroupBlocks(this.AlgInfo.Group, out algDummy, out _, out _);
            }

            if (algDummy != null)
            {
                proxy = algDummy;
            }

            return proxy;
        }

        /// <summary>
        /// Reads the code.
        /// </summary>
        /// <param name="prog">The prog.</param>
        /// <returns>
        /// True if successful; otherwise false.
        /// </returns>
        public bool ReadCode(IFailsafeProgram prog)
        {
            var ret = false;
            // Set before FindProxyBlock because that method reaches the program through
            // ProgramIntern.
            this.m_Program = prog;

            // load proxy
            var proxy = this.FindProxyBlock();

            if (proxy != null)
            {
                // The proxy is wrapped, marked as the program block and its code read; the result
                // of ReadBlockCode is returned.
                this.m_ProgramBlock = this.CompileFactory.CreateProxyBlock(prog, proxy);
                if (this.m_ProgramBlock != null)
                {
                    this.m_ProgramBlock.IsProgramBlock = true;
                    ret = this.m_ProgramBlock.ReadBlockCode(this, true);
                }
            }
            else
            {
                // Without a proxy an error pointing at this runtime group is logged and false is
                // returned.
                this.ProgramIntern.LogErrorMessage(
                    FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.FCO_ERR_PROXY_MISSING),
                    this.GetName(),
                    null,
                    this.GetLocationNavigator(prog, FailsafeLeaf.FAILSAFE_RUNTIMEGROUP));
            }

            return ret;
        }

        private ILocationNavigator GetLocationNavigator(IFailsafeProgram prog, FailsafeLeaf leafInSae)
        {
            var root = prog.GetFailsafeInfoObject();
            IFObject obj = null;
            // Only the runtime group leaf gets the group as target object; other leaves get null.
            if (leafInSae == FailsafeLeaf.FAILSAFE_RUNTIMEGROUP)
            {
                obj = this.m_AlgInfo.Group;
            }

            return new CommandLocationNavigator(prog.CreateEditCommand(root, null, leafInSae, obj));
        }

        /// <summary>
        /// Compiles the specified BLK manager.
        /// </summary>
        /// <param name="blkManager">
        /// The BLK manager.
        /// </param>
        /// <param name="progressbar">The progress bar.</param>
        /// <returns>
        /// True, if successful; otherwise false.
        /// </returns>
        public bool Compile(IClassicBlockManager blkManager, IDomainServiceProcessState progressbar)
        {
            // Builds the failsafe blocks, then the program proxy's block, image blocks, interface,
            // IDBs, algorithm DB and code, stopping at the first failed step; idents are
            // registered for the whole run.
            var ret = false;

            if (this.m_ProgramBlock != null)
            {
                this.m_ProgramBlock.RegisterAll();
            }

            // The missing local data counter is reset before the build and reported at the end
            // when it is above 0.
            this.AlgInfo.Group.LocaldataMissing = 0;

            // create the destination blocks (empty) and paste the interface
            ret = this.CreateFailsafeBlocks(blkManager, progressbar);

            if (ret)
            {
                try
                {
                    if (progressbar != null)
                    {
                        var info = string.Empty;
                        if (this.AlgInfo != null && this.AlgInfo.Group != null)
                        {
                            info = this.AlgInfo.Group.Name;
                        }

                        progressbar.ActionInfo = info;
                    }

                    // True only when the code compile fails, which then deletes the coded block
                    // and the call blocks.
                    bool deleteDependentBlks = false;

                    // create destination block (empty)
                    ret = this.m_ProgramBlock.CreateFailsafeBlock(progressbar);

                    if (ret)
                    {
                        // create shadow blocks
                        this.ProgramIntern.ResetBlockList();
                        // The program's block list is reset before the image blocks are imported.
                        ret = this.m_ProgramBlock.ImportImageBlocks(progressbar);

                        if (ret)
                        {
                            // The block interface is compiled with 0 as the second argument.
                            ret = this.m_ProgramBlock.CompileBlockInterface(this, 0, progressbar);
                            if (ret)
                            {
                                // create IDBs
                                ret = this.m_ProgramBlock.CreateIdbs(progressbar);
                                if (ret)
                                {
                                    // The algorithm DB is compiled after the IDBs and before the
                                    // code.
                                    this.CompileAlgDB();

                                    // paste code
                                    ret = this.m_ProgramBlock.CompileBlockCode(progressbar);
                                    if (!ret)
                                    {
                                        deleteDependentBlks = true;
                                    }
                                }
                            }
                        }

                        // compile AlgDB in case "Reimport and Resave" is used
                        if (this.AlgDB.CompileState != ChangeState.COMPILER_VALID)
                        {
                            // Runs whether or not the earlier steps succeeded, as long as the
                            // block is not compiler-valid.
                            this.CompileAlgDB();
                        }

                        // delete old codedDB
                        this.m_ProgramBlock.UnregisterCoded();

                        // Dependent blocks are deleted after the coded block was unregistered.
                        if (deleteDependentBlks)
                        {
                            this.DeleteCodedAndCall();
                        }
                    }

                    if (progressbar != null)
                    {
                        // A single space clears the progress text.
                        progressbar.ActionInfo = " ";
                    }
                }
                catch (NullReferenceException e)
                {
                    // A null reference during the build marks the compile as failed and logs its
                    // message with id 45054.
                    ret = false;
                    this.Program.FeedbackContext?.LogDirect(
                        MessageClass.ERROR,
                        45054,
                        45054,
                        new MultiLanguageString(e.Message));
                }
                catch (NotSupportedException e)
                {
                    // Logged with the same message id as above.
                    this.Program.FeedbackContext?.LogDirect(
                        MessageClass.ERROR,
                        45054,
                        45054,
                        new MultiLanguageString(e.Message));
                }
            }
            else
            {
                if (this.Program.FeedbackContext != null)
                {
                    // Logged only when a feedback context exists.
                    this.ProgramIntern.LogErrorMessage("S7FCO_ERR_BLOCK_MISSING", "Failsafe block", null, null);
                }
            }

            if (this.m_ProgramBlock != null)
            {
                // Unregistered whether the build succeeded or failed.
                this.m_ProgramBlock.UnregisterAll();
            }

            // The count is reported with a navigator to the runtime groups leaf.
            if (this.AlgInfo.Group.LocaldataMissing != 0 && this.Program.FeedbackContext != null)
            {
                this.ProgramIntern.LogErrorMessage(
                    FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.FCO_ERR_LOCALDATA_MISSING),
                    this.AlgInfo.Group.LocaldataMissing.ToString(),
                    null,
                    this.GetLocationNavigator(this.Program, FailsafeLeaf.FAILSAFE_RUNTIMEGROUPS));
            }

            return ret;
        }

        private void DeleteCodedAndCall()
        {
            // Each block is deleted only when it exists; the IsValid check skips call blocks that
            // are already gone.
            if (this.m_ProgramBlock != null)
            {
                this.m_ProgramBlock.DeleteCodedBlock();
            }

            if (this.m_CallBlk != null && this.m_CallBlk.Block != null && this.m_CallBlk.Block.IsValid)
            {
                this.m_CallBlk.Block.Delete();
            }

            if (this.m_CallBlkPart2 != null && this.m_CallBlkPart2.Block != null && this.m_CallBlkPart2.Block.IsValid)
            {
                this.m_CallBlkPart2.Block.Delete();
            }
        }

        /// <summary>
        /// Creates the diag blocks.
        /// </summary>
        /// <param name="blkManager">
        /// The BLK manager.
        /// </param>
        /// <param name="rootFolder">
        /// The program Folder.
        /// </param>
        /// <param name="systemFolder">
        /// The system folder.
        /// </param>
        private void CreateDiagBlocks(IClassicBlockManager blkManager, IFolder rootFolder, IFolder systemFolder)
        {
            // Diagnostic blocks are created only for groups with at least one driver address.
            if (this.m_DriverAdr.Count > 0)
            {
                //// IO_Diag-Block
                var blnr = this.ProgramIntern.GetFreeBlockNr(BlockClass.FUNCTION_BLOCK);
                var f_iodiag = blkManager.GetOrImportBlock(
                        rootFolder.Cpu as IFCpu,
                        systemFolder,
                        "F_DIAG_N",
                        BlockClass.FUNCTION_BLOCK,
                        blnr) as IFCodeBlock;
                if (f_iodiag != null)
                {
                    var idbnr = 0;

                    // With ProxyType 2 and ProxyNr 5 the name is "F_IODIAGIDB25_C"; these ToString
                    // calls use the current culture.
                    var f_iodiags7DBname = "F_IODIAGIDB" + this.m_AlgInfo.ProxyType.ToString()
                                          + this.m_AlgInfo.ProxyNr.ToString() + "_C";

                    // A DB left under this name in the program folder is deleted before the new
                    // one is created.
                    var delblk = this.CompileFactory.BlockFinder.FindBlockByName(rootFolder, BlockClass.BLOCK_DB, f_iodiags7DBname);
                    if (delblk != null)
                    {
                        delblk.Delete();
                    }

                    if (idbnr == 0)
                    {
                        idbnr = this.ProgramIntern.GetFreeBlockNr(BlockClass.BLOCK_DB);
                    }

                    // With no free DB number the method returns quietly and DiagCall stays null.
                    if (idbnr == -1)
                    {
                        return;
                    }

                    // FCallNr 300 gives the S7 name "FDIA012C".
                    var zkf = string.Format("{0:X4}", this.AlgInfo.FCallNr);
                    var fct = "FDIA" + zkf;
                    string caller = string.Format("{0}{1:X4}", "FRTG", this.AlgInfo.RuntimegroupID);

                    // The direct cast throws when CreateIDB returns a block that is not an
                    // instance DB.
                    IFInstanceDataBlock idb2 = (IFInstanceDataBlock)blkManager.CreateIDB(
                                    new DbCreationInformation(
                                        systemFolder,
                        f_iodiags7DBname,
                                        idbnr,
                                        (IFFunctionBlock)f_iodiag,
                                        fct,
                                        "Safety11",
                                        caller));
                    this.AddStartvalSignature(f_iodiag, idb2, blkManager);

                    this.m_DiagInstance = new FBlockInstance(f_iodiag, idb2);
                    this.AddUsedBlock(f_iodiag);
                    this.AddUsedBlock(idb2);
                }
                else
                {
                    // A missing F_DIAG_N is logged only when a feedback context exists; the build
                    // goes on.
                    if (this.Program.FeedbackContext != null)
                    {
                        this.ProgramIntern.LogErrorMessage("S7FCO_ERR_BLOCK_MISSING", "F_DIAG_N", null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the CDV database.
        /// </summary>
        /// <param name="progressbar">
        /// The progress bar.
        /// </param>
        private void CreateCDVDB(IDomainServiceProcessState progressbar)
        {
            // ibnr is the index of the current CDV DB; the first DB is created only at the first
            // driver address, so a group without drivers gets none.
            var ibnr = 0;
            FailsafeCodedDriverValuesDataBlock dt = null;
            foreach (var addr in this.m_DriverAdr)
            {
                if (progressbar != null)
                {
                    progressbar.ActionInfo = string.Format("F_IO_CGP DB_C{0}", addr);
                }

                if (dt == null)
                {
                    // create CDV-DB
                    dt = this.CompileFactory.CreateCdvDb();
                    dt.Create(this, ibnr);
                }

                // An address with no module data is skipped.
                var ri = this.ProgramIntern.GetBgInfo(addr);
                if (ri != null)
                {
                    string errtext;
                    do
                    {
                        // When the data does not fit, the full DB is written, a DB with the next
                        // index is created and the same data is tried again; with three addresses
                        // where the third does not fit, DB 0 holds two entries and DB 1 the third.
                        errtext = dt.AddBgInfo(this, ri);
                        if (errtext == "S7FCO_ERR_DB_TOO_BIG")
                        {
                            dt.Write(this.ProgramIntern);

                            // next CDV-DB
                            ibnr++;
                            dt = this.CompileFactory.CreateCdvDb();
                            dt.Create(this, ibnr);
                        }
                    }
                    while (errtext == "S7FCO_ERR_DB_TOO_BIG");
                }
            }

            if (dt != null)
            {
                // The last DB is written here and registered with block info.
                dt.Write(this.ProgramIntern);
                this.AddFBlockInfo(dt.Block);
            }
        }

        /// <summary>
        /// Adds the used module.
        /// </summary>
        /// <param name="module">
        /// The module.
        /// </param>
        public void AddUsedModule(IFModule module)
        {
            var found = false;
            int i;
            var compcount = this.m_DriverAdr.Count;
            // Linear search by logical address, so a second module with an address already present
            // is not added.
            for (i = 0; i < compcount; i++)
            {
                if (this.m_DriverAdr[i] == module.ModuleInformation.LogicalAdr)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                this.m_DriverAdr.Add(module.ModuleInformation.LogicalAdr);
                this.m_UsedDrivers.Add(module);
            }
        }

        /// <summary>
        /// Gets the logical adress driver.
        /// </summary>
        /// <returns>The list of logical drivers.</returns>
        internal List<int> GetLogAdrDrv()
        {
            // The same list object that DriverAdresses returns.
            return this.m_DriverAdr;
        }

        /// <summary>
        /// Gets the reference PLZ1.
        /// </summary>
        /// <returns>
        /// The uint value of reference PLZ1
        /// </returns>
        public uint GetReferencePLZ1()
        {
            // A new calculator works on this group's current state, so the value depends on when
            // it is called.
            return new FailsafePlzCalculator(this).Calculate(1);
        }

        /// <summary>
        /// Gets the reference PLZ2.
        /// </summary>
        /// <returns>
        /// The value of PLZ2
        /// </returns>
        public uint GetReferencePLZ2()
        {
            // Same calculator with index 2.
            return new FailsafePlzCalculator(this).Calculate(2);
        }

        /// <summary>
        /// Gets the reference PLZ3.
        /// </summary>
        /// <returns>
        /// The value of PLZ3
        /// </returns>
        public uint GetReferencePLZ3()
        {
            // Same calculator with index 3.
            return new FailsafePlzCalculator(this).Calculate(3);
        }

        /// <summary>
        /// Adds the used block.
        /// </summary>
        /// <param name="block">
        /// The block.
        /// </param>
        public void AddUsedBlock(IOfflineBlockBase block)
        {
            // The dictionary is created on first use.
            if (this.m_UsedBlockList == null)
            {
                this.m_UsedBlockList = new Dictionary<string, IOfflineBlockBase>();
            }

            var name = block.Name;
            // The first block stored under a name is kept.
            if (!this.m_UsedBlockList.ContainsKey(name))
            {
                this.m_UsedBlockList.Add(name, block);
            }

            // Every call is forwarded to the program, duplicates included.
            this.ProgramIntern.AddUsedBlock(block);
        }

        /// <summary>
        /// Gets the startval signature from prev compile.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="signature">The signature.</param>
        /// <returns>True, if block was not changed and signature is available; otherwise false.</returns>
        private bool GetStartvalSignatureFromPrevCompile(IFBlock block, out string signature)
        {
            // The signature is empty unless the block is valid, its interface is unchanged and a
            // non-empty signature is stored.
            signature = string.Empty;
            if (block != null && block.IsValid && this.BlockInterfaceUnchanged(block))
            {
                signature = block.BlockInfo.StartvalSignature;
                return !string.IsNullOrEmpty(signature);
            }

            return false;
        }

        /// <summary>
        /// Blocks the interface unchanged.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>True, if block has no changed interface; otherwise false</returns>
        private bool BlockInterfaceUnchanged(IFBlock block)
        {
            // A block without block info or without a stored interface timestamp counts as
            // changed; otherwise the current interface modification time must equal the stored
            // one.
            return block.HasBlockInfo && block.BlockInfo.HasInterfaceTimestamp &&
                   block.TimeStamps.InterfaceModificationTime
                   == block.BlockInfo.InterfaceTimestamp;
        }
    }
}
