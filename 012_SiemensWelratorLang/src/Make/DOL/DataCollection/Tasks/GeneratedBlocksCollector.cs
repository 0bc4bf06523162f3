using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.BlockInterface;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Swt.DOLExternal;
using Siemens.Welrator.Lang.Swt.DOLExternal.Modules.CrossReference;
using Siemens.Welrator.Lang.Swt.DOLExternal.Modules.ModuleExchange;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
    /// <summary>
    /// Helper class for collection of blocks, which are generated during the build / make process, based on <see cref="CompilableGenerator"/>.
    /// This class also does some ProDiag compilation order specific post-processing and re-sorting.
    /// </summary>
    internal sealed class GeneratedBlocksCollector
    {
        private readonly PEDictionary<CompilableGenerator, PEList<Compilable>> m_GeneratedBlocks;

        private MakeContext MakeContext { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="makeContext">Make context.</param>
        public GeneratedBlocksCollector(MakeContext makeContext)
        {
            if (makeContext == null) { throw new ArgumentNullException(nameof(makeContext)); }
            MakeContext = makeContext;
            m_GeneratedBlocks = new PEDictionary<CompilableGenerator, PEList<Compilable>>();
        }

        /// <summary>
        /// Collect compilable block, if it has generator ID.
        /// </summary>
        /// <param name="compilable">Compilable instance.</param>
        /// <returns><c>True</c>, if compilable has generator ID.</returns>
        public bool CollectBlock(Compilable compilable)
        {
            var generatorId = compilable.GeneratorId;
            // Blocks without a generator are ignored, and the caller learns this from the false
            // result.
            if (generatorId == CompilableGenerator.None) { return false; }

            CollectBlock(generatorId, compilable);
            return true;
        }

        /// <summary>
        /// Collect block data, if it has generator ID.
        /// </summary>
        /// <param name="data">Block data.</param>
        /// <returns><c>True</c>, if block data has generator ID.</returns>
        public bool CollectBlock(BlockData data)
        {
            var generatorId = data.Generator;
            if (generatorId == CompilableGenerator.None) { return false; }

            CollectBlock(generatorId, MakeContext.GetCompilable(data.GetBlock()));
            return true;
        }

        private void CollectBlock(CompilableGenerator generator, Compilable compilable)
        {
            // One list per generator is created on first use. Duplicates are not filtered, so
            // collecting the same block twice adds it twice.
            if (!m_GeneratedBlocks.TryGetValue(generator, out var list))
            {
                list = new PEList<Compilable>(4);
                m_GeneratedBlocks[generator] = list;
            }
            list.Add(compilable);
        }

        /// <summary>
        /// Return list of all blocks which will be also deleted in Rebuild when deleting my current Hw.
        /// </summary>
        /// <returns>The set of blocks.</returns>
        public PEHashSet<ICoreObject> PostProcessing()
        {
            // This stays null, and is returned as null, when no generator has instance DBs.
            PEHashSet<ICoreObject> blocksWhichAreToDeleteInRebuildOfCurrentHW = null;
            foreach (var item in m_GeneratedBlocks)
            {
                // Model Controllers have only their template FB in the collection
                if (item.Key == CompilableGenerator.ModelControllerGenerator) { continue; }

                var list = item.Value;

                var idbsSameGeneratorId = new List<IDataBlock>();
                foreach (var compilable in list)
                {
                    var coreObject = compilable.CoreObject;
                    if (coreObject == null) { continue; }

                    // The instance DBs are gathered first and added after the loop, because list
                    // is still being enumerated here.
                    idbsSameGeneratorId.AddRange(coreObject.EnumerateIDBs());
                }

                if (idbsSameGeneratorId.Count != 0)
                {
                    // IDBs of generated blocks need to be compiled as well
                    list.AddRange(idbsSameGeneratorId.Select(b => MakeContext.GetCompilable(b.CoreObject)));
                    if (blocksWhichAreToDeleteInRebuildOfCurrentHW == null)
                    {
                        blocksWhichAreToDeleteInRebuildOfCurrentHW = new PEHashSet<ICoreObject>();
                    }
                    blocksWhichAreToDeleteInRebuildOfCurrentHW.AddRange(idbsSameGeneratorId.Select(b => b.CoreObject));
                }

                if (item.Key == CompilableGenerator.ProDiagGenerator)
                {
                    // Walking backward keeps the loop correct while FBs move. Moving the FB at i
                    // to the end shifts later items left, but those were already visited.
                    // Afterwards every FB comes after all non-FB ProDiag blocks, though the FBs
                    // may not keep their relative order. For [FB1, X, FB2] the result is [X, FB2,
                    // FB1].
                    for (var i = list.Count; --i >= 0;)
                    {
                        var compilable = list[i];
                        // CoreObject is dereferenced here without the null check used above, so
                        // every ProDiag compilable is expected to have one.
                        var blockType = compilable.CoreObject.GetBlockType();
                        switch (blockType)
                        {
                            case BlockClass.Fb:
                                if (i != list.Count - 1)
                                {
                                    list.RemoveAt(i);
                                    list.Add(compilable);
                                }
                                break;
                        }
                    }
                }
            }

            // Result can be used to delete already generated instance DBs of these FBs.
            return blocksWhichAreToDeleteInRebuildOfCurrentHW;
        }

        /// <summary>
		/// Re-sorts list of blocks in such a way that the generated blocks (from ProDiag) are located at the end of the list in the correct order
		/// This means that all UsedBy blocks compile to the end without the OBs at the very end.
		/// </summary>
		/// <param name="bodiesToMake">Sorted list of blocks to make.</param>
		/// <returns>Sorted list of blocks</returns>
        public PEList<Compilable> ResortProDiagBlocks(PEList<Compilable> bodiesToMake, out List<Compilable> modifiedUserFBs)
        {
            modifiedUserFBs = null;

            if (bodiesToMake.Count == 0) { return bodiesToMake; }

            if (!m_GeneratedBlocks.TryGetValue(CompilableGenerator.ProDiagGenerator, out var pdCompilables)
                || pdCompilables.Count == 0) { return bodiesToMake; }

            var usedBy = new HashSet<Compilable>();
            var IMxref = MakeContext.PLC.Services.Get<IIdentManagerProgramXRef>();

            var endOfOriginalBlocksIndex = bodiesToMake.Count;
            var offset = 0;

            // The backward walk pulls out every ProDiag block and rebuilds the tail of the list in
            // three zones. Original blocks come first, then the zone holding the default-class
            // blocks, then the synchronous error blocks, with FBs appended last.
            // endOfOriginalBlocksIndex is the start of that tail.
            for (int i = bodiesToMake.Count - 1; i >= 0; --i)
            {
                var compilable = bodiesToMake[i];
                // This removes the entry from the collector's own ProDiag list, so the list is
                // used up. A later call finds only the blocks that were not in bodiesToMake.
                if (!pdCompilables.Remove(compilable)) { continue; }

                bodiesToMake.RemoveAt(i);
                --endOfOriginalBlocksIndex;

                var blockType = compilable.CoreObject.GetBlockType();
                switch (blockType)
                {
                    case BlockClass.Fb:
                        bodiesToMake.Add(compilable);
                        break;

                    case BlockClass.SynchronousError: // to the end after all generated pro diag blocks
                        // offset counts the default-class blocks already inserted at the boundary.
                        // Inserting past them puts this block after those blocks but before any
                        // appended FBs.
                        bodiesToMake.Insert(endOfOriginalBlocksIndex + offset, compilable);
                        break;

                    default: // to the end of the list of original blocks
                        bodiesToMake.Insert(endOfOriginalBlocksIndex, compilable);
                        // Each default-class insert grows the zone that lies before the
                        // synchronous error slot, so offset must track it.
                        ++offset;
                        usedBy.AddRange(FilterProDiagBlocks(IMxref.DetermineUsagesOfBlock(compilable.CoreObject)));
                        break;
                }

                // Once every ProDiag block has been found, the rest of the list holds none, so the
                // walk can stop early.
                if (pdCompilables.Count == 0) { break; }
            }

            // Users of the moved blocks are re-appended after everything else, including the FBs,
            // so they compile after the ProDiag blocks they use. HashSet order decides their order
            // among themselves.
            foreach (var user in usedBy)
            {
                bodiesToMake.Remove(user);
                bodiesToMake.Add(user);

                // Users whose interface references a ProDiag block are reported separately through
                // modifiedUserFBs. It stays null when there are none.
                if (UsesPDiagFBinInterface(user))
                {
                    if (modifiedUserFBs == null)
                    {
                        modifiedUserFBs = new List<Compilable>();
                    }
                    modifiedUserFBs.Add(user);
                }
            }

            return bodiesToMake;
        }

        private static bool UsesPDiagFBinInterface(Compilable block)
        {
            return InterfaceModelHelper.EnumerateBlocksUsedInBlockInterface(block.CoreObject, false, true, true).ToIECPLObject()
                .OfType<ICodeBlock>()
                .Any(b => b.Language == ProgrammingLanguage.ProDiag);
        }

        private IEnumerable<Compilable> FilterProDiagBlocks(IEnumerable<ICoreObject> blocks)
        {
            // ProDiag fbs and diagscan unit is excluded
            foreach (var coreObject in blocks)
            {
                if (coreObject.IsCodeBlockData())
                {
                    var lang = coreObject.GetBlockLanguage().ToBlockHandlingLanguage();
                    // ProDiag and ProDiagScan blocks are the generated ones themselves and are
                    // already placed, so they are not treated as users.
                    if (lang == ProgrammingLanguage.ProDiag || lang == ProgrammingLanguage.ProDiagScan) { continue; }
                    yield return MakeContext.GetCompilable(coreObject);
                }
            }
        }

        /// <summary>
        /// Gets all blocks for respective generator.
        /// </summary>
        /// <param name="generator">Generator of the blocks.</param>
        /// <returns>The list of compilables.</returns>
        public PEList<Compilable> GetCompilables(CompilableGenerator generator)
        {
            // The empty list is not stored, so anything added to it is not kept by the collector.
            if (!m_GeneratedBlocks.TryGetValue(generator, out var compilables)) { return new PEList<Compilable>(); }
            return compilables;
        }

        /// <summary>
        /// Collect generated blocks for the specified generator
        /// </summary>
        /// <returns>Compilable objects to be compiled (which don't have them yet).</returns>
        public IEnumerable<Compilable> CollectGeneratedBlocks(ICompilableGenerator generator)
        {
            // Blocks collected from make before
            var tieBlocks = GetCompilables(generator.GeneratorId);
            // Our new blocks
            var generatedBlocks = generator.GetOwnCompilablesAndGeneratedBlocks(tieBlocks);

            // Collect the new blocks to the same list (previous ones are already there)
            var newTieBlocks = new PEList<Compilable>(tieBlocks.Count);
            // The stored list is replaced when enumeration starts, because this is an iterator. It
            // is filled only as far as the caller enumerates. Blocks from the previous list remain
            // only if the generator returns them again.
            m_GeneratedBlocks[generator.GeneratorId] = newTieBlocks;

            foreach (var generatedBlock in generatedBlocks)
            {
                newTieBlocks.Add(generatedBlock);

                // Also return the compilable to make sure the generated blocks are compiled after it (and not after all compilables) - needed for IDB generation
                yield return generatedBlock;

                // Blocks generated from a block are recorded right after it, which keeps each one
                // next to its source in the tie list.
                foreach (var generated in generatedBlock.GetGenerated(MakeContext))
                {
                    newTieBlocks.Add(generated);
                    yield return generated;
                }
            }
        }
    }
}
