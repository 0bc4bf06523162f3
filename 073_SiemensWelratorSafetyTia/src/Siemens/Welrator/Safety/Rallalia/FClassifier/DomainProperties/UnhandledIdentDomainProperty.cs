/*
 * Counterpart of the core-object fallback for IIdent subjects: every subject, null included, gets
 * Unknown and a null value, and neither method throws.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.FailSafe;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties;

namespace Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties
{
    /// <summary>
    /// <see cref="IDomainProperty{T}"/> implementation used for unknown <see cref="IIdent"/> elements.
    /// </summary>
    internal class UnhandledIdentDomainProperty
        : DomainPropertyBase<IIdent>
    {
        public override ClassifierResult HasProperty(IIdent subject)
        {
            // No part of the ident is inspected, so the result never depends on the subject.
            return ClassifierResult.Unknown;
        }

        protected override object GetValueCore(IIdent subject)
        {
            return null;
        }
    }
}
