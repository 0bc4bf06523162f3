/*
 * Splits core objects by whether the offline block the factory wraps them as is marked with
 * failsafe intent. An object that cannot be wrapped makes the property abstain rather than answer
 * NotInDomain. The property has no value: GetValue throws NotSupportedException for any in-domain
 * subject.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class FailsafeIntentDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        internal FailsafeIntentDomainProperty([ValidatedNotNull] IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            IOfflineBlockBase subjectFBlock;
            if (m_FailsafeObjectFactory.TryCreate(subject, out subjectFBlock))
            {
                if (!subjectFBlock.HasFailsafeIntent)
                    return ClassifierResult.NotInDomain;

                return ClassifierResult.InDomain;
            }
            return ClassifierResult.Abstain;
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            throw new NotSupportedException();
        }
    }
}
