using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FailSafe;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Rallalia.FClassifier;
using Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties;

namespace Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties
{
    /// <summary>
    /// <see cref="DomainPropertyBase{T}"/> implementation that checks if a block is a <see cref="IFBlock"/> and uses coded types.
    /// </summary>
    internal class IsTypeLibElementWithCodedDomainProperty
       : DomainPropertyBase<ICoreObject>
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="IsTypeLibElementWithCodedDomainProperty"/> class.
        /// </summary>
        /// <param name="failsafeObjectFactory">The failsafe object factory.</param>
        /// <exception cref="ArgumentNullException">failsafeObjectFactory</exception>
        public IsTypeLibElementWithCodedDomainProperty(IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (failsafeObjectFactory == null) throw new ArgumentNullException(nameof(failsafeObjectFactory));
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <inheritdoc />
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // TryCreate runs first so the coded flag is read only when the subject maps to an
            // F-block; any other subject is reported as not in the domain rather than failing.
            IFBlock fBlockObj; // null checks already performed in the classifier
            return
               m_FailsafeObjectFactory.TryCreate(subject, out fBlockObj)
               && fBlockObj.LibraryBlockInfoIsTypeLibElementithCoded
                  ? ClassifierResult.IsInDomain
                  : ClassifierResult.IsNotInDomain;
        }

        /// <inheritdoc />
        protected override object GetValueCore(ICoreObject subject)
        {
            // Only membership is classified here; callers must use HasProperty, because asking for
            // a value always throws.
            throw new NotSupportedException();
        }
    }
}
