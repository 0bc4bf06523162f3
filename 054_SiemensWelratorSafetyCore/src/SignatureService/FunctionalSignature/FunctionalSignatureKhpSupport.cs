/*
 * Keeps the KHP functional signatures stored on F-block signature supplements in step between a
 * plain source block and its coded block. Every lookup goes through the injected factory, which
 * turns an IFBlock into its IBlockSignatureSupplementInternal. Two checks compare the plain and
 * coded KHP signatures. A conversion routine walks the CPU's user KHP plain blocks and rebuilds
 * each plain signature in version V3. It then copies the new external-reference values onto the
 * coded block's signature, so that the two checks can still agree afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
	internal class FunctionalSignatureKhpSupport : IFunctionalSignatureKhpSupport
	{
		/// <summary>
		/// Source of the signature supplement for every block this class reads or changes.
		/// </summary>
		private readonly ISupplementCachingFailsafeObjectFactory m_FailsafeObjectFactory;


        public FunctionalSignatureKhpSupport(ISupplementCachingFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// Throws only when the collection itself is null. For each block in turn, its KHP
        /// signature is removed if one is present, and blocks without one are passed over.
        /// </summary>
        public void InvalidateKnowHowInformation(IEnumerable<IFBlock> fBlocks)
		{
		    if (fBlocks == null)
		    {
		        throw new ArgumentNullException("fBlocks");
		    }

		    foreach (IFBlock fBlock in fBlocks)
		    {
		        RemoveKhpFunctionalSignature(GetFunctionalSignatureBlock(fBlock));
		    }
		}

	    /// <summary>
	    /// Returns false, rather than throwing, when there is no coded block or when either block
	    /// has no KHP signature.
	    /// </summary>
	    public bool IsConsistentForUserKnowHowProtection(IFPlainSourceBlock fPlainSourceBlock, IDiverseModuleBitAddresses diverseModuleBitAddresses)
		{
		    if (fPlainSourceBlock == null)
		    {
		        throw new ArgumentNullException("fPlainSourceBlock");
		    }

		    if (diverseModuleBitAddresses == null)
		    {
		        throw new ArgumentNullException("diverseModuleBitAddresses");
		    }
            
		    if (!fPlainSourceBlock.HasCodedBlock)
		    {
		        return false;
		    }
		    
		    IBlockSignatureSupplementInternal fPlainSourceBlockFunctionalSignature = GetFunctionalSignatureBlock(fPlainSourceBlock.FBlock);
		    IKnowHowProtectedFunctionalSignature plainKhpSignature;
		    IKnowHowProtectedFunctionalSignature codedPersistedKhpSignature;

            // Takes the stored ExternalReferencesSystemSignature from the coded block's KHP
            // signature. It compares that with the value recalculated from the plain block's KHP
            // signature, using the given bit addresses and null as the second argument. The &&
            // chain stops at the first missing signature, so the comparison only runs when both
            // were found.
            return GetFunctionalSignatureBlock(fPlainSourceBlock.CodedBlock.FBlock).TryGetKnowHowProtectedFunctionalSignature(out plainKhpSignature) &&
		           fPlainSourceBlockFunctionalSignature.TryGetKnowHowProtectedFunctionalSignature(out codedPersistedKhpSignature) &&
		           plainKhpSignature.Data.ExternalReferencesSystemSignature == codedPersistedKhpSignature.GetRecalculatedExternalReferencesSystemSignature(diverseModuleBitAddresses, null);
		}

        /// <summary>
        /// Needs no bit addresses: it checks only that the coded data equals the plain data once
        /// the plain block signature includes its external references.
        /// </summary>
        public bool IsPlainCodedConsistentForUserKnowHowProtection(IFPlainSourceBlock plainSourceBlock)
        {
            if (plainSourceBlock == null)
            {
                throw new ArgumentNullException("plainSourceBlock");
            }

            if (!plainSourceBlock.HasCodedBlock)
            {
                return false;
            }

            IBlockSignatureSupplementInternal plainBlockFunctionalSignature = GetFunctionalSignatureBlock(plainSourceBlock.FBlock);
            IBlockSignatureSupplementInternal codedBlockFunctionalSignature = GetFunctionalSignatureBlock(plainSourceBlock.CodedBlock.FBlock);
            IKnowHowProtectedFunctionalSignature plainKhpSignature;
            IKnowHowProtectedFunctionalSignature codedKhpSignature;

            if (!plainBlockFunctionalSignature.TryGetKnowHowProtectedFunctionalSignature(out plainKhpSignature) ||
                !codedBlockFunctionalSignature.TryGetKnowHowProtectedFunctionalSignature(out codedKhpSignature))
            {
                return false;
            }

            // Example: plain SystemSignatureOfBlock 100 and ExternalReferencesSystemSignature 20
            // must match coded data holding 120. The sum is applied to the Clone result, not to
            // plainKhpSignature.Data.
            IKnowHowProtectedFunctionalSignatureData plainKhpSignatureData = plainKhpSignature.Data.Clone();
            plainKhpSignatureData.SystemSignatureOfBlock += plainKhpSignatureData.ExternalReferencesSystemSignature;

            return codedKhpSignature.Data.Equals(plainKhpSignatureData);
        }

        /// <summary>
        /// Throws on a null CPU. Blocks that fail any skip test keep their data unchanged. A block
        /// whose recalculation disagrees with its stored value loses its plain KHP signature and is
        /// not rebuilt.
        /// </summary>
        public void UpdateKhpConsistencyPersistenceToLatestVersionOnConvert(IFCpu fCpu,
            KnowHowProtectedFunctionalSignatureDataVersion fromVersion)
		{
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

		    IDiverseModuleBitAddresses diverseModuleBitAddresses = null;

            foreach (IFPlainSourceBlock fPlainBlock in
                fCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFPlainSourceBlock>().
                    Where(t => t.IsPlainCodeBlockUserKnowHowProtected))
            {
                // Filled on the first matching block and reused afterwards, so the CPU is never
                // asked when no block is user know-how protected.
                diverseModuleBitAddresses = diverseModuleBitAddresses ?? fCpu.DetermineDiverseModuleBitAddresses();
                IBlockSignatureSupplementInternal plainBlockFunctionalSignature = GetFunctionalSignatureBlock(fPlainBlock.FBlock);
                IKnowHowProtectedFunctionalSignature plainKhpSignature;

                // Skips blocks whose plain and coded data already disagree, blocks with no plain
                // signature, and blocks whose data version is V3 or higher, compared as ushort
                // values.
                if (!IsPlainCodedConsistentForUserKnowHowProtection(fPlainBlock) ||
                    !plainBlockFunctionalSignature.TryGetKnowHowProtectedFunctionalSignature(out plainKhpSignature) ||
                    (ushort)plainKhpSignature.Data.Version >= (ushort)KnowHowProtectedFunctionalSignatureDataVersion.V3)
                {
                    continue;
                }

                // Must come before the recalculation below, so that the recalculation runs under
                // the settings for fromVersion.
                plainKhpSignature.ReconfigureFalseVersionAssumption(fromVersion);

                IKnowHowProtectedFunctionalSignatureData copyData = plainKhpSignature.Data.Clone();
                copyData.Version = KnowHowProtectedFunctionalSignatureDataVersion.V3;

                uint recalculatedExternalReferencesSystemSignatureFromVersion =
                    plainKhpSignature.GetRecalculatedExternalReferencesSystemSignature(diverseModuleBitAddresses, null);

                // The old signature is removed before the check. This means the mismatch branch
                // leaves the block with no plain KHP signature.
                plainKhpSignature.Remove();

                if (recalculatedExternalReferencesSystemSignatureFromVersion !=
                    copyData.ExternalReferencesSystemSignature)
                {
                    // as there was something going wrong on former conversions the diagnostic data cannot be
                    // recreated, thus the KHP signature cannot be migrated.
                    continue;
                }

                // Only reached when the recalculated value equals the stored one.
                plainKhpSignature =
                    RecreateKnowHowProtectedFunctionalSignatureWithExternalReferencesInLatestVersion(
                        plainBlockFunctionalSignature, copyData, diverseModuleBitAddresses);

                // Runs after the plain signature is rebuilt because it copies that signature's new
                // values.
                UpdateExternalReferenceSystemSignatureOnCodedInLatestVersion(fPlainBlock, plainKhpSignature);
            }
		}

        /// <summary>
        /// Folds the external references into the block value, lets the update recompute them under
        /// V3, then takes the new value back out. Example: block 100, external 20 gives 120. If the
        /// update sets external to 25, the block becomes 95, and block plus external stays 120.
        /// </summary>
        private IKnowHowProtectedFunctionalSignature RecreateKnowHowProtectedFunctionalSignatureWithExternalReferencesInLatestVersion(IBlockSignatureSupplementInternal functionalSignatureBlock,
            IKnowHowProtectedFunctionalSignatureData copyDataLatestVersion,
            IDiverseModuleBitAddresses diverseModuleBitAddresses)
        {
            copyDataLatestVersion.SystemSignatureOfBlock += copyDataLatestVersion.ExternalReferencesSystemSignature;

		    IKnowHowProtectedFunctionalSignature plainKhpSignature = functionalSignatureBlock.GetOrCreateKnowHowProtectedFunctionalSignature();
		    plainKhpSignature.Data = copyDataLatestVersion;
		    plainKhpSignature.UpdateRecalculatedExternalReferencesSystemSignatureWithDebug(diverseModuleBitAddresses);
            plainKhpSignature.Data.SystemSignatureOfBlock -= plainKhpSignature.Data.ExternalReferencesSystemSignature;

            return plainKhpSignature;
        }

        /// <summary>
        /// Leaves the coded SystemSignatureOfBlock as it is. Since the plain block plus external
        /// sum is kept, the equality in IsPlainCodedConsistentForUserKnowHowProtection still
        /// compares against the same sum.
        /// </summary>
        private void UpdateExternalReferenceSystemSignatureOnCodedInLatestVersion(IFPlainSourceBlock khpFBlock,
		    IKnowHowProtectedFunctionalSignature plainKnowHowProtectedFunctionalSignature)
        {
            IKnowHowProtectedFunctionalSignature codedKhpSignature;
            if (khpFBlock.HasCodedBlock &&
                GetFunctionalSignatureBlock(khpFBlock.CodedBlock.FBlock).TryGetKnowHowProtectedFunctionalSignature(out codedKhpSignature))
            {
                IKnowHowProtectedFunctionalSignatureData copyData = codedKhpSignature.Data.Clone();
                copyData.Version = KnowHowProtectedFunctionalSignatureDataVersion.V3;
                copyData.ReferenceSystemSignatureImpactDebugString =
                    plainKnowHowProtectedFunctionalSignature.Data.ReferenceSystemSignatureImpactDebugString;
                copyData.ExternalReferencesSystemSignature =
                    plainKnowHowProtectedFunctionalSignature.Data.ExternalReferencesSystemSignature;
                codedKhpSignature.Data = copyData;
            }
        }

        /// <summary>
        /// The factory is asked again on every call. No supplement is held in this class.
        /// </summary>
        private IBlockSignatureSupplementInternal GetFunctionalSignatureBlock(IFBlock fBlock)
		{
		    return m_FailsafeObjectFactory.Create<IBlockSignatureSupplementInternal>(fBlock);
		}

		/// <summary>
		/// Does nothing when the supplement has no KHP signature.
		/// </summary>
		private void RemoveKhpFunctionalSignature(IBlockSignatureSupplementInternal blockToProtect)
		{
			IKnowHowProtectedFunctionalSignature functionalSignature;
			if (blockToProtect.TryGetKnowHowProtectedFunctionalSignature(out functionalSignature))
			{
				functionalSignature.Remove();
			}
		}
	}
}
