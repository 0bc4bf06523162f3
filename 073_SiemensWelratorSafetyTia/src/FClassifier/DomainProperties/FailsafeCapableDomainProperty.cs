/*
 * Answers whether a core object is failsafe-capable by passing the domain question straight to the
 * injected internal classifier; the property carries no value of its own. The base GetValue calls
 * GetValueCore for any in-domain subject, so GetValue throws NotSupportedException there and
 * returns null otherwise. Only HasProperty gives a usable answer.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class FailsafeCapableDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IInternalClassifier m_InternalClassifier;

        public FailsafeCapableDomainProperty([ValidatedNotNull] IInternalClassifier internalClassifier)
        {
            if (internalClassifier == null)
                throw new ArgumentNullException("internalClassifier");
            m_InternalClassifier = internalClassifier;
        }

        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            return m_InternalClassifier.IsInDomain(subject);
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            throw new NotSupportedException();
        }
    }
}
