/*
 * Used when a version is created from documents; it adds nothing, so the base validators apply,
 * including NoInstanceNameValidator.
 */
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    internal class CreateVersionFromDocumentsValidatorProvider : CreateFromDocumentsValidatorProviderBase
    {
        internal CreateVersionFromDocumentsValidatorProvider(IImportParserProvider importParserProvider) : base(importParserProvider)
        {
        }
    }
}
