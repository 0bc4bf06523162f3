/*
 * Used when a type is created from documents. It replaces the base NoInstanceNameValidator with an
 * InstanceNameValidator built on the same extension-chosen parser, and it keeps the base target
 * environment checks unchanged.
 */
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    internal class CreateTypeFromDocumentsValidatorProvider : CreateFromDocumentsValidatorProviderBase
    {
        internal CreateTypeFromDocumentsValidatorProvider(IImportParserProvider importParserProvider) : base(importParserProvider)
        {
        }

        /// <summary>
        /// The parser is chosen from the upper-case file extension, such as "BRIVOBEX".
        /// </summary>
        public override IInstanceNameValidator GetInstanceNameValidator(string importFileFullName, string fileExtension)
        {
            return new Lang.Openness.DOL.DOL.Openness.TypeLibrary.ImportSupport.InstanceNameValidator(m_ImportParserProvider.GetImportParser(fileExtension), importFileFullName);
        }
    }
}
