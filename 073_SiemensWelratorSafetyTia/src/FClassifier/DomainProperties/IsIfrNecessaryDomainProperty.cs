/*
 * Leaves domain membership to the internal classifier and computes whether IFR is necessary, with
 * true as the default. The value is false only when the subject wraps as an IFBlock that meets two
 * conditions. Its extension must mark it either as an instance or as coming from the engineering
 * tool, and its F-CPU must not have consistent upload enabled.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class IsIfrNecessaryDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IInternalClassifier m_InternalClassifier;
        private readonly IFailsafeCoreObjectFactory m_FailsafeObjectFactory;

        public IsIfrNecessaryDomainProperty(IInternalClassifier internalClassifier, IFailsafeCoreObjectFactory failsafeObjectFactory)
        {
            if (internalClassifier == null)
                throw new ArgumentNullException("internalClassifier");
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");
            m_InternalClassifier = internalClassifier;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        #region Overrides of DomainPropertyBase<ICoreObject>

        /// <inheritdoc/>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            return m_InternalClassifier.IsInDomain(subject);
        }

        protected override Object GetValueCore(ICoreObject subject)
        {
            IFBlock fBlock;
            // A subject that cannot be wrapped as an IFBlock yields true, and short-circuit
            // evaluation means NeedToSuppressIfrFor only sees blocks that were wrapped.
            if (m_FailsafeObjectFactory.TryCreate(subject, out fBlock) && NeedToSuppressIfrFor(fBlock))
            {
                return false;
            }

            return true;
        }
        #endregion

        private bool NeedToSuppressIfrFor(IFBlock fBlock)
        {
            IFBlockExtension fBlockExt = fBlock.FBlockExtension;
            // For example, an instance block on a CPU with consistent upload enabled gives false
            // here, so the value stays true; the same block on a CPU without F-program settings
            // gives true, so the value becomes false.
            return (fBlockExt.Role == BlockMainRole.Instance || fBlockExt.Origin == BlockOrigin.EngineeringTool) && !ConsistentUploadEnabled(fBlock);
        }

        private bool ConsistentUploadEnabled(IFBlock fBlock)
        {
            IFCpu cpu = fBlock.FCpu;
            // Missing F-program settings count as upload disabled, and the settings are read only
            // when HasFProgramSettings is true.
            return cpu.HasFProgramSettings && cpu.FProgramSettings.ConsistentUploadEnabled;
        }
    }
}
