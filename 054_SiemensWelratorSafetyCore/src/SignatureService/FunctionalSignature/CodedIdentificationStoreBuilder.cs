/*
 * Builds a new CodedIdentificationStore by copying each key and value pair of the stored coded
 * identification signatures into it, in enumeration order, and returns that store.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    internal class CodedIdentificationStoreBuilder
    {
        public ICodedIdentificationStore Build(ICodedIdentificationSignatures codedIdentification)
        {
            ICodedIdentificationStore result = new CodedIdentificationStore();

            codedIdentification.StoredCodedIdentificationSignatures.ForEach(t => result.StoreCodedIdentification(t.Key, t.Value));

            return result;
        }
    }
}
