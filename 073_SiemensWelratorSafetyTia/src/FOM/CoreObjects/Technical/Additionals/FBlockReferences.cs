/*
 * Wraps a collection of block references and a lookup from integer reference id to reference, and
 * derives filtered views from them: the failsafe blocks reached through data, code, instruction,
 * library and data-block-access references, plain user or library functions, and sets of UDTs. The
 * block views build a fresh list on every access by passing each reference through shared private
 * helpers, while the UDT views are lazy LINQ queries deduplicated with Distinct.
 * TryFindReferenceBy reads only the dictionary, and every other member reads only the collection.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.Types.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

    internal class FBlockReferences : IFBlockReferences
    {
        /// <summary>
        /// Enumerated by GetEnumerator and scanned by every view; it is never modified here.
        /// </summary>
        private readonly ICollection<IFBlockReference> m_BlockReferences;
        /// <summary>
        /// Maps a reference id to its reference and is read only by TryFindReferenceBy.
        /// </summary>
        private readonly IDictionary<int, IFBlockReference> m_RefIdsToBlockReferences;

        public FBlockReferences(
            ICollection<IFBlockReference> blockReferences,
            IDictionary<int, IFBlockReference> refIdsToBlockReferences,
            BlockReferenceType blockReferenceType)
        {
            if (blockReferences == null) throw new ArgumentNullException("blockReferences");

            m_BlockReferences = blockReferences;
            m_RefIdsToBlockReferences = refIdsToBlockReferences;
            BlockReferenceType = blockReferenceType;
        }

        public IEnumerator<IFBlockReference> GetEnumerator()
        {
            return m_BlockReferences.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public BlockReferenceType BlockReferenceType { get; private set; }

        public IEnumerable<IFBlock> AllUserFBlocks
        {
            get
            {
                // A new list is built on each access: for each reference, its valid data or code
                // block, then the valid blocks called by an instruction reference. Duplicates are
                // kept, so a block reached through two references appears twice.
                var result = new List<IFBlock>();
                foreach (var blockReference in m_BlockReferences)
                {
                    AddUserBlockReferenceToList(result, blockReference);
                }

                return result;
            }
        }

        public IEnumerable<IFPlainBlock> AllUserPlainFFcs
        {
            get
            {
                // Narrows the plain user blocks to those whose block class is C_FFUNCT.
                return
                    from t in AllUserPlainBlocks
                    where t.FBlock.BlockType == BlockClass.C_FFUNCT
                    select t;
            }
        }

        public IEnumerable<IFPlainBlock> AllUserPlainBlocks
        {
            get
            {
                // Keeps blocks whose extension has Origin Original and Role UserLogic, then casts
                // that extension to IFPlainBlock; a matching extension of another kind throws
                // InvalidCastException during enumeration.
                return from t in AllUserFBlocks
                    where
                        t.FBlockExtension.Origin == BlockOrigin.Original &&
                        t.FBlockExtension.Role == BlockMainRole.UserLogic
                    select t.FBlockExtension
                    into t
                    select (IFPlainBlock)t;
            }
        }

        public IEnumerable<IFInstructionReference> AllLibraryInstructions
        {
            // OfType filters by runtime type, so a reference implementing both instruction and
            // library interfaces appears in this view and the next.
            get { return m_BlockReferences.OfType<IFInstructionReference>(); }
        }

        public IEnumerable<IFLibBlockReference> AllContainedLibraryInstructions
        {
            get { return m_BlockReferences.OfType<IFLibBlockReference>(); }
        }

        public IEnumerable<IFBlock> AllFBlocksFor(bool isCoded)
        {
            // Unlike AllUserFBlocks, instruction references contribute their derived blocks
            // filtered by extension kind (IFCodedBlock when isCoded is true, IFPlainBlock
            // otherwise), and library and data-block-access references add their blocks too.
            var result = new List<IFBlock>();
            foreach (var blockReference in m_BlockReferences)
            {
                AddAllFBlocksToListFor(result, blockReference, isCoded);
            }
            return result;
        }

        public bool TryFindReferenceBy<T>(int refId, out T fBlockReference) where T : class, IFBlockReference
        {
            // The out value must be set before returning and stays null when the id is missing or
            // the type does not match.
            fBlockReference = null;

            IFBlockReference blockReference;
            // The && short-circuits, so TryCast runs only for a known id; an id stored for a code
            // block reference but requested as IFInstructionReference returns false with null.
            return m_RefIdsToBlockReferences.TryGetValue(refId, out blockReference) && TryCast(blockReference, out fBlockReference);
        }

        private bool TryCast<T>(IFBlockReference blockReference, out T fBlockReference) where T : class, IFBlockReference
        {
            fBlockReference = blockReference as T;
            return fBlockReference != null;
        }

        public IEnumerable<IFPlainBlock> AllLibraryFcs
        {
            get
            {
                // Joins plain blocks derived from instruction references with the called blocks of
                // contained library references and keeps C_FFUNCT ones; nothing is deduplicated.
                return from t in AllLibraryInstructions.SelectMany(t => t.DerivedFPlainBlocks)
                        .Concat(AllContainedLibraryInstructions.Select(t => t.CalledBlock))
                    where t.FBlock.BlockType == BlockClass.C_FFUNCT
                    select t;
            }
        }

        public IEnumerable<IUdt> AllUdtsWithParents
        {
            get
            {
                // Each UDT reference yields its own UDT, if it has one, followed by its parents;
                // Distinct removes repeats across references.
                return m_BlockReferences.OfType<IUdtReference>().SelectMany(GetAllUdtsWithParents).Distinct();
            }
        }

        public IEnumerable<IUdt> TopLevelUdtsWithAllNestedChildrenOfTopLevelUdt
        {
            get
            {
                // Like AllUdtsWithParents, but also expands the nested UDTs of the own UDT and of
                // every parent.
                return
                    m_BlockReferences.OfType<IUdtReference>().SelectMany(GetTopLevelUdtsWithAllNestedChildrenOfTopLevelUdt)
                        .Distinct();
            }
        }

        public IEnumerable<IUdt> LegacyForPlainSystemSignatureCalculatorV1_UdtsWithoutStructuredTagAccessReference
        {
            get
            {
                // Skips references whose ident is a structured tag access and yields the rest in
                // the same order as AllUdtsWithParents.
                return m_BlockReferences.OfType<IUdtReference>().Where(t => !(t.Ident.IecplIdent is IStructuredTagAccess)).
                    SelectMany(GetUdts).
                    Distinct();
            }
        }

        public IEnumerable<IUdt> LegacyForPlainSystemSignatureCalculatorV0_AllUdts
        {
            get
            {
                return m_BlockReferences.OfType<IUdtReference>().SelectMany(t =>
                {
                    var tagAccessReference = t as TagAccessReference;
                    // A tag access reference yields only its own UDT, or without one only its
                    // first parent: with parents [A, B] and no UDT it contributes just A. Other
                    // references yield their UDT and all parents.
                    if (tagAccessReference != null)
                    {
                        IUdt udt;
                        if (!tagAccessReference.HasUdt(out udt))
                            return tagAccessReference.ParentUdts.Take(1);
                        else
                            return Enumerable.Repeat(udt, 1);
                    }
                    return GetAllUdtsWithParents(t);
                }).Distinct();
            }
        }

        private void AddUserBlockReferenceToList(List<IFBlock> fBlocks, IFBlockReference blockReference)
        {
            // The data or code block is added first, so for an instruction reference it precedes
            // the called blocks.
            AddDataBlockOrCodeBlockToList(fBlocks, blockReference);
            var instruction = blockReference as IFInstructionReference;
            if (instruction != null)
            {
                try
                {
                    // Any exception from reading the called blocks is rethrown as
                    // ArgumentException carrying only the message; the original type and stack
                    // trace are not kept.
                    if (instruction.CalledFPlainBlocks.Any())
                    {
                        fBlocks.AddRange(instruction.CalledFPlainBlocks.Select(t => t.FBlock).Where(t => t.IsValid));
                    }
                }
                catch (Exception e)
                {
                    throw new ArgumentException(e.Message);
                }
            }
        }

        private void AddAllFBlocksToListFor(List<IFBlock> fBlocks, IFBlockReference blockReference, bool isCoded)
        {
            AddDataBlockOrCodeBlockToList(fBlocks, blockReference);

            var instruction = blockReference as IFInstructionReference;
            if (instruction != null)
            {
                fBlocks.AddRange(instruction.DerivedFBlocks.Where(t =>
                    t.IsValid && (isCoded ? t.FBlockExtension is IFCodedBlock : t.FBlockExtension is IFPlainBlock))
                );
            }

            var libBlockRef = blockReference as IFLibBlockReference;
            if (libBlockRef != null)
            {
                if (libBlockRef.CalledBlock.FBlock.IsValid)
                {
                    fBlocks.Add(libBlockRef.CalledBlock.FBlock);
                }
            }

            var dbAccessRef = blockReference as IFDataBlockAccessReference;
            // HasBlock is checked before Block is read, and the cast leaves out blocks that are
            // not IFBlock.
            if (dbAccessRef != null && dbAccessRef.DataMember.HasBlock)
            {
                var block = dbAccessRef.DataMember.Block as IFBlock;
                if (block != null && block.IsValid)
                {
                    fBlocks.Add(block);
                }
            }
        }

        private void AddDataBlockOrCodeBlockToList(List<IFBlock> fBlocks, IFBlockReference blockReference)
        {
            var dbRef = blockReference as IFDataBlockReference;
            // A reference may implement both interfaces, so both checks run independently and can
            // add two blocks.
            if (dbRef != null && dbRef.HasDataBlock && dbRef.DataBlock.IsValid)
            {
                fBlocks.Add(dbRef.DataBlock);
            }

            var cbRef = blockReference as IFCodeBlockReference;
            if (cbRef != null && cbRef.HasCodeBlock && cbRef.CodeBlock.IsValid)
            {
                fBlocks.Add(cbRef.CodeBlock);
            }
        }

        private IEnumerable<IUdt> GetUdts(IUdtReference udtReference)
        {
            // ParentUdts is materialized before HasUdt, on the first MoveNext, whereas
            // GetAllUdtsWithParents reads the parents only after yielding the UDT.
            var parentUdts = udtReference.ParentUdts.ToList();
            IUdt udt;
            if (udtReference.HasUdt(out udt))
            {
                yield return udt;
            }
            foreach (var u in parentUdts)
            {
                yield return u;
            }
        }

        private IEnumerable<IUdt> GetAllUdtsWithParents(IUdtReference udtReference)
        {
            IUdt udt;
            if (udtReference.HasUdt(out udt))
            {
                yield return udt;
            }

            foreach (var parentUdt in udtReference.ParentUdts)
            {
                yield return parentUdt;
            }
        }

        private IEnumerable<IUdt> GetTopLevelUdtsWithAllNestedChildrenOfTopLevelUdt(IUdtReference udtReference)
        {
            IUdt udt;
            if (udtReference.HasUdt(out udt))
            {
                yield return udt;
                foreach (var nestedUdt in udt.TypeInterface.AllNestedUdts)
                {
                    yield return nestedUdt;
                }
            }
            // Parents followed by their nested UDTs, deduplicated within this one reference;
            // ParentUdts is enumerated twice.
            foreach (var parentUdt in udtReference.ParentUdts.Concat(udtReference.ParentUdts.SelectMany(parent => parent.TypeInterface.AllNestedUdts)).Distinct())
            {
                yield return parentUdt;
            }
        }
    }
}
