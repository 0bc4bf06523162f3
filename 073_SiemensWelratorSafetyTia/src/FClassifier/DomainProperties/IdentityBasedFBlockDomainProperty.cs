/*
 * Serves as the base for F-block properties whose value comes from an identity check that a
 * subclass supplies through CheckIdentity. Domain membership is left entirely to the block
 * classifier. GetValueCore filters the subject before calling CheckIdentity: online objects,
 * subjects whose target the CPU classifier does not accept, subjects that cannot be wrapped as an
 * IFBlock, and blocks without an extension all yield false. As a result, CheckIdentity only ever
 * receives a wrapped F-block together with its extension.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal abstract class IdentityBasedFBlockDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IInternalClassifier m_BlockClassifier;
        private readonly IInternalClassifier m_CpuClassifier;
        private readonly IFailsafeCoreObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// Reached only after the subject has passed every filter in GetValueCore, and its result
        /// is returned unchanged as the property value.
        /// </summary>
        protected abstract bool CheckIdentity(IFBlock fBlock, IFBlockExtension blockExtension);

        protected IdentityBasedFBlockDomainProperty(IInternalClassifier blockClassifier,
            IInternalClassifier cpuClassifier, IFailsafeCoreObjectFactory failsafeObjectFactory)
        {
            // All three dependencies are required, and a null one throws at construction, so later
            // calls use them without further checks.
            if (blockClassifier == null)
                throw new ArgumentNullException("blockClassifier");
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");
            if (cpuClassifier == null)
                throw new ArgumentNullException("cpuClassifier");

            m_BlockClassifier = blockClassifier;

            m_CpuClassifier = cpuClassifier;

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        #region Overrides of DomainPropertyBase<ICoreObject>

        /// <inheritdoc/>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // Whatever the block classifier returns, including for a null subject, is passed on
            // unchanged.
            var result = m_BlockClassifier.IsInDomain(subject);

            return result;
        }

        protected override Object GetValueCore(ICoreObject subject)
        {
            if (subject == null)
                throw new ArgumentNullException("subject");

            // We are in online context no need to search for inconsistencies.
            if (subject.IsOnlineObject())
            {
                return false;
            }

            IFBlock fBlock;

            // We can't decide if something is inconsistent if we haven't find the blocks
            // base.
            if ((m_CpuClassifier.IsInDomain(subject.GetTarget()) != ClassifierResult.IsInDomain) ||
                !m_FailsafeObjectFactory.TryCreate(subject, out fBlock))
            {
                return false;
            }

            // Using a Fobj on any object that can't be Fblk will yield an
            // invalid cast
            if (!fBlock.HasBlockExtension)
                return false;

            return CheckIdentity(fBlock, fBlock.FBlockExtension);
        }
        #endregion
    }
}
