/*
 * Provides a default system code-structure expectation generator that adds nothing:
 * GenerateExpectation ignores all its arguments, so the parent element and code template passed in
 * stay as they were.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class DefaultSystemCodeStructureExpectationGeneratorPlugin : ISystemCodeStructureExpectationGeneratorPlugin
    {
        public void GenerateExpectation(IFCpu fCpu, IPlainFunctionalSignatureExtensionContext functionalSigantureContext,
            IContainerFunctionalElement parentElement, IDriverTemplateAccess driverTemplateAccess, ICodeTemplateExtendable fobCodeTemplate)
        {
        }
    }
}
