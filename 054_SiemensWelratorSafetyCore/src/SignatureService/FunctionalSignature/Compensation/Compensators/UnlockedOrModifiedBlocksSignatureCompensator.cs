/*
 * For each block in a modified-block context, decides whether its stored compensation record still
 * holds, then updates it or drops it. Compensate reads the original element and block type
 * signatures that the KHP storer recorded. A record still pending is checked against block
 * signatures recalculated for its recorded version or the V1/V2 counterpart, then turned into an
 * XOR compensation value. A record no longer pending is removed once the newly calculated
 * signature differs from the stored one. Old-version signatures are cached per version on this
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Compensators
{
    /// <summary>
    /// Defines a calculated block signature compensator for unlocked or modified KHP blocks
    /// </summary>
    internal class UnlockedOrModifiedBlocksSignatureCompensator : ISignatureCompensator
    {
        private readonly IFunctionalSignatureFactory m_FunctionalSignatureFactory;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;
        /// <summary>
        /// Cache of recalculated block signatures, keyed first by version, then by block, then by
        /// signature type. It is filled lazily by GetOldBlockSignatures and never cleared, so one
        /// instance reuses the first CPU's results for a given version.
        /// </summary>
        private readonly IDictionary<FunctionalSignatureVersion, IDictionary<IFBlock, IDictionary<FunctionalSignatureType, uint>>> m_OldBlockSignatures = new Dictionary<FunctionalSignatureVersion, IDictionary<IFBlock, IDictionary<FunctionalSignatureType, uint>>>();

        public UnlockedOrModifiedBlocksSignatureCompensator(IFunctionalSignatureFactory functionalSignatureFactory,
            IFailsafeDevSetting failsafeDevSetting)
        {
            m_FunctionalSignatureFactory = functionalSignatureFactory ?? throw new ArgumentNullException(nameof(functionalSignatureFactory));
            m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
        }

        /// <summary>
        /// Returns true when at least one block's compensation record was saved with new values or
        /// removed. A context that is not an IModifiedBlockCompensationContext is rejected with
        /// ArgumentException.
        /// </summary>
        public bool Compensate(ICompensationContext compensationContext)
        {
            bool atLeastOneBlockCompensated = false;


            IModifiedBlockCompensationContext modifiedBlockCompensationContext =
                compensationContext as IModifiedBlockCompensationContext;

            if (modifiedBlockCompensationContext == null)
            {
                throw new ArgumentException(
                    $"{nameof(UnlockedOrModifiedBlocksSignatureCompensator)} needs a compensationcontext of type {nameof(ModifiedBlockCompensationContext)}");
            }

            // All control characteristics should be checked except of block type signature changes

            foreach (IFBlock blockToCheck in modifiedBlockCompensationContext.ObjectsToCompensate.Cast<IFBlock>())
            {
                IBlockSignatureSupplementInternal blockSignatureSupplement =
                    blockToCheck.GetSupplement<IBlockSignatureSupplementInternal>();

                IFunctionalSignatureCompensation functionalSignatureCompensation =
                    blockSignatureSupplement.GetOrCreateFunctionalSignatureCompensation();

                // Absent stored values read as 0, and the later checks treat 0 as "nothing
                // recorded".
                uint elementSignatureFromFormerVersion =
                    GetOriginalSignatureValueFromBlockStore(functionalSignatureCompensation,
                        FSignatureType.ElementSignature);

                uint blockTypeSignatureFromFormerVersion =
                    GetOriginalSignatureValueFromBlockStore(functionalSignatureCompensation,
                        FSignatureType.BlockTypeSignature);

                // && binds tighter than ||, so a block qualifies when it is protected and
                // unlocked, or when it has any stored element signature at all.
                if (blockToCheck.IsUserKnowHowProtected && !blockToCheck.IsLocked || elementSignatureFromFormerVersion != 0)
                {
                    // A pending version means the storer captured values that are not yet turned
                    // into compensation values.
                    if (functionalSignatureCompensation.FunctionalSignatureCompensationNeededForVersion != FunctionalSignatureVersion.V0_NoCompensationNeeded)
                    {
                        // The current flag is passed in and returned unchanged when nothing
                        // happens, so this assignment keeps an earlier true.
                        atLeastOneBlockCompensated = CheckFirstEvtalinbleKhpBlockForCompensation(modifiedBlockCompensationContext,
                                blockToCheck, functionalSignatureCompensation, blockTypeSignatureFromFormerVersion,
                                elementSignatureFromFormerVersion, blockSignatureSupplement,
                                atLeastOneBlockCompensated);
                    }
                    else
                    {
                        // Data blocks are compared by element signature. Every other block is
                        // compared by block type signature.
                        if (blockToCheck is IFDataBlock)
                        {
                            atLeastOneBlockCompensated |=
                            ClearStorageIfNewModificationHasBeenDone(FSignatureType.ElementSignature,
                                modifiedBlockCompensationContext,
                                blockToCheck, functionalSignatureCompensation,
                                elementSignatureFromFormerVersion);
                        }
                        else
                        {
                            atLeastOneBlockCompensated |=
                            ClearStorageIfNewModificationHasBeenDone(FSignatureType.BlockTypeSignature,
                                modifiedBlockCompensationContext,
                                blockToCheck, functionalSignatureCompensation,
                                blockTypeSignatureFromFormerVersion);
                        }
                    }
                }
            }

            return atLeastOneBlockCompensated;
        }

        /// <summary>
        /// Removes the record and returns true only when a former value exists (non-zero), the
        /// context has a current value of that type for the block, and the two differ. A missing
        /// current value or a match leaves the record and returns false.
        /// </summary>
        private bool ClearStorageIfNewModificationHasBeenDone(
            FSignatureType relevantSignatureType,
            IModifiedBlockCompensationContext modifiedBlockCompensationContext,
            IFBlock blockToCheck, IFunctionalSignatureCompensation functionalSignatureCompensation,
            uint signatureFromFormerVersion)
        {
            if (signatureFromFormerVersion != 0)
            {
                uint signatureValueOfNewFunctionalSignatureVersion;
                if (modifiedBlockCompensationContext.CalculatedCurrentSignatures[blockToCheck].TryGetValue(
                    relevantSignatureType,
                    out signatureValueOfNewFunctionalSignatureVersion))
                {
                    if (signatureValueOfNewFunctionalSignatureVersion != signatureFromFormerVersion)
                    {
                        //blockSignature changed, but KHP blocks recalculation is done on block save
                        //we can't trust in availability in compensation version anymore
                        functionalSignatureCompensation.Remove();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Locked blocks and blocks without a current element signature are skipped. Otherwise the
        /// record is removed when the stored block type signature matches no recalculated version,
        /// or when the element signatures agree. It is turned into a compensation value when they
        /// differ.
        /// </summary>
        private bool CheckFirstEvtalinbleKhpBlockForCompensation(IModifiedBlockCompensationContext modifiedBlockCompensationContext,
            IFBlock blockToCheck, IFunctionalSignatureCompensation functionalSignatureCompensation, uint blockTypeSignatureFromFormerVersion, uint elementSignatureFromFormerVersion,
            IBlockSignatureSupplementInternal blockSignatureSupplement, bool atLeastOneBlockCompensated)
        {
            if (!blockToCheck.IsLocked)
            {
                uint signatureValueOfNewFunctionalSignatureVersion;
                if (modifiedBlockCompensationContext.CalculatedCurrentSignatures[blockToCheck].TryGetValue(FSignatureType.ElementSignature,
                    out signatureValueOfNewFunctionalSignatureVersion))
                {
                    if (!CheckForValidConversionOfKhpBlock(modifiedBlockCompensationContext,
                        blockToCheck, functionalSignatureCompensation, blockTypeSignatureFromFormerVersion))
                    {
                        functionalSignatureCompensation.Remove();
                        atLeastOneBlockCompensated = true;
                    }
                    else
                    {
                        // The compensation value is the XOR of the stored and current element
                        // signatures. For example, 0x0F ^ 0x0A gives 0x05, while equal values give
                        // 0 and fall to the removal branch.
                        uint originalElementSignature = elementSignatureFromFormerVersion ^ signatureValueOfNewFunctionalSignatureVersion;
                        if (originalElementSignature != 0)
                        {
                            //Build compensation values
                            GetOrCreateVersionedCompensationValues(functionalSignatureCompensation,
                                FSignatureCalculationVersion.CurrentVersion)[FSignatureType.ElementSignature] =
                                originalElementSignature;
                            // The block's functional signature is set back to the block type
                            // signature captured by the storer.
                            blockSignatureSupplement.FunctionalSignature.Value = blockTypeSignatureFromFormerVersion;

                            // Resetting to V0 marks the record as done, so later runs take the
                            // non-pending branch in Compensate.
                            functionalSignatureCompensation.FunctionalSignatureCompensationNeededForVersion = FunctionalSignatureVersion.V0_NoCompensationNeeded;
                            functionalSignatureCompensation.Save(true);
                            atLeastOneBlockCompensated = true;
                        }
                        else
                        {
                            functionalSignatureCompensation.Remove();
                            atLeastOneBlockCompensated = true;
                        }
                    }
                }
            }
            return atLeastOneBlockCompensated;
        }

        /// <summary>
        /// Accepts the stored block type signature if it equals the block signature recalculated
        /// for the recorded version. Failing that, it tries the other of V1 and V2. Any other
        /// recorded version gets only the first check.
        /// </summary>
        private bool CheckForValidConversionOfKhpBlock(IModifiedBlockCompensationContext modifiedBlockCompensationContext,
            IFBlock blockToCheck, IFunctionalSignatureCompensation functionalSignatureCompensation,
            uint blockTypeSignatureFromFormerVersion)
        {
            // First Version with KHP blocks compensation needs to be checked (signature has to retype)
            if (GetRecalculatedSignature(modifiedBlockCompensationContext.FCpu, blockToCheck,
                functionalSignatureCompensation.FunctionalSignatureCompensationNeededForVersion, FunctionalSignatureType.BlockSignature) == blockTypeSignatureFromFormerVersion)
            {
                return true;
            }

            FunctionalSignatureVersion versionToCalculate = FunctionalSignatureVersion.V0_NoCompensationNeeded;
            if (functionalSignatureCompensation.FunctionalSignatureCompensationNeededForVersion == FunctionalSignatureVersion.V2_RedundantFailsafeDeviceType)
            {
                versionToCalculate = FunctionalSignatureVersion.V1_LegacyAndValid;
            }

            if (functionalSignatureCompensation.FunctionalSignatureCompensationNeededForVersion == FunctionalSignatureVersion.V1_LegacyAndValid)
            {
                versionToCalculate = FunctionalSignatureVersion.V2_RedundantFailsafeDeviceType;
            }

            // Previous version should be checked
            if (versionToCalculate != FunctionalSignatureVersion.V0_NoCompensationNeeded)
            {
                if (GetRecalculatedSignature(modifiedBlockCompensationContext.FCpu, blockToCheck,
                    versionToCalculate, FunctionalSignatureType.BlockSignature) == blockTypeSignatureFromFormerVersion)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Recalculates both element and block signatures for the version and picks the requested
        /// one. If the block is missing from that version's table, the dictionary is empty and
        /// Single throws InvalidOperationException.
        /// </summary>
        private uint GetRecalculatedSignature(IFCpu cpu, IFBlock blockToCheck, FunctionalSignatureVersion versionToCalculate, FunctionalSignatureType requestedFunctionalSignatureType)
        {
            return CalculateAndGetOldVersionedSignature(cpu, blockToCheck, versionToCalculate,
                new[] { FunctionalSignatureType.ElementSignature, FunctionalSignatureType.BlockSignature })
                .Single(t => t.Key == requestedFunctionalSignatureType).Value;
        }

        private uint GetOriginalSignatureValueFromBlockStore(IFunctionalSignatureCompensation functionalSignatureCompensation, FSignatureType fSignatureType)
        {
            if (!functionalSignatureCompensation.FunctionalSignatureOriginalSignatureValues.ContainsKey(fSignatureType))
            {
                return 0;
            }

            return functionalSignatureCompensation.FunctionalSignatureOriginalSignatureValues[fSignatureType];
        }

        /// <summary>
        /// Builds a version's complete block signature table once, through a plain functional
        /// signature created for the CPU. Later calls for the same version return the cached table.
        /// </summary>
        private IDictionary<IFBlock, IDictionary<FunctionalSignatureType, uint>> GetOldBlockSignatures(IFCpu fCpu, FunctionalSignatureVersion oldFunctionalSignatureVersion)
        {
            if (!m_OldBlockSignatures.ContainsKey(oldFunctionalSignatureVersion))
            {
                // The explicit cast throws InvalidCastException if the factory's result does not
                // implement IGranularPlainFunctionalSignature.
                var internalCompensator = (IGranularPlainFunctionalSignature)m_FunctionalSignatureFactory.CreatePlainFunctionalSignature(fCpu, null);
                m_OldBlockSignatures.Add(oldFunctionalSignatureVersion, internalCompensator.GetInternalBlockSignatures(oldFunctionalSignatureVersion));
            }

            return m_OldBlockSignatures[oldFunctionalSignatureVersion];
        }

        /// <summary>
        /// Returns an empty dictionary when the block has no entry for that version. A requested
        /// type missing from the block's entry becomes 0 before adaptation.
        /// </summary>
        private IDictionary<FunctionalSignatureType, uint> CalculateAndGetOldVersionedSignature(IFCpu fCpu, IFBlock fBlock, FunctionalSignatureVersion oldFunctionalSignatureVersion,
            IEnumerable<FunctionalSignatureType> signatureTypes)
        {
            var completeOldBlockSignatures = GetOldBlockSignatures(fCpu, oldFunctionalSignatureVersion);

            IDictionary<FunctionalSignatureType, uint> oldBlockSignatures = new Dictionary<FunctionalSignatureType, uint>();
            if (completeOldBlockSignatures.ContainsKey(fBlock))
            {
                foreach (FunctionalSignatureType signatureType in signatureTypes)
                {
                    uint oldBlockSignatureValue = completeOldBlockSignatures[fBlock].ContainsKey(signatureType) ? completeOldBlockSignatures[fBlock][signatureType] : 0;
                    oldBlockSignatureValue = AdaptOldBlockSignature(signatureType, oldBlockSignatureValue);
                    oldBlockSignatures.Add(signatureType, oldBlockSignatureValue);
                }
            }
            return oldBlockSignatures;
        }

        /// <summary>
        /// While the developer setting RemoveBlockExtensionFromElementSignatureInV02 is active,
        /// block signatures are raised by 127 before comparison. Element signatures pass through
        /// unchanged.
        /// </summary>
        private uint AdaptOldBlockSignature(FunctionalSignatureType functionalSignatureType, uint signatureValue)
        {
            if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.RemoveBlockExtensionFromElementSignatureInV02))
            {
                if (functionalSignatureType == FunctionalSignatureType.BlockSignature)
                {
                    return signatureValue += 127;
                }
            }

            return signatureValue;
        }

        /// <summary>
        /// Creates the per-version inner dictionary on first use, so callers can assign into it
        /// directly.
        /// </summary>
        private IDictionary<FSignatureType, uint> GetOrCreateVersionedCompensationValues(IFunctionalSignatureCompensation functionalSignatureCompensation, FunctionalSignatureVersion functionalSignatureVersion)
        {
            if (!functionalSignatureCompensation.FunctionalSignatureCompensationValues.ContainsKey(functionalSignatureVersion))
            {
                functionalSignatureCompensation.FunctionalSignatureCompensationValues.Add(functionalSignatureVersion, new Dictionary<FSignatureType, uint>());
            }

            return functionalSignatureCompensation.FunctionalSignatureCompensationValues[functionalSignatureVersion];
        }
    }
}
