/*
 * Counts any core object that the failsafe object factory can wrap as an IFBlock as being in the
 * domain, and reports that block's RelevantForCertification as the value. Both members go through
 * GetIFBlock, which turns a failed TryCreate into null.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using System;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class IsCertificationRelevantProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public IsCertificationRelevantProperty(IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        #region Overrides of CoreDomainPropertyBase

        /// <inherit cref="IDomainProperty{T}"/>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            return (GetIFBlock(subject) != null
                    ? ClassifierResult.IsInDomain
                    : ClassifierResult.IsNotInDomain);
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            // The subject is wrapped anew on each call, so the block found in HasProperty is not
            // reused.
            return GetIFBlock(subject).RelevantForCertification;
        }
        #endregion

        /// <summary>
        /// Null stands for a subject that is not an F-block, and HasProperty maps it to
        /// IsNotInDomain.
        /// </summary>
        private IFBlock GetIFBlock(ICoreObject subject)
        {
            IFBlock fBlock;
            if (m_FailsafeObjectFactory.TryCreate(subject, out fBlock))
                return fBlock;
            return null;
        }
    }
}
