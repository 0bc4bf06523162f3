/*
 * Walks the program's functional element tree and, for each block in a given set, records the
 * block's element and system signatures in its know-how protection storage. It also records the
 * functional and system identities of the elements that block references directly. Store must be
 * called first: it sets the target blocks, removes their previously stored protection signatures,
 * clears the visited set and starts the traversal. Container elements forward to their children;
 * only code blocks in the target set do work, each at most once per Store call. m_Storage holds
 * the data of the block being visited and is saved and restored around each block. Data is written
 * only when StoreIsAllowed accepts it, and for plain source blocks the external reference part is
 * then taken out of the system signature and copied onto the coded block.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.KhpData;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.KnowHowProtection
{
    /// <summary>
    /// Implements the <see cref="IVisualizer"/> pattern to traverse the F-system tree.
    /// Specialized on KH-blocks.
    /// </summary>
    internal class KnowHowProtectionStoragePopulator : IVisualizer, IKnowHowProtectionTreeStorage
    {
        /// <summary>
        /// Set by Store; the code block visit consults it, so Store must run before any traversal.
        /// </summary>
        private HashSet<IFBlock> m_BlocksToProtect;

        /// <summary>
        /// Blocks already handled in the current Store call; a block reached again by another path
        /// is skipped.
        /// </summary>
        private HashSet<IFBlock> m_BlocksToProtectVisited;

        /// <summary>
        /// Data of the target block currently being visited, filled in by the dedicated reference
        /// visit; it is null while no target block is being visited.
        /// </summary>
        private IKnowHowProtectedFunctionalSignatureData m_Storage;

        private readonly IFSignatureCalculatorFactory m_CalculatorFactory;

        private readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;


        public KnowHowProtectionStoragePopulator(IFunctionalSignatureBlFactory functionalSignatureBlFactory)
        {
            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory ?? throw new ArgumentNullException("functionalSignatureBlFactory");
            // Fetched once here and used for every dedicated reference calculation during
            // traversal.
            m_CalculatorFactory = functionalSignatureBlFactory.GetFSystemSignatureCalculatorFactory();
        }

        public void Store(IFProgramFETree tree, IEnumerable<IFBlock> blocksToStore)
        {
            if (tree == null)
            {
                throw new ArgumentNullException("tree");
            }

            if (blocksToStore == null)
            {
                throw new ArgumentNullException("blocksToStore");
            }

            // Duplicate entries in blocksToStore collapse into one.
            m_BlocksToProtect = new HashSet<IFBlock>(blocksToStore);

            //remove all previously stored signatures
            foreach (var blockToProtect in m_BlocksToProtect)
            {
                var storedFsData = GetFunctionalSignatureBlock(blockToProtect);

                // Clearing all old data before traversing means a block that is not stored again,
                // for example when StoreIsAllowed rejects it, ends with no protection signature
                // instead of an outdated one.
                RemoveKhpFunctionalSignature(storedFsData);
            }

            // Reset on every call, so each Store call handles every target block again.
            m_BlocksToProtectVisited = new HashSet<IFBlock>();

            Visualize(tree);
        }

        #region Visualizer

        public void Visualize(IFProgramFETree tree)
        {
            ((IContainerVisualizable)tree).VisualizeChildren(this, 0);
        }

        public void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level)
        {
            ((IContainerVisualizable)runtimegroupFeTree).VisualizeChildren(this, level);
        }

        public void Visualize(IFobFunctionalElement visObject, int level)
        {
            ((IContainerVisualizable)visObject).VisualizeChildren(this, level);
        }

        public void Visualize(DataBlockFunctionalElement visObject, int level)
        {
            // do nothing special
        }

        public void Visualize(CodeBlockFunctionalElement visObject, int level)
        {
            //if it is a KH block, else continue
            if (m_BlocksToProtect.Contains(visObject.FBlock) && !m_BlocksToProtectVisited.Contains(visObject.FBlock))
            {
                // Saved here and put back at the end, so an enclosing target block continues with
                // its own data after this nested one.
                var outerStorage = m_Storage;
                // SpecificSignatureOfBlock throws InvalidDataException if either signature has no
                // value, so both signatures must already be calculated when Store runs.
                m_Storage = new KnowHowProtectedFunctionalSignatureData
                {
                    ElementSignatureOfBlock = SpecificSignatureOfBlock(visObject, FSignatureType.ElementSignature),
                    SystemSignatureOfBlock = SpecificSignatureOfBlock(visObject, FSignatureType.SystemSignature),
                };

                //visit all direcct external references - recursive if the external reference *is* a KHP block
                ((IVisualizable)visObject.DedicatedReferenceHandler).Visualize(this, level);

                // A reference may itself be a protected block; its visit restores m_Storage to
                // this block's data before returning.
                var functionalSignatureBlock = GetFunctionalSignatureBlock(visObject.FBlock);

                // For a block with a plain source and a coded block, the new data must equal what
                // the coded block holds; for other blocks only a coded system block extension
                // allows storing.
                if (StoreIsAllowed(functionalSignatureBlock, m_Storage))
                {
                    var knowHowProtectedFunctionalSignature = functionalSignatureBlock.GetOrCreateKnowHowProtectedFunctionalSignature();
                    // The data object is attached as is, so the later subtraction in
                    // CalculateAndHandleExternalDependencies changes the stored value.
                    knowHowProtectedFunctionalSignature.Data = m_Storage;

                    CalculateAndHandleExternalDependencies(visObject.FBlock, knowHowProtectedFunctionalSignature);
                }
                else
                {
                    // if store is not allowed, there is no valid plain block (plain = code was removed or never existed and the .d5k is the only source)
                    // therefore the old .k5k must be deleted and the code protection mustn't be updated (otherwise it is not possible to compile)
                    m_Storage = null;

                    RemoveKhpFunctionalSignature(functionalSignatureBlock);
                }

                // Marked visited only after its references are handled and its data has been
                // written or removed.
                m_BlocksToProtectVisited.Add(visObject.FBlock);

                m_Storage = outerStorage;
            }
        }

        public void Visualize(CompileSignatureCodeBlockFunctionalElement visObject, int level)
        {
            // do nothing special
        }

        public void Visualize(UserKnowHowProtectedBlockFunctionalElement visObject, int level)
        {
            // KHP blocks are relevant only for libraries
        }

        public void Visualize(LibraryCodeBlockFunctionalElement visObject, int level)
        {
            // do nothing special
        }

        public void Visualize(ReferenceObjectFunctionalElement visObject)
        {
            // do nothing special yet, fallback in impact
        }

        public void Visualize(DBReferenceObjectFunctionalElement visObject)
        {
            // do nothing special yet, fallback in impact
        }

        public void Visualize(ImpactFunctionalElement visObject)
        {
            // do nothing special yet, fallback in impact
        }

        public void Visualize(DBStateImpactFunctionalElement visObject)
        {
            // do nothing special yet, fallback in impact
        }

        public void Visualize(BaseFunctionalElement visObject, int level)
        {
            // do nothing special
        }

        public void Visualize(FSignaturePartReferenceResolution visObject, int level)
        {
            // do nothing special
        }

        public void Visualize(SignatureList visObject, int level)
        {
            // do nothing special
        }

        public void Visualize(FSignatureProxy visObject, int level)
        {
            // do nothing special
        }

        public void Visualize(ImpactList visObject, int level)
        {
            // do nothing special
        }

        public void Visualize(IFSignature visObject, int level)
        {
            // do nothing special
        }

        public void Visualize(IFSignaturePart visObject, int level)
        {
            // do nothing special
        }

        public void Visualize(FSignatureContainer visObject, int level)
        {
            // do nothing special
        }

        /// <summary>
        /// Calculates the system signature group for the dedicated references first, so their
        /// identity parts hold values before they are read. It then writes into m_Storage, so it
        /// must be reached from inside a target block's visit.
        /// </summary>
        public void Visualize(DedicatedReferences visObject)
        {
            ((IFSignatureCalculatableElement)visObject).PerformCalculate(m_CalculatorFactory, FSignatureTypeGroup.SystemSignature);

            foreach (var dedicatedReference in visObject.ReferencedElements)
            {
                var calculationPartProvider = (IFSignatureCalculationPartProvider)dedicatedReference;
                // Each reference is added under its name with its functional identity, its system
                // identity or 0 when it has none, and its element type name.
                m_Storage.DedicatedReferenceList.AddFunctionalSignature(
                    dedicatedReference.Name,
                    calculationPartProvider.GetIdentityPart(IdentityType.Functionaldentity).PartSignature.GetValue<uint>(),
                    calculationPartProvider.HasIdentityPart(IdentityType.SystemIdentity) ? calculationPartProvider.GetIdentityPart(IdentityType.SystemIdentity).PartSignature.GetValue<uint>() : 0,
                    dedicatedReference.FEType.ToString());
            }
        }

        public void Visualize(GroupFunctionalElement visObject, int level)
        {
            // do nothing special
        }

        /// <summary>
        /// Depth-first: a container's children are visited before the container's own Visualize, an
        /// element that is both container and visualizable gets both calls, and elements that are
        /// neither are skipped.
        /// </summary>
        public void VisualizeChildren(IEnumerable<IFunctionalElement> visObject, int level)
        {
            foreach (var functionalElement in visObject)
            {
                if (functionalElement is IContainerVisualizable)
                {
                    var fContainer = (IContainerVisualizable)functionalElement;
                    fContainer.VisualizeChildren(this, level);
                }

                if (functionalElement is IVisualizable)
                {
                    var fVisualization = (IVisualizable)functionalElement;
                    fVisualization.Visualize(this, level);
                }
            }
        }

        public void Visualize(IGlobalReferenceHandler visObject, int level)
        {
            // do nothing special
        }

        public void VisualizeInterfaceRefs(Entities.Components.OrderedKeyDictionary<string, IFunctionalElement> visObject, int level)
        {
        }

        public void Visualize(IExtensionBasedFunctionalElement extensionBasedElement, int level)
        {
            // do nothing special
        }

        #endregion

        #region private methods

        /// <summary>
        /// Reads the block's signature of the given type as a UInt32; being virtual, a derived
        /// class can override how the value is obtained.
        /// </summary>
        protected virtual UInt32 SpecificSignatureOfBlock(CodeBlockFunctionalElement visObject, FSignatureType signatureType)
        {
            var value = visObject.GetFElementFSignature(signatureType).SignatureValue;

            if (value.HasValue)
            {
                return value.GetValue<UInt32>();
            }
            throw new System.IO.InvalidDataException("It is not possible to store a signature value that is not calculated.");
        }

        /// <summary>
        /// When the block has no plain source extension, or has one without a coded block, the
        /// result depends only on whether its extension is a coded system block. Otherwise the
        /// freshly built plain data is compared, through its Equals, with the data stored on the
        /// coded block.
        /// </summary>
        private bool StoreIsAllowed(IBlockSignatureSupplementInternal functionalSignatureBlock, IKnowHowProtectedFunctionalSignatureData plain)
        {
            if (!(functionalSignatureBlock.FObject.FBlockExtension is
                    IFPlainSourceBlock plainBlockExtension) || !plainBlockExtension.HasCodedBlock)
            {
                // KHP database (no plain source block)
                return functionalSignatureBlock.FObject.FBlockExtension is IFCodedSystemBlock;
            }

            //FunctionalSignature
            var protectedData = GetFunctionalSignatureBlock(plainBlockExtension.CodedBlock
                                                                               .FBlock)
                .GetKnowHowProtectedFunctionalSignature().Data;

            return plain.Equals(protectedData);
        }

        /// <summary>
        /// Does nothing when the block holds no protection signature, so it can be called for
        /// blocks that were never stored.
        /// </summary>
        private void RemoveKhpFunctionalSignature(IBlockSignatureSupplementInternal blockToProtect)
        {
            IKnowHowProtectedFunctionalSignature khpFs;

            if (blockToProtect.TryGetKnowHowProtectedFunctionalSignature(out khpFs))
            {
                khpFs.Remove();
            }
        }

        /// <summary>
        /// Only plain source blocks are adjusted here. The external references' system signature is
        /// recalculated with the CPU's diverse module bit addresses and subtracted from the stored
        /// block system signature. That value and its debug string are then copied onto the coded
        /// block. For any other block the data stays as built.
        /// </summary>
        private void CalculateAndHandleExternalDependencies(IFBlock fBlock, IKnowHowProtectedFunctionalSignature knowHowProtectedFunctionalSignature)
        {
            if (fBlock.FBlockExtension is IFPlainSourceBlock codedBlockExtension)
            {
                knowHowProtectedFunctionalSignature.UpdateRecalculatedExternalReferencesSystemSignatureWithDebug(m_FunctionalSignatureBlFactory.GetDiverseModuleBitAddresses(fBlock.FCpu));

                // subtract the ext. ref. from the plain SystemSignature
                knowHowProtectedFunctionalSignature.Data.SystemSignatureOfBlock -=
                    knowHowProtectedFunctionalSignature.Data.ExternalReferencesSystemSignature;

                //store also in coded blocks storage
                StoreOnCoded(knowHowProtectedFunctionalSignature.Data.ReferenceSystemSignatureImpactDebugString,
                    knowHowProtectedFunctionalSignature.Data.ExternalReferencesSystemSignature,
                    codedBlockExtension.CodedBlock.FBlock);
            }
        }

        /// <summary>
        /// Only the debug string and the external references signature are overwritten; the coded
        /// block's other data fields are left as they were.
        /// </summary>
        private void StoreOnCoded(string debugString, uint externalReferencesSystemSignature, IFBlock codedBlock)
        {
            var codedBlockStorage = GetFunctionalSignatureBlock(codedBlock).GetKnowHowProtectedFunctionalSignature();
            codedBlockStorage.Data.ReferenceSystemSignatureImpactDebugString = debugString;
            codedBlockStorage.Data.ExternalReferencesSystemSignature = externalReferencesSystemSignature;
        }

        #endregion

        /// <summary>
        /// Every access to block storage in Store, StoreIsAllowed, StoreOnCoded and the code block
        /// visit goes through the factory's SupplementCachingFailsafeObjectFactory.
        /// </summary>
        private IBlockSignatureSupplementInternal GetFunctionalSignatureBlock(IFBlock fBlock)
        {
            return m_FunctionalSignatureBlFactory.SupplementCachingFailsafeObjectFactory.Create<IBlockSignatureSupplementInternal>(fBlock);
        }
    }
}
