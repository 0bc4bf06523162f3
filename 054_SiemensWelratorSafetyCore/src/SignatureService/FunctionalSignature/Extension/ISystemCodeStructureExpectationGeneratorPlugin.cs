/*
 * Generates code structure expectations for a given IFCpu under a parent container element, using
 * the plain extension context, driver template access and an extendable code template named
 * fobCodeTemplate.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface ISystemCodeStructureExpectationGeneratorPlugin
  {
    void GenerateExpectation(IFCpu fCpu, IPlainFunctionalSignatureExtensionContext functionalSigantureContext,
      IContainerFunctionalElement parentElement, IDriverTemplateAccess driverTemplateAccess, ICodeTemplateExtendable fobCodeTemplate);
  }
}
