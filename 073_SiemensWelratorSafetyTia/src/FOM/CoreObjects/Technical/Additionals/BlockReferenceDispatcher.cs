/*
 * Collects the references one failsafe block makes to other objects, filtered by a set of
 * reference-kind flags and by validity. Both public methods go through GetReferences, which
 * registers an ident manager on the block for a single resolution and disposes it afterwards.
 * ResolveReferences maps the flags to ident types and asks the ident manager for the idents of
 * each type. It wraps each ident as a block reference and keeps it only if its validity matches
 * the request, while recording every reference by RefId. Plain library code blocks also get
 * references to the blocks the library service lists for them, and the factory builds the result
 * from both collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class BlockReferenceDispatcher : IBlockReferenceDispatcher
    {
        /// <summary>
        /// The block whose references are resolved; a null block is only detected when references
        /// are requested, not in the constructor.
        /// </summary>
        private readonly IFBlock m_FBlock;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;
        private readonly VELVOTROLibraryService m_PlcLibraryService;
        /// <summary>
        /// Ident types searched for the FOB flag; the next three arrays serve the UDT,
        /// CALLABLE_CODEBLOCK and GLOBAL_ACCESS flags and share several types with this one.
        /// </summary>
        private static readonly Type[] s_SupportedReferenceTypesForBlock = {typeof (IFBBlock), typeof (IFCBlock), typeof (IDBBlock), typeof (IInstruction), typeof (IMultInstAccess)};
        private static readonly Type[] s_SupportedRerenceTypesForUdt = {typeof (IGlobalAccess), typeof (ISimpleAccess), typeof (IDBBlock)};
        private static readonly Type[] s_SupportedCallableReferenceTypesForBlock = {typeof (IMultInstAccess), typeof (IAufDBBlock), typeof (IInstruction), typeof (IFCBlock)};
        private static readonly Type[] s_SupportedGlobalAccessTypes = {typeof (IGlobalAccess)};
        private readonly IBlCommonFactory m_BlCommonFactory;

        internal BlockReferenceDispatcher(IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IFBlock fBlock, IFailsafeObjectFactory failsafeObjectFactory, VELVOTROLibraryService plcLibraryService, IBlCommonFactory blCommonFactory)
        {
            m_FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
            m_FBlock = fBlock;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_PlcLibraryService = plcLibraryService;
            m_BlCommonFactory = blCommonFactory;
        }

        public IFBlockReferences UsedReferences(BlockReferenceType blockReferenceTypes, bool readjustStoredData = false)
        {
            // Keeps only references whose target is valid; readjustStoredData is passed on to
            // RegisterIdentManager.
            return GetReferences(blockReferenceTypes, true, readjustStoredData);
        }

        public IFBlockReferences GetInvalidBlockReferences()
        {
            // Searches only the FOB ident types and keeps only references whose target is missing
            // or invalid, so valid references never appear in this result.
            return GetReferences(BlockReferenceType.FOB, false, false);
        }

        private IFBlockReferences GetReferences(BlockReferenceType blockReferenceTypes, bool validReferencesOnly, bool readjustStoredData)
        {
            if (m_FBlock == null)
            {
                throw new FomException("Block not set!");
            }
            // The ident manager lives only inside this using block, and the result is fully built
            // before it is disposed.
            using (var identManager = m_FBlock.RegisterIdentManager(readjustStoredData))
            {
                return ResolveReferences(identManager, blockReferenceTypes, validReferencesOnly);
            }
        }

        private IFBlockReferences ResolveReferences(IFailsafeIdentManager failsafeIdentManager, BlockReferenceType blockReferenceTypes, bool validReferencesOnly)
        {
            // The HashSet drops references that compare equal, while the dictionary gets one entry
            // per RefId for every ident found, whether valid or not.
            ICollection<IFBlockReference> references = new HashSet<IFBlockReference>();
            IDictionary<int, IFBlockReference> refIdsToBlockReferences = new Dictionary<int, IFBlockReference>();
            foreach (Type type in SupportedReferenceTypes(blockReferenceTypes))
            {
                AddUsedReferencesForOneType(failsafeIdentManager, references, refIdsToBlockReferences, type, validReferencesOnly);
            }

            // Library references go into the filtered set only, never into the RefId map.
            AddContainedLibraryReferences(references, validReferencesOnly);

            return m_FomTechnicalCoreObjectsBlFactory.CreateBlockReferences(references, refIdsToBlockReferences, blockReferenceTypes);
        }

        private bool IsFPlainLibraryCodeBlock()
        {
            return m_FBlock.FBlockExtension is IFPlainLibraryBlock && m_FBlock is IFCodeBlock;
        }

        [Obsolete("This workaround is for the lib-call-issue, which is a topic to be fixed by IECPL in V14")]
        private void AddContainedLibraryReferences(ICollection<IFBlockReference> referenceList, bool validReferencesOnly)
        {
            if (IsFPlainLibraryCodeBlock())
            {
                // Each block the library service reports for the encapsulated core object is
                // wrapped by the failsafe factory; entries that do not come back as an IFBlock are
                // skipped, and the reference is created with null as its second argument.
                foreach (var containedLibraryBlock in m_PlcLibraryService.GetNeededFxInPnv(m_FBlock.ExtractEncapsulatedCoreObject()))
                {
                    if (m_FailsafeObjectFactory.Create<IOfflineBlockBase>(containedLibraryBlock) is IFBlock fBlock)
                    {
                        var reference = m_FomTechnicalCoreObjectsBlFactory.CreateBlockReference(fBlock, null);
                        AddConditionally(referenceList, reference, validReferencesOnly);
                    }
                }
            }
        }

        private IEnumerable<Type> SupportedReferenceTypes(BlockReferenceType blockReferenceTypes)
        {
            List<Type> typesToConsider = new List<Type>();
            if (blockReferenceTypes.HasFlag(BlockReferenceType.FOB))
            {
                typesToConsider.AddRange(s_SupportedReferenceTypesForBlock);
            }
            if (blockReferenceTypes.HasFlag(BlockReferenceType.UDT))
            {
                typesToConsider.AddRange(s_SupportedRerenceTypesForUdt);
            }
            if (blockReferenceTypes.HasFlag(BlockReferenceType.CALLABLE_CODEBLOCK))
            {
                typesToConsider.AddRange(s_SupportedCallableReferenceTypesForBlock);
            }
            if (blockReferenceTypes.HasFlag(BlockReferenceType.GLOBAL_ACCESS))
            {
                typesToConsider.AddRange(s_SupportedGlobalAccessTypes);
            }

            // Distinct removes types requested by more than one flag and keeps first-seen order;
            // for FOB|UDT the five plus three entries share IDBBlock, which leaves seven types to
            // search.
            return typesToConsider.Distinct();
        }

        private void AddUsedReferencesForOneType(IFailsafeIdentManager failsafeIdentManager, ICollection<IFBlockReference> referenceList, IDictionary<int, IFBlockReference> refIdsToBlockReferences, Type type, bool validReferencesOnly)
        {
            // Select is lazy, so each failsafe ident is created while the loop below runs.
            var localIdents = failsafeIdentManager.IdentManager.GetIdentsByType(type, true, IdentManagerConstants.DefaultIdentSearchMode).Select(t => m_BlCommonFactory.CreateFailsafeIdent(t));

            foreach (var ident in localIdents)
            {
                var reference = m_FomTechnicalCoreObjectsBlFactory.CreateBlockReference(ident);
                AddConditionally(referenceList, reference, validReferencesOnly);
                // Dictionary.Add throws ArgumentException if two idents share a RefId, for example
                // one ident returned for two different types.
                refIdsToBlockReferences.Add(ident.RefId, reference);
            }
        }

        private void AddConditionally(ICollection<IFBlockReference> referenceList, IFBlockReference reference, bool validReferencesOnly)
        {
            // Comparing validity with the flag means true keeps only valid references and false
            // keeps only invalid ones; no mode keeps both.
            if (IsReferenceValid(reference) == validReferencesOnly)
            {
                referenceList.Add(reference);
            }
        }

        private bool IsReferenceValid(IFBlockReference blockReference)
        {
            // The data block test comes first, so an object that is both kinds of reference is
            // judged by its data block alone.
            IFDataBlockReference dataBlockReference = blockReference as IFDataBlockReference;
            if (dataBlockReference != null)
            {
                return dataBlockReference.HasDataBlock && dataBlockReference.DataBlock.IsValid;
            }

            IFCodeBlockReference codeBlockReference = blockReference as IFCodeBlockReference;
            // A reference that is neither a data block nor a code block reference always counts as
            // valid.
            return codeBlockReference == null || (codeBlockReference.HasCodeBlock && codeBlockReference.CodeBlock.IsValid);
        }
    }
}
