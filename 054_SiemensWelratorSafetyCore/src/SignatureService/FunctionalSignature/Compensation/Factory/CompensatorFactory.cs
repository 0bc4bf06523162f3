/*
 * Chooses and builds signature compensators for a compensation target, handing each the shared
 * functional signature factory and developer settings. The constructor maps each supported target
 * to a private creator. GetCompensator looks up that creator and runs it, so every call yields a
 * fresh compensator with an empty signature cache. The converted-blocks compensator also receives
 * a new KHP information storer.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Compensators;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Factory
{
    /// <summary>
    /// Provides isolation of object creation because of dependency reduction
    /// </summary>
    internal class CompensatorFactory : ICompensatorFactory
    {
        private readonly IFunctionalSignatureFactory m_FunctionalSignatureFactory;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;

        private readonly IDictionary<CompensationTarget, Func<IFCpu, ISignatureCompensator>> m_CompensatorDictionary;

        public CompensatorFactory(IFunctionalSignatureFactory functionalSignatureFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            m_FunctionalSignatureFactory = functionalSignatureFactory ?? throw new ArgumentNullException(nameof(functionalSignatureFactory));
            m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));

            // Only ConvertedPlainBlocks and UnlockedOrModifiedPlainBlocks are mapped.
            m_CompensatorDictionary = new Dictionary<CompensationTarget, Func<IFCpu, ISignatureCompensator>>
            {
                {CompensationTarget.ConvertedPlainBlocks, CreateBlockCompensator },
                {CompensationTarget.UnlockedOrModifiedPlainBlocks, CreateModifiedBlockCompensator }
            };
        }

        /// <summary>
        /// Any other target makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public ISignatureCompensator GetCompensator(IFCpu fCpu, CompensationTarget compensationTarget)
        {
            return m_CompensatorDictionary[compensationTarget].Invoke(fCpu);
        }

        /// <summary>
        /// Each call returns a new, stateless storer.
        /// </summary>
        public IKhpBlocksCompensationInformationStorer CreateKhpBlocksCompensationInformationStorer()
        {
            return new KhpBlocksCompensationInformationStorer();
        }

        ISignatureCompensator CreateBlockCompensator(IFCpu fCpu)
        {
            return new VersionInitialBlocksSignatureCompensator(m_FunctionalSignatureFactory, CreateKhpBlocksCompensationInformationStorer(), m_FailsafeDevSetting);
        }

        ISignatureCompensator CreateModifiedBlockCompensator(IFCpu fCpu)
        {
            return new UnlockedOrModifiedBlocksSignatureCompensator(m_FunctionalSignatureFactory, m_FailsafeDevSetting);
        }
    }
}
