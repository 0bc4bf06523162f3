/*
 * Resolves, on first demand, every block reachable from a runtime group's main safety block and
 * serves the results as sets of instance DBs, shared DBs, plain blocks, instances and code block
 * contents. Each collection getter calls CheckOrResolveIfNeccssary, which runs only once: it
 * allocates the collections, walks user block references recursively from the main safety block
 * through IterateReferences and AddFBlock, then adds the main safety instance DB. AddFBlock sorts
 * each block by kind, and for plain source blocks it builds content through the factory and feeds
 * library calls in that content back into AddFBlock. The UDT, F-module and F-communication sets
 * are computed from the resolved contents on first read and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLCommon.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.DB;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SFB;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SFC;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup
{
    internal class KopFupPlainTree : DisposableObjectBase, IPlainTree
    {
        private readonly IKopFupBlFactory m_KopFupBlFactory;
        private readonly ICompileCommonFactory m_CompileCommonFactory;
        /// <summary>
        /// Resolves the F-system blocks used by one node; only UsedSystemBlocks consults it.
        /// </summary>
        private readonly IUsedFSystemBlocksResolver m_UsedFSystemBlocksResolver;

        /// <summary>
        /// Created in Initialize and handed to every content the factory builds, so all code block
        /// contents share one callables root; it stays null until the first resolve.
        /// </summary>
        private IPlainCallablesEdit m_PlainCallablesEdit;
        
        /// <summary>
        /// Visited set for the reference walk: a block already in it is not recursed into again,
        /// which keeps cyclic references from recursing without end.
        /// </summary>
        [SuppressMessage("ReSharper", "CollectionNeverQueried.Local")]
        private HashSet<IFBlock> m_AllReferencedFBlocks;
        /// <summary>
        /// One content per plain source block reached, filled by AddFBlock.
        /// </summary>
        private IPlainSourceBlockContentsEditable m_BlockContents;
        private HashSet<IFInstanceDataBlock> m_InstanceDbList;
        private HashSet<IFSharedDataBlock> m_SharedDbList;
        /// <summary>
        /// Holds the plain extensions of reached blocks plus the called blocks of library
        /// instructions, which enter without going through AddFBlock.
        /// </summary>
        private HashSet<IFPlainBlock> m_AllPlains;
        /// <summary>
        /// Holds one instance for each instance DB and one for each multi-instance member nested in
        /// the compile interfaces of those DBs.
        /// </summary>
        private HashSet<IHasInstance> m_InstanceInfos;
        private IEnumerable<IUdt> m_UsedUdts;
        private IFModules m_UsedFModules;
        /// <summary>
        /// Set before the walk begins, so resolution is attempted at most once per object, and a
        /// nested call made during the walk gets the collections as filled so far instead of
        /// starting over.
        /// </summary>
        private bool m_Resolved;
        private HashSet<IFCommunication> m_UsedFCommunications;

        /// <summary>
        /// Only rtg, kopFupBlFactory and usedFSystemBlocksResolver are null-checked; the other
        /// dependencies are stored as given. No resolution happens here.
        /// </summary>
        public KopFupPlainTree(
            IFRuntimegroup rtg,
            IKopFupBlFactory kopFupBlFactory,
            ICompileCommonFactory compileCommonFactory,
            IUsedFSystemBlocksResolver usedFSystemBlocksResolver,
            ICoverCache coverCache,
            IBlockReferenceResolver blockReferenceResolver)
        {
            if (rtg == null)
            {
                throw new ArgumentNullException("rtg");
            }

            if (kopFupBlFactory == null)
            {
                throw new ArgumentNullException("kopFupBlFactory");
            }

            if (usedFSystemBlocksResolver == null)
            {
                throw new ArgumentNullException("usedFSystemBlocksResolver");
            }

            Runtimegroup = rtg;
            m_KopFupBlFactory = kopFupBlFactory;
            m_CompileCommonFactory = compileCommonFactory;
            m_UsedFSystemBlocksResolver = usedFSystemBlocksResolver;
            CoverCache = coverCache;
            BlockReferenceResolver = blockReferenceResolver;
        }

        public IFRuntimegroup Runtimegroup { get; }

        public IEnumerable<IFInstanceDataBlock> GetAllInstanceDbs()
        {
            CheckOrResolveIfNeccssary();
            return m_InstanceDbList;
        }

        /// <summary>
        /// IterateReferences calls this without a type, so the walk always uses the default
        /// UsedOriginalWithSafetyFix references.
        /// </summary>
        public IFBlockReferences GetBlockReferencesFor(IOfflineBlockBase block, BlockReferenceType blockReferenceType = BlockReferenceType.UsedOriginalWithSafetyFix)
        {
            return BlockReferenceResolver.GetBlockReferencesFor(block, blockReferenceType);
        }

        /// <summary>
        /// Always throws, whatever the block.
        /// </summary>
        public void Invalidate(IOfflineBlockBase block)
        {
            throw new InvalidOperationException("While visiting the plain tree, invaldating block references should not be necessary");
        }

        public IEnumerable<IHasInstance> GetAllInstances()
        {
            CheckOrResolveIfNeccssary();
            return m_InstanceInfos;
        }

        public IEnumerable<IFSharedDataBlock> GetAllSharedDbs()
        {
            CheckOrResolveIfNeccssary();
            return m_SharedDbList;
        }

        public IPlainSourceBlockContents GetAllCodeBlocks()
        {
            CheckOrResolveIfNeccssary();
            return m_BlockContents;
        }

        /// <summary>
        /// Matches on the FBlock behind each content's plain source block. SingleOrDefault throws
        /// if two contents wrap the same code block; when none does, content is null and the result
        /// is false.
        /// </summary>
        public bool TryGetContent(IFCodeBlock codeBlock, out IPlainSourceBlockContent content)
        {
            content = GetAllCodeBlocks().SingleOrDefault(t => t.FPlainSourceBlock.FBlock.Equals(codeBlock));
            return content != null;
        }

        /// <summary>
        /// Copies the resolved contents into a fresh collection from the factory, so adding to the
        /// result leaves m_BlockContents unchanged.
        /// </summary>
        public IPlainSourceBlockContents GetAllCodeBlocksAndSystemPlains()
        {
            var listToReturn = m_KopFupBlFactory.CreatePlainSourceBlockCodeContents();
            foreach (var content in GetAllCodeBlocks())
            {
                listToReturn.Add(content);
            }

            return listToReturn;
        }

        public IEnumerable<IFPlainBlock> GetAllPlainBlocks()
        {
            CheckOrResolveIfNeccssary();
            return m_AllPlains;
        }

        /// <summary>
        /// Library blocks are left out by NoneLibraryBlocks; each remaining net's UsedFModules is
        /// passed in sequence to FModules, and the result is cached on first read.
        /// </summary>
        public IFModules UsedFModules
        {
            get
            {
                return m_UsedFModules ??
                       (m_UsedFModules =
                           new FModules(
                               GetAllCodeBlocks().NoneLibraryBlocks().SelectMany(
                                   x => x.Nets.Select(t => t.UsedFModules))));
            }
        }

        /// <summary>
        /// The HashSet drops an F-communication used by several nets, so each appears once.
        /// </summary>
        public IEnumerable<IFCommunication> UsedFCommunications
        {
            get
            {
                return m_UsedFCommunications ??
                       (m_UsedFCommunications =
                           new HashSet<IFCommunication>(GetAllCodeBlocks().NoneLibraryBlocks().SelectMany(x => x.Nets).SelectMany(n => n.UsedFCommunications)));
            }
        }

        /// <summary>
        /// An iterator with no cache: every enumeration walks the nodes again. The system
        /// acknowledgement instance comes first when present, then the blocks each node of each
        /// content resolves to, with repeats left in.
        /// </summary>
        public IEnumerable<IPlainCallInfo> UsedSystemBlocks
        {
            get
            {
                if (Runtimegroup.FrameLogicBlocks.HasSystemAckOpInstance)
                {
                    yield return m_KopFupBlFactory.CreatePlainCallInfo(Runtimegroup.FrameLogicBlocks.SystemAckOpInstance);
                }

                foreach (IPlainSourceBlockContent content in GetAllCodeBlocks())
                {
                    foreach (var iFNode in content.Nodes)
                    {
                        foreach (var usedSystemBlock in m_UsedFSystemBlocksResolver.ResolveFSystemBlocks(iFNode))
                        {
                            yield return usedSystemBlock;
                        }
                    }
                }
            }
        }

        public IEnumerable<IUdt> UsedUdts
        {
            get
            {
                return m_UsedUdts ??
                       (m_UsedUdts = GetAllUsedUdts());
            }
        }

        /// <summary>
        /// Three sources feed one HashSet, so a UDT reached through several of them is kept once.
        /// </summary>
        private IEnumerable<IUdt> GetAllUsedUdts()
        {
            var allUdts = new HashSet<IUdt>();
            AddAllUsedPlainBlockUdtsTo(allUdts);
            AddUsedSystemUdtsTo(allUdts);
            AddAllUsedRuntimegroupUdtsTo(allUdts);
            return allUdts;
        }

        public ICoverCache CoverCache { get; }
        public IBlockReferenceResolver BlockReferenceResolver { get; }

        /// <summary>
        /// Resolves only while the root is null; after that the root is returned even when it holds
        /// no callables.
        /// </summary>
        public IPlainCallables Callables
        {
            get
            {
                if (m_PlainCallablesEdit == null)
                {
                    CheckOrResolveIfNeccssary();
                }

                return m_PlainCallablesEdit;
            }
        }

        /// <summary>
        /// An instance DB counts as called only if a callable owns it and that callable has at
        /// least one call; a callable that merely owns it returns false.
        /// </summary>
        public bool IsCalledIdb(IFInstanceDataBlock instanceDataBlock)
        {
            if (instanceDataBlock == null)
            {
                throw new ArgumentNullException("instanceDataBlock");
            }

            return Callables.Any(t =>
                                     t.HasInstanceDataBlock &&
                                     t.InstanceDataBlock.Equals(instanceDataBlock) && t.AllCallsOfCallable.Any());
        }

        /// <summary>
        /// Two sources: UDT-typed members of each plain block's interface, and UDTs from
        /// UsedOriginal references including their parents, each expanded to every nested UDT. The
        /// list snapshot is enumerated by both queries.
        /// </summary>
        private void AddAllUsedPlainBlockUdtsTo(HashSet<IUdt> udts)
        {
            var allPlains = GetAllPlainBlocks().ToList();

            allPlains.SelectMany(b => b.FBlock.BlockInterface.AllMembers.Where(t => t.AreYouA(DataMemberContext.Udt)))
                .ForEach(t => udts.Add(t.Udt));

            allPlains.Select(t => t.FBlock.UsedReferences(BlockReferenceType.UsedOriginal, false))
                .SelectMany(udtRef => udtRef.AllUdtsWithParents).SelectMany(GetlAllUdtsDeep).ForEach(udt => udts.Add(udt));
        }

        /// <summary>
        /// For a multi-instance call that has a multi-instance block, UDTs come from that block's
        /// interface; in every other case they come from the called single instance's interface.
        /// </summary>
        private void AddUsedSystemUdtsTo(HashSet<IUdt> udts)
        {
            foreach (var systemBlocks in UsedSystemBlocks)
            {
                if (systemBlocks.IsMultiInstance && systemBlocks.CalledMultiInstance.HasMultiInstanceBlock)
                {
                    GetContainedUdts(systemBlocks.CalledMultiInstance.MultiInstanceBlock.BlockInterface).ForEach((udt) => udts.Add(udt));
                }
                else
                {
                    GetContainedUdts(systemBlocks.CalledSingleInstance.BlockInterface).ForEach((udt) => udts.Add(udt));
                }
            }
        }

        private void AddAllUsedRuntimegroupUdtsTo(HashSet<IUdt> udts)
        {
            GetRuntimegroupBlockInterfaces().SelectMany(GetContainedUdts).ForEach(udt => udts.Add(udt));
        }

        /// <summary>
        /// Yields the communication block interface first, only when the group has communication
        /// and a communication block, then every control block interface, then every frame logic
        /// block interface.
        /// </summary>
        private IEnumerable<IBlockInterface> GetRuntimegroupBlockInterfaces()
        {
            if (Runtimegroup.HasCommunication && Runtimegroup.Communication.HasCommunicationBlock)
            {
                yield return Runtimegroup.Communication.CommunicationBlock.FBlock.BlockInterface;
            }
            
            foreach (var blockInterface in Runtimegroup.ControlBlocks.Select(t => t.BlockInterface).Concat(Runtimegroup.FrameLogicBlocks.Select(t => t.BlockInterface)))
            {
                yield return blockInterface;
            }
        }

        /// <summary>
        /// Yields the UDT itself before every UDT nested in its type interface at any depth.
        /// </summary>
        private IEnumerable<IUdt> GetlAllUdtsDeep(IUdt udt)
        {
            yield return udt;
            foreach (var i in GetContainedUdts(udt.TypeInterface))
            {
                yield return i;
            }
        }

        /// <summary>
        /// Depth-first: each direct UDT child is yielded before the UDTs inside it. Example: an
        /// interface with UDT A containing B, followed by UDT C, yields A, B, C.
        /// </summary>
        private IEnumerable<IUdt> GetContainedUdts(IContainedMembersBase<IFDataMember> blockInterface)
        {
            foreach (var e in blockInterface.Children.Where(t => t.IsUdt).Select(t => t.Udt))
            {
                yield return e;
                foreach (var f in GetContainedUdts(e.TypeInterface))
                {
                    yield return f;
                }
            }
        }

        /// <summary>
        /// Releases the resolved collections and the callables root, and disposes the cover cache
        /// when it implements IDisposable.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            DisposeClearMember(ref m_BlockContents);
            ClearListMember(ref m_AllPlains);
            ClearListMember(ref m_AllReferencedFBlocks);
            ClearListMember(ref m_InstanceDbList);
            ClearListMember(ref m_InstanceInfos);
            ClearListMember(ref m_SharedDbList);

            if (m_PlainCallablesEdit != null)
            {
                m_PlainCallablesEdit.Clear();
                m_PlainCallablesEdit = null;
            }

            (CoverCache as IDisposable)?.Dispose();

            if (m_AllReferencedFBlocks != null)
            {
                m_AllReferencedFBlocks.Clear();
                m_AllReferencedFBlocks = null;
            }
        }

        private void CheckOrResolveIfNeccssary()
        {
            // Checks disposal before the resolved flag, so every getter that resolves goes through
            // this check.
            CheckForDisposed();
            if (m_Resolved)
            {
                return;
            }
            m_Resolved = true;
            Initialize();
            // The walk runs first and the main safety instance DB is added after it, outside the
            // visited-set filter of IterateReferences.
            IFBlock mainSafety = GetMainSafety();
            IterateReferences(mainSafety);
            AddMainSafetyIdb(mainSafety);
        }

        private void Initialize()
        {
            m_AllReferencedFBlocks = new HashSet<IFBlock>();
            m_BlockContents = m_KopFupBlFactory.CreatePlainSourceBlockCodeContents();
            m_InstanceDbList = new HashSet<IFInstanceDataBlock>();
            m_InstanceInfos = new HashSet<IHasInstance>();
            m_SharedDbList = new HashSet<IFSharedDataBlock>();
            m_AllPlains = new HashSet<IFPlainBlock>();
            m_PlainCallablesEdit = m_KopFupBlFactory.CreatePlainCallablesRoot(this);
        }

        /// <summary>
        /// A runtime group without a main safety block cannot be resolved; the exception leaves the
        /// collections from Initialize empty.
        /// </summary>
        private IFBlock GetMainSafety()
        {
            if (!Runtimegroup.MainBlocks.HasMainSafetyBlock)
            {
                throw new InvalidOperationException(
                    "Cannot create a user program tree for the runtimegroup: " + Runtimegroup + " because i have no Mainsafety!");
            }
            return Runtimegroup.MainBlocks.MainSafetyBlock;
        }

        /// <summary>
        /// Applies only when the main safety block is a function block: the group's main safety IDB
        /// must exist, have a function block and that block must equal the main safety; otherwise
        /// it throws. For any other main safety block nothing is added.
        /// </summary>
        private void AddMainSafetyIdb(IFBlock mainSafety)
        {
            IFFunctionBlock function;
            if ((function = mainSafety as IFFunctionBlock) != null)
            {
                IFInstanceDataBlock idb;
                if (!Runtimegroup.MainBlocks.TryGetMainSafetyIDBBlock(out idb) || !idb.HasFunctionBlock || !function.Equals(idb.FunctionBlock))
                {
                    throw new InvalidOperationException(
                        "Cannot create a user program tree for the runtimegroup: " + Runtimegroup + " because i have no Mainsafety IDB!");
                }
                AddFBlock(idb);
            }
        }

        /// <summary>
        /// Invalid blocks are neither recorded nor followed. The block joins the visited set before
        /// its references are filtered, and the Where filter runs per item, so a block reached
        /// while recursing into an earlier sibling is skipped later.
        /// </summary>
        private void IterateReferences(IFBlock block)
        {
            if (block.IsValid)
            {
                AddFBlock(block);
                foreach (var fBlock in GetBlockReferencesFor(block).AllUserFBlocks.Where(fBlock => !m_AllReferencedFBlocks.Contains(fBlock)))
                {
                    IterateReferences(fBlock);
                }
            }
        }

        /// <summary>
        /// The type checks are independent, so a block lands in each collection whose type it
        /// matches.
        /// </summary>
        private void AddFBlock(IFBlock block)
        {
            m_AllReferencedFBlocks.Add(block);
            IFInstanceDataBlock idb;
            if ((idb = block as IFInstanceDataBlock) != null)
            {
                m_InstanceDbList.Add(idb);
                m_InstanceInfos.Add(m_CompileCommonFactory.CreateInstance(idb));
                // Multi-instances nested in the DB's compile interface get their own instance
                // entries.
                AddMultiInstances(idb.CompileInterface.Children);
            }

            IFSharedDataBlock sdb;
            if ((sdb = block as IFSharedDataBlock) != null)
            {
                m_SharedDbList.Add(sdb);
            }

            IFPlainBlock plainBlock;
            if ((plainBlock = block.FBlockExtension as IFPlainBlock) != null)
            {
                m_AllPlains.Add(plainBlock);
            }

            IFPlainSourceBlock plainCodeBlock;
            if ((plainCodeBlock = plainBlock as IFPlainSourceBlock) != null)
            {
                // ExtractBlockFromLibraryReferences can call AddFBlock recursively before this
                // content is added, so contents of library-called blocks enter m_BlockContents
                // ahead of their caller.
                var content = m_KopFupBlFactory.CreateKopFupContent(Runtimegroup, plainCodeBlock, CoverCache, m_PlainCallablesEdit, BlockReferenceResolver);
                ExtractBlockFromLibraryReferences(content);
                m_BlockContents.Add(content);
            }

            IFPlainLibrarySourceBlock library;
            if ((library = plainBlock as IFPlainLibrarySourceBlock) != null)
            {
                // These called blocks go straight into m_AllPlains and get no content, instance or
                // visited-set entry.
                GetBlockReferencesFor(library.FBlock).AllContainedLibraryInstructions.ForEach(t => m_AllPlains.Add(t.CalledBlock));
            }
        }

        /// <summary>
        /// Only members that are multi-instances are recorded and recursed into; the children of
        /// any other member are not searched.
        /// </summary>
        private void AddMultiInstances(IEnumerable<ICompileInterfaceMember> dataMembers)
        {
            foreach (var ccMember in dataMembers.Where(t => t.AreYouA(DataMemberContext.MultiInstance))) // the compile interface's (CC) multi-instance members
            {
                m_InstanceInfos.Add(m_CompileCommonFactory.CreateInstance(ccMember));
                AddMultiInstances(ccMember.Children);
            }
        }

        /// <summary>
        /// The Lazy wrapper filters the nodes only if the block has at least one library
        /// instruction, and then only once for all of them; false selects the non-thread-safe mode.
        /// </summary>
        private void ExtractBlockFromLibraryReferences(IPlainSourceBlockContent content)
        {
            var relevantNodes =
                new Lazy<IEnumerable<IFNode>>(
                    () => content.Nodes.Where(t => t.IsLibraryCall).ToArray(), false);

            foreach (var instructionReference in GetBlockReferencesFor(content.FPlainSourceBlock.FBlock).AllLibraryInstructions)
            {
                ExtractBlockFromLibraryReference(relevantNodes, instructionReference);
            }
        }

        private void ExtractBlockFromLibraryReference(Lazy<IEnumerable<IFNode>> relevantNodes,
            IFInstructionReference instructionReference)
        {
            foreach (var node in relevantNodes.Value.Where(t => IsGenericReference(t, instructionReference.GenericInterface)))
            {
                ExtractBlockFromNodeAndLibraryReference(node);
            }
        }

        /// <summary>
        /// Takes the block from the called interface when present, otherwise from the called
        /// instance's code block, and matches when that library block's VersionGuid equals the
        /// instruction's VersionId.
        /// </summary>
        private bool IsGenericReference(IFNode fNode, IInstruction expectedInstruction)
        {
            var connections = fNode.Connections;
            var block = fNode.Connections.HasCalledInterface ? (IFBlock)connections.BlockInterface.Block : connections.CalledInstanceInfo.CalledCodeBlock;
            return block != null && block.GetFBlockExtension<IFLibraryBlock>().VersionGuid == expectedInstruction.VersionId;
        }
        
        /// <summary>
        /// The visited-set check makes each library block enter AddFBlock at most once, even when
        /// several nodes call it.
        /// </summary>
        private void ExtractBlockFromNodeAndLibraryReference(IFNode node)
        {
            if (!node.IsLibraryCall)
            {
                throw new InvalidOperationException("Can't extract Block from Node if that block is no library Reference");
            }
            var calledBlockFromLib = ((IFLibraryCallNode)node).CalledLibBlock;
            if (!m_AllReferencedFBlocks.Contains(calledBlockFromLib))
            {
                AddFBlock(calledBlockFromLib);
            }
        }
    }
}
