using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FailSafe;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Rallalia.FClassifier;
using Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties;

namespace Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties
{
    /// <summary>
    /// <see cref="DomainPropertyBase{T}"/> implementation that always returns "true".
    /// This is used to have a single place for failsafe objects that are supported for OPNS Export/Import.
    /// There is currently no check if the failsafe object is supported for OPNS Export/Import
    /// </summary>
    internal class OpnsExportImportIsAllowedDomainProperty
        : DomainPropertyBase<ICoreObject>
    {
        /// <inheritdoc />
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // Every subject is accepted, including null, and the value is always true.
            return ClassifierResult.IsInDomain;
        }

        /// <inheritdoc />
        protected override object GetValueCore(ICoreObject subject)
        {
            return true;
        }
    }
}
