/*
 * Decides only domain membership, by passing it to the internal classifier, and does not override
 * GetValueCore. The constructor rejects a null classifier so that HasProperty can call it without
 * checking.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// Determines whether an observed data block is optimized access read only.
    /// </summary>
    internal class IsOptimizedAccessReadOnlyDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IInternalClassifier m_InternalClassifier;

        public IsOptimizedAccessReadOnlyDomainProperty(IInternalClassifier internalClassifier)
        {
            if(internalClassifier == null)
                throw new ArgumentNullException("internalClassifier");

            m_InternalClassifier = internalClassifier;
        }

        #region Overrides of DomainPropertyBase<ICoreObject>

        /// <inheritdoc/>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // Whatever the classifier returns for the subject is passed on unchanged.
            return m_InternalClassifier.IsInDomain(subject);
        }
        #endregion
    }
}
