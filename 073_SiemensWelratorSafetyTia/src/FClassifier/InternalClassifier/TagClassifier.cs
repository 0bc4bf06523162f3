using System;

using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// ClassifierTag.
    /// </summary>
    internal class TagClassifier : InternalClassifierBase
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="TagClassifier"/> class.
        /// </summary>
        /// <param name="failsafeObjectFactory">Factory instance the classifier uses to retrieveIFObjects.</param>
        public TagClassifier(IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (null == failsafeObjectFactory)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        #region IClassifierTag members

        /// <summary>
        /// A classify method that classify the Tag from a subject ICoreObject, indicating whether
        /// or not the subject has the property that is characteristic for the safety domain.
        /// </summary>
        /// <param name="subject">Subject to be classified.</param>
        /// <returns>The <see cref="ClassifierResult"/> of the IsInDomain method.</returns>
        public override ClassifierResult IsInDomain(ICoreObject subject)
        {
            // The subject must implement IServiceProvider or the cast throws; a missing tag
            // service gives null and then a stack dump.
            IBLTag blTag = ((IServiceProvider)(subject)).GetService(typeof(IBLTag)) as IBLTag;
            return IsInDomain(blTag);
        }

        /// <summary>
        /// A classify method that classify the inputed <see cref="IBLTag"/> subject, indicating whether
        /// or not an IBLTag has the property that is characteristic for the safety domain.
        /// </summary>
        /// <param name="subject">Subject to be classified.</param>
        /// <returns>The <see cref="ClassifierResult"/> of the IsInDomain method.</returns>
        public override ClassifierResult IsInDomain(IBLTag subject)
        {
            if (subject == null)
            {
                return ClassifierResult.TriggersStackDump;
            }

            // Objects the factory cannot map to a fail-safe object count as not in the domain.
            if (this.m_FailsafeObjectFactory.TryCreate(subject.GetCoreObject(), out IFObject failsafeObject))
            {
                if (!failsafeObject.IsFailsafe)
                {
                    return ClassifierResult.DoesNotHaveProperty;
                }

                return ClassifierResult.HasPropertyOrEquivalence;
            }

            return ClassifierResult.DoesNotHaveProperty;
        }

        #endregion
    }
}
