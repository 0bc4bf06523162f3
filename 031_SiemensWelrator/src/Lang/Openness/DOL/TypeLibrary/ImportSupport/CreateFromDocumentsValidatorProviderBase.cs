/*
 * Chooses the validators that run before an import, both keyed on the upper-case file extension.
 * One is a target environment check, and the other is an instance name check that, in this base,
 * is a NoInstanceNameValidator over the parser for that extension.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    internal class CreateFromDocumentsValidatorProviderBase : ICreateFromDocumentsValidatorProvider
    {
        internal IImportParserProvider m_ImportParserProvider;

        internal CreateFromDocumentsValidatorProviderBase(IImportParserProvider importParserProvider)
        {
            m_ImportParserProvider = importParserProvider;
        }

        public virtual ITargetEnvironmentValidator GetTargetEnvironmentValidator(string fileExtension)
        {
            // Matching is case-sensitive, so the extension must come in upper case; any other
            // value, such as "xml", gives null, which DocumentImportSupportProvider treats as no
            // target check.
            switch (fileExtension)
            {
                case "XML":
                case "S7DCL":
                    return new DefaultTargetEnvironmentValidator();
                case "BRIVOBEX":
                case "AWL":
                case "UDT":
                    return new SingleDocumentTargetEnvironmentValidator(fileExtension);
            }
            return null;
        }

        public virtual IInstanceNameValidator GetInstanceNameValidator(string importFileFullName, string fileExtension)
        {
            return new NoInstanceNameValidator(m_ImportParserProvider.GetImportParser(fileExtension), importFileFullName);
        }
    }
}
