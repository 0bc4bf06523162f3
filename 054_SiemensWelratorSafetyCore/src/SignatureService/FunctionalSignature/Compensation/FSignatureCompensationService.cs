using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Compensators;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Factory;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation
{
    /// <summary>
    /// Service for managing compensation of signatures
    /// </summary>
    internal class FSignatureCompensationService : IFSignatureCompensationService
    {
        /// <summary>
        /// The Compensator Factory
        /// </summary>
        private readonly ICompensatorFactory m_CompensatorFactory;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="compensatorFactory">Compensator Factory</param>
        public FSignatureCompensationService(ICompensatorFactory compensatorFactory)
        {
            // The factory is not checked for null; a null factory fails only when a method is
            // called.
            m_CompensatorFactory = compensatorFactory;
        }

        /// <summary>
        /// Computes the signatures to verify, if the target uses FS functions with different functional signatures
        /// </summary>
        /// <param name="fCpu">The FCpu</param>
        /// <param name="compensationTarget">Target Element for compensation of signatures</param>
        /// <param name="oldFunctionalSignatureVersion">The old functional signature version number</param>
        /// <param name="newFunctionalSignatureVersion">The new functional signature version number</param>
        /// <param name="functionalSignatureTypesToCompensate">Specifies the types of signatures that should be compensated</param>
        /// <returns>If compensation was successful</returns>
        public bool CompensateSignatures(IFCpu fCpu, CompensationTarget compensationTarget, FunctionalSignatureVersion oldFunctionalSignatureVersion, FunctionalSignatureVersion newFunctionalSignatureVersion, IEnumerable<FunctionalSignatureType> functionalSignatureTypesToCompensate, bool verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne)
        {
            // Which compensator is used depends on the CPU and the compensation target.
            var compensator = m_CompensatorFactory.GetCompensator(fCpu, compensationTarget);
            // The last context argument is passed as null here, unlike the modified block path,
            // which uses its own context type.
            var context = CompensationContext.CreateNew(fCpu, oldFunctionalSignatureVersion, newFunctionalSignatureVersion, functionalSignatureTypesToCompensate, verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne, null);
            return compensator.Compensate(context);
        }

        /// <summary>
        /// Stores the KHP infos to the configured set of blocks
        /// </summary>
        /// <param name="fCpu">The FCpu</param>
        /// <param name="oldFunctionalSignatureVersion">The old functional signature Version</param>
        /// <returns>If calculation was successful</returns>
        public bool StoreCompensationInformationToKhpBlocks(IFCpu fCpu, FunctionalSignatureVersion oldFunctionalSignatureVersion)
        {
            var khpBlocksCompensationInfoStorer = m_CompensatorFactory.CreateKhpBlocksCompensationInformationStorer();
            // Only blocks whose stored know-how info is consistent are updated. The result is
            // always true; failures show up only as exceptions.
            khpBlocksCompensationInfoStorer.StoreKhpInfoAtRelevantBlocks(fCpu, oldFunctionalSignatureVersion, block => block.KhpStoreConsistent);
            return true;
        }

        /// <summary>
        /// Computes the signatures to verify, if the given plain blocks might have been affected by a set of locked knowHow and thus might be equipped with compensation information.
        /// </summary>
        /// <param name="fCpu">The FCpu</param>
        /// <param name="blocksToCheckForCompensationWithSignatures">The StoredOldElementSignature of all (plain) blocks, that should be checked for compensation information</param>
        /// <returns>If computation was successful</returns>
        public bool CheckForAdaptationOfBlocksSignatureCompensation(IFCpu fCpu, IDictionary<IFObject, IDictionary<FSignatureType, uint>> blocksToCheckForCompensationWithSignatures)
        {
            // This always uses the unlocked or modified plain blocks compensator, whatever the
            // blocks passed in.
            var compensator = m_CompensatorFactory.GetCompensator(fCpu, CompensationTarget.UnlockedOrModifiedPlainBlocks);
            // Each block comes with the signatures stored for it, keyed by signature type, against
            // which its compensation is checked.
            var context = ModifiedBlockCompensationContext.CreateNew(fCpu, blocksToCheckForCompensationWithSignatures);
            return compensator.Compensate(context);
        }
    }
}
