/*
 * Implements the plain functional signature service as a no-op: each member does nothing, returns
 * a fixed answer or builds a result from zeros. Calculation and persistence report success, both
 * know-how protection consistency checks report not consistent, and the two calculation methods
 * return data objects built from zero arguments. No state is kept, so the members may be called in
 * any order and any number of times.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.PostCompile
{
    using Siemens.Welrator.Hwcn;
    using Siemens.Welrator.Safety.Compiler.Plus.PostCompile.PlainCode;
    using Siemens.Welrator.Safety.Core.Logging;
    using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.RetainedSystemSignaturesDatabase;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.SignatureCalculation;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using Siemens.Welrator.Safety.Interface.TreeBuilder;
    using System.Collections.Generic;

    internal class DisabledPlainFunctionalSignature : IPlainFunctionalSignatureService
    {
        /// <summary>
        /// Returns true without calculating or persisting anything, so a caller that gates on this
        /// result carries on as if the step succeeded.
        /// </summary>
        public bool CalculatePlainFunctionalSignaturesAndPersist(IFCpu cpu, IEnumerable<IPlainTree> plainTrees)
        {
            return true;
        }

        public void CalculatePlainSystemSignatures(IFCpu cpu)
        {
        }

        public void UpdatePlainSystemSignature(IFCpu cpu)
        {
        }

        public void StoreKnowHowInformation(IFCpu cpu, IEnumerable<IPlainTree> plainTrees, IEnumerable<IFBlock> fBlocks)
        {
        }

        public void InvalidateKnowHowInformation(IEnumerable<IFBlock> fBlocks)
        {
        }

        public void CleanupPlainCompilerCacheData(IFCpu cpu)
        {
        }

        /// <summary>
        /// Always answers false, so every block asked about counts as not consistent for user
        /// know-how protection; the diverse module bit addresses are ignored.
        /// </summary>
        public bool IsConsistentForUserKnowHowProtection(IFPlainSourceBlock fPlainSourceBlock, IDiverseModuleBitAddresses coverCacheDiverseModuleBitAddresses)
        {
            return false;
        }

        public bool IsPlainCodedConsistentForUserKnowHowProtection(IFPlainSourceBlock plainSourceBlock)
        {
            return false;
        }

        public void UpdateKhpConsistencyPersistenceOnConvert(IFCpu block, KnowHowProtectedFunctionalSignatureDataVersion fromVersion)
        {
        }

        /// <summary>
        /// The requested signature version, V4 by default, is ignored; the result is built from six
        /// zero values and a new empty dictionary, so it maps no blocks to signatures.
        /// </summary>
        public IFunctionalSignaturesBlockData<uint> CalculateBlockSignatures(IFCpu cpu, FunctionalSignatureVersion functionalSignatureVersion = FunctionalSignatureVersion.V4)
        {
            return new Core.SignatureService.FunctionalSignature.FunctionalSignaturesBlockData<uint>(0, 0, 0, 0, 0, 0, new Dictionary<IFBlock, uint>());
        }

        public void CompensateBlockSignatures(
            IFCpu fCpu,
            FunctionalSignatureVersion oldFunctionalSignatureVersion,
            FunctionalSignatureVersion newFunctionalSignatureVersion,
            IEnumerable<FunctionalSignatureType> functionalSignatureTypesToCompensate,
            bool verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne)
        {
        }

        public void StoreCompensationInformationToKhpBlocks(IFCpu fCpu, FunctionalSignatureVersion oldFunctionalSignatureVersion)
        {
        }

        /// <summary>
        /// Reads neither the CPU nor the plain trees and returns signature data built from six zero
        /// values.
        /// </summary>
        public IFunctionalSignaturesData<uint> CalculateAndProvideAllSignaturesWithoutCompensatingIntegration(
            IFCpu fCpu, IEnumerable<IPlainTree> plainTrees)
        {
            return new Core.SignatureService.FunctionalSignature.FunctionalSignaturesData<uint>(0, 0, 0, 0, 0, 0);
        }
    }
}
