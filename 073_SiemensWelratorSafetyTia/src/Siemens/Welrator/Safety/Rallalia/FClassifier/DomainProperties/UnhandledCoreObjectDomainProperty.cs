/*
 * Reports Unknown for every subject, null included, and returns a null value, so it neither
 * accepts nor rejects an object and never throws.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FailSafe;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties;

namespace Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties
{
    /// <summary>
    /// <see cref="IDomainProperty{T}"/> implementation used for unknown elements.
    /// </summary>
    internal class UnhandledCoreObjectDomainProperty 
        : DomainPropertyBase<ICoreObject>
    {
        /// <inheritdoc />
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            return ClassifierResult.Unknown;
        }

        /// <inheritdoc />
        protected override object GetValueCore(ICoreObject subject)
        {
            // Returns null rather than throwing, unlike the properties whose value path is
            // unsupported.
            return null;
        }
    }
}
