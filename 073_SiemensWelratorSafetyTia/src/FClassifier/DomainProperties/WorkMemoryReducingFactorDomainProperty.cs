/*
 * Decides whether a core object has a work-memory reducing factor and computes that factor.
 * HasProperty first requires the object to be in the internal classifier's domain. It then accepts
 * any object in a Language or ConfigPLD environment, or an F block whose extension origin is not
 * Fchn. GetValueCore returns 3 inside a system library being created and 1 when the CPU feature
 * set includes FeatureFactor1WorkMemory. Otherwise it returns one of two named factors from the
 * know-how, chosen by the failsafe state and the safety system version.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
using Siemens.Welrator.Safety.Tia.KnowHow;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class WorkMemoryReducingFactorDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IInternalClassifier m_InternalClassifier;
        private readonly IFailsafeCoreObjectFactory m_FailsafeObjectFactory;
        private readonly IFailsafeKnowHow m_FailsafeKnowHow;

        /// <summary>
        /// Only the classifier and the factory are checked for null; the know-how is stored as
        /// given.
        /// </summary>
        public WorkMemoryReducingFactorDomainProperty(IInternalClassifier internalClassifier, IFailsafeCoreObjectFactory failsafeObjectFactory, IFailsafeKnowHow failsafeKnowHow)
        {
            if (internalClassifier == null)
                throw new ArgumentNullException(nameof(internalClassifier));
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException(nameof(failsafeObjectFactory));

            m_InternalClassifier = internalClassifier;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_FailsafeKnowHow = failsafeKnowHow;
        }

        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            if (subject == null)
                throw new ArgumentNullException(nameof(subject));

            // Objects outside the domain give NotAvailable. In-domain objects that match none of
            // the cases below give PropertyNotAvailable instead.
            if (m_InternalClassifier.IsInDomain(subject) != ClassifierResult.PropertyAvailable)
                return ClassifierResult.NotAvailable;

            // The environment checks come first, so these subjects are accepted without trying to
            // create an IFBlock.
            if (subject.Context.EnvironmentType == EnvironmentType.Language)
                return ClassifierResult.PropertyAvailable;
            if (subject.Context.EnvironmentType == EnvironmentType.ConfigPLD)
                return ClassifierResult.PropertyAvailable;

            // A subject that cannot be created as IFBlock falls through to PropertyNotAvailable,
            // and so does an F block of Fchn origin.
            if (m_FailsafeObjectFactory.TryCreate<IFBlock>(subject, out var fBlock))
            {
                if (fBlock.FBlockExtension.Origin != BlockOrigin.Fchn)
                    return ClassifierResult.PropertyAvailable;
            }

            return ClassifierResult.PropertyNotAvailable;
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            // Checked first, so a system-library build returns 3 without creating a block or
            // reading the CPU.
            if (CommonUtilities.IsInsideCreateSysLib(CommonUtilities.GetWorkingContext(subject)))
                return 3f;

            // Unlike the TryCreate calls above, this result is used without a success check. The
            // CPU is cast with as, so a CPU that is not an IFCpu reaches FCpuFeatureSet as null.
            var blockBase = m_FailsafeObjectFactory.Create<IOfflineBlockBase>(subject);
            var cpuFeatureSet = new FCpuFeatureSet(blockBase.Cpu as IFCpu);
            if (!cpuFeatureSet.SupportedFeatures.Contains(global::Siemens.Welrator.Safety.Flx.Tia.KnowHow.FCpuFeatureSetIds.FeatureFactor1WorkMemory))
            {
                // Level5 is used only when failsafe functionality is active and the version string
                // equals "V1.6" exactly; "V2.0", or inactive functionality, gives Level6. The cast
                // to IFBlock runs only after the first condition holds.
                if (blockBase.Cpu.CpuInformation.IsFailsafeFunctionalityActive && ((IFBlock)blockBase).FCpu.FProgramSettings.SafetySystemVersion == "V1.6")
                    return m_FailsafeKnowHow.GetWorkMemoryReducingFactors()["Level5"];
                else
                    return m_FailsafeKnowHow.GetWorkMemoryReducingFactors()["Level6"];
            }

            // Reached only when the feature set contains FeatureFactor1WorkMemory.
            return 1f;
        }
    }
}
