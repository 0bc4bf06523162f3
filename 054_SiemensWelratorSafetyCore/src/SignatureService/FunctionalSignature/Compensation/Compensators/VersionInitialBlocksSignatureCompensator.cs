using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Compensators
{
    /// <summary>
    /// This compensator is used to grant compensation for blocks that were assigned with the initial version of the functional signature although they do not or
    /// no longer use a language element with a version greater one.
    /// </summary>    
    internal class VersionInitialBlocksSignatureCompensator : ISignatureCompensator
    {
        private readonly IFunctionalSignatureFactory m_FunctionalSignatureFactory;
        private readonly IKhpBlocksCompensationInformationStorer m_KhpBlocksCompensationInformationStorer;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;

        /// <summary>
        /// Only these three types are copied as original values onto a compensated block, whatever
        /// types the context asks to compensate; a zero value is never stored.
        /// </summary>
        private readonly IEnumerable<FunctionalSignatureType> m_SignatureToStoreAsOriginalValuesOnCompensatedBlocks
                    = new[]
                      {
                          FunctionalSignatureType.SourceCode,
                          FunctionalSignatureType.Block,
                          FunctionalSignatureType.Interface
                      };

        public VersionInitialBlocksSignatureCompensator(IFunctionalSignatureFactory functionalSignatureFactory, IKhpBlocksCompensationInformationStorer khpBlocksCompensationInformationStorer, IFailsafeDevSetting failsafeDevSetting)
        {
            m_FunctionalSignatureFactory = functionalSignatureFactory ?? throw new ArgumentNullException(nameof(functionalSignatureFactory));
            m_KhpBlocksCompensationInformationStorer = khpBlocksCompensationInformationStorer ?? throw new ArgumentNullException(nameof(khpBlocksCompensationInformationStorer));
            m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
        }

        /// <summary>
        /// Signatures are computed twice over the same CPU, once per version, so both dictionaries
        /// share the same block keys and differ only in values. Returns true if at least one block
        /// got a new compensation value.
        /// </summary>
        public bool Compensate(ICompensationContext compensationContext)
        {
            var oldBlockSignatures = CalculateBlockSignatures(compensationContext.FCpu, compensationContext.OldFunctionalSignatureVersion);
            var newBlockSignatures = CalculateBlockSignatures(compensationContext.FCpu, compensationContext.NewFunctionalSignatureVersion);

            // Must run before the comparison, because the adjusted old values feed both the match
            // check and the XOR compensation values.
            AdaptOldFunctionalSignatures(oldBlockSignatures);
            bool wasCompensated = CompareSignaturesAndIntegrateCompensationValue(oldBlockSignatures, newBlockSignatures, compensationContext);

            // for formerly compensated blocks that no longer needs compensation, we need to clean up/ delete the previous compensation. for safety reasons
            // we query all blocks and not just those presented in "oldBlockSignatures".
            // in fact, it is not possible anymore to determine which blocks are formerly compensated blocks. 
            m_KhpBlocksCompensationInformationStorer.StoreKhpInfoAtRelevantBlocks(compensationContext.FCpu,
                                                                                  compensationContext.OldFunctionalSignatureVersion,
                                                                                  b => true);

            return wasCompensated;
        }

        /// <summary>
        /// Only used if the <see cref="DevelopmentSettings.RemoveVersionOffsetInV6CompensationFromMigration"/> is activated!
        /// This adaption is necessary since before 18.1 the calculation of the functional signature did not contain a version offset compared to now.
        /// The tests (which were executed without the version offset) did not catch that. As a result the calculated functional signature when calculated in reverse compatibility mode with
        /// version 6 in 17.1.1 SP1 or 18.0 IF2 (i.e. without the version offset) should be inserted into the blocks.
        /// </summary>
        /// <param name="oldBlockSignatures"></param>
        private void AdaptOldFunctionalSignatures(IDictionary<IFBlock, IDictionary<FunctionalSignatureType, uint>> oldBlockSignatures)
        {
            if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.RemoveVersionOffsetInV6CompensationFromMigration))
            {
                foreach (var oldBlockSignature in oldBlockSignatures.Values)
                {
                    // Keys are copied to an array first because the loop writes to the same
                    // dictionary, which would otherwise invalidate its enumerator.
                    foreach (var functionalSignatureType in oldBlockSignature.Keys.ToArray())
                    {
                        // the (!= 0) check is essential. 
                        // the interface with subblocks may not have any subblocks - consequently, its functional signature is 0 in this case
                        if (oldBlockSignature[functionalSignatureType] != 0)
                        {
                            // Unsigned addition wraps, so a value of 0xFFFFFF80 becomes 0x7F
                            // rather than throwing.
                            oldBlockSignature[functionalSignatureType] += 0xff;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blocks that are not user code blocks, are outside the requested objects, have no new
        /// signature, or fail the stored-signature match are skipped and keep any compensation they
        /// had.
        /// </summary>
        private bool CompareSignaturesAndIntegrateCompensationValue(IDictionary<IFBlock, IDictionary<FunctionalSignatureType, uint>> oldBlockSignatures,
                                                                    IDictionary<IFBlock, IDictionary<FunctionalSignatureType, uint>> newBlockSignatures,
                                                                    ICompensationContext compensationContext)
        {
            bool wasCompensatedDuringComparisonProcess = false;
            foreach (var oldBlockEntry in oldBlockSignatures.Where(t => IsCompensableBlocktype(t.Key)))
            {
                var fBlock = oldBlockEntry.Key;

                if (!BlockIsCompensationRelevant(fBlock, compensationContext.ObjectsToCompensate))
                {
                    continue;
                }

                // When the context does not ask for verification, the match check always passes
                // and only a missing new signature skips the block.
                if (!newBlockSignatures.TryGetValue(fBlock, out var newSignatureEntry) ||
                    !VerifyMatchOfStoredBlockSignatureWithNewlyCalculatedViaOldWayIfNeeded(compensationContext.VerifyMatchOfNewlyCalculatedOldSignaturesWithStoredBlockSignature, fBlock, oldBlockEntry.Value))
                {
                    continue;
                }

                if (CompensateSignaturesOfBlockIfChanged(compensationContext.FunctionalSignatureTypesToCompensate,
                    compensationContext.NewFunctionalSignatureVersion,
                    fBlock,
                    oldBlockEntry,
                    newSignatureEntry,
                    out IFunctionalSignatureCompensation functionalSignatureCompensation))
                {
                    // Original values are stored and the compensation saved only when at least one
                    // signature type really changed.
                    StoreRelevantOriginalSignaturesForFutureComparison(functionalSignatureCompensation, oldBlockEntry.Value);
                    functionalSignatureCompensation.Save(true);
                    wasCompensatedDuringComparisonProcess = true;
                }
            }

            return wasCompensatedDuringComparisonProcess;
        }

        private bool CompensateSignaturesOfBlockIfChanged(IEnumerable<FunctionalSignatureType> functionalSignatureTypesToCompensate,
                                                          FunctionalSignatureVersion functionalSignatureVersionToCompensate,
                                                          IFBlock fBlock,
                                                          KeyValuePair<IFBlock, IDictionary<FunctionalSignatureType, uint>> oldBlockEntry,
                                                          IDictionary<FunctionalSignatureType, uint> newSignatureEntry,
                                                          out IFunctionalSignatureCompensation functionalSignatureCompensation)
        {
            // The compensation object is obtained or created even when no value ends up being
            // written, so the block may carry an empty one.
            functionalSignatureCompensation = fBlock.GetSupplement<IBlockSignatureSupplementInternal>().GetOrCreateFunctionalSignatureCompensation();

            bool isThereCompensationForBlock = false;

            foreach (var functionalSignatureType in functionalSignatureTypesToCompensate)
            {
                uint compensationValue = CalculateCompensationValue(oldBlockEntry.Value, newSignatureEntry, functionalSignatureType);

                if (compensationValue != 0)
                {
                    // Each version has its own value table, so a compensation for one version
                    // never overwrites values kept for another.
                    GetOrCreateVersionedCompensationValues(functionalSignatureCompensation, functionalSignatureVersionToCompensate)[FunctionalSignatureTypeMapper.MapSignatureType(functionalSignatureType)] = compensationValue;
                    isThereCompensationForBlock = true;
                }
            }

            return isThereCompensationForBlock;
        }

        private void StoreRelevantOriginalSignaturesForFutureComparison(IFunctionalSignatureCompensation functionalSignatureCompensation,
                                                                        IDictionary<FunctionalSignatureType, uint> originalSignatures)
        {
            foreach (var functionalSignatureTypeToCompensate in m_SignatureToStoreAsOriginalValuesOnCompensatedBlocks)
            {
                // A type missing from the old signatures counts as 0 and is therefore not stored.
                var originalSignatureValue = (uint)(originalSignatures.ContainsKey(functionalSignatureTypeToCompensate) ? originalSignatures[functionalSignatureTypeToCompensate] : 0);

                if (originalSignatureValue != 0)
                {
                    functionalSignatureCompensation.FunctionalSignatureOriginalSignatureValues[FunctionalSignatureTypeMapper.MapSignatureType(functionalSignatureTypeToCompensate)] = originalSignatureValue;
                }
            }
        }

        private IDictionary<FSignatureType, uint> GetOrCreateVersionedCompensationValues(IFunctionalSignatureCompensation functionalSignatureCompensation,
                                                                                        FunctionalSignatureVersion functionalSignatureVersion)
        {
            // Creates the per-version table on first use so the caller can index into it directly.
            if (!functionalSignatureCompensation.FunctionalSignatureCompensationValues.ContainsKey(functionalSignatureVersion))
            {
                functionalSignatureCompensation.FunctionalSignatureCompensationValues.Add(functionalSignatureVersion,
                                                                                          new Dictionary<FSignatureType, uint>());
            }

            return functionalSignatureCompensation.FunctionalSignatureCompensationValues[functionalSignatureVersion];
        }

        private bool IsCompensableBlocktype(IFBlock fBlock)
        {
            return fBlock.HasBlockExtension && fBlock.FBlockExtension.Origin == BlockOrigin.UserCodeBlock;
        }

        private bool VerifyMatchOfStoredBlockSignatureWithNewlyCalculatedViaOldWayIfNeeded(bool verifyMatch, IFBlock fBlock, IDictionary<FunctionalSignatureType, uint> oldValues)
        {
            return !verifyMatch || VerifyMatchOfStoredBlockSignatureWithNewlyCalculatedViaOldWay(fBlock, oldValues);
        }

        /// <summary>
        /// This method rechecks whether the stored functional signature on the block perfectly fits the newly calculated functional signature obtained by using the old calculation method  
        /// (i.e. the sum of all functional signature types is used as functional signature). 
        /// 
        /// The methode protects us from an scenario where a user activates the failsafe setting [FailsafeDevSetting.CompensateToV6_FullFunctionalSignature] 
        /// and modifies a fc from a DB library. In this case the fc of the DB library is compensated on the first compile run with a functional signature made of the sum of all components.
        /// During the second compile run the DB library fc is compensated as well but is assigned with the initial function signature version and no longer with the sum of saved functional signature types.
        /// 
        /// One might think the functional signature of the block should reflect the sum of all functional signature types since the failsafe setting is still activated. As a result the 
        /// compensation could be skipped in the first place since the block seems to have the required compensation already.
        /// This methods protects us from such false decisions and secures downward compatibility: 
        /// 
        /// If the new calculated signature value via the sum way perfectly fits the stored signature we consider the block to be already compensated.
        /// </summary>
        /// <param name="fBlock"></param>
        /// <param name="oldValues"></param>
        /// <returns></returns>
        private bool VerifyMatchOfStoredBlockSignatureWithNewlyCalculatedViaOldWay(IFBlock fBlock, IDictionary<FunctionalSignatureType, uint> oldValues)
        {
            // Plain source blocks are compared by their source code signature, all other blocks by
            // their block signature.
            FunctionalSignatureType functionalSignatureTypeToCompare = fBlock.HasBlockExtension && fBlock.FBlockExtension is IFPlainSourceBlock
                ? FunctionalSignatureType.SourceCode
                : FunctionalSignatureType.Block;

            // Single throws if the chosen type is missing from the old values, so every compared
            // block must have that entry.
            return oldValues.Single(t => t.Key == functionalSignatureTypeToCompare).Value == fBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value;
        }

        private uint CalculateCompensationValue(IDictionary<FunctionalSignatureType, uint> oldValues, IDictionary<FunctionalSignatureType, uint> newValues, FunctionalSignatureType functionalSignatureTypeToCompensate)
        {
            uint compensationValue = 0;

            uint oldSignatureValue = (uint)(oldValues.ContainsKey(functionalSignatureTypeToCompensate) ? oldValues[functionalSignatureTypeToCompensate] : 0);
            uint newSignatureValue = (uint)(newValues.ContainsKey(functionalSignatureTypeToCompensate) ? newValues[functionalSignatureTypeToCompensate] : 0);

            // An old value of 0 means the type had nothing to sign, so no compensation is
            // produced; equal values need none either.
            if (oldSignatureValue != 0 && oldSignatureValue != newSignatureValue)
            {
                // The XOR gives the difference that maps the new value back to the old one: old
                // 0x0000ABCD and new 0x00001234 give 0x0000B9F9, and new ^ 0x0000B9F9 =
                // 0x0000ABCD.
                compensationValue = oldSignatureValue ^ newSignatureValue;
            }

            return compensationValue;
        }

        private IDictionary<IFBlock, IDictionary<FunctionalSignatureType, uint>> CalculateBlockSignatures(IFCpu fCpu, FunctionalSignatureVersion functionalSignatureVersion)
        {
            // The same plain signature object serves for both versions; only the version passed to
            // GetInternalBlockSignatures changes the result.
            var planeSignature = m_FunctionalSignatureFactory.CreatePlainFunctionalSignatureForConvert(fCpu, null);
            return ((IGranularPlainFunctionalSignature)planeSignature).GetInternalBlockSignatures(functionalSignatureVersion);
        }

        private bool BlockIsCompensationRelevant(IFBlock fBlock, HashSet<IFObject> objectsToCompensate)
        {
            // it should be the expectation that fBlock is contained in the list of objectsToCompensate!
            return objectsToCompensate == null || objectsToCompensate.Contains(fBlock);
        }
    }
}
