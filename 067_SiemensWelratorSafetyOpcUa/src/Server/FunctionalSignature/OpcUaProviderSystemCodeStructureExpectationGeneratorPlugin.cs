/*
 * Adds OPC UA provider structure expectations to system code generation. Each GenerateExpectation
 * call gets one structure expectation generator from the factory. The generator then runs for
 * every used F OPC UA provider in the current work tree's server supplement that has an instance,
 * with the safety system version from the F-CPU program settings. Providers without an instance
 * are skipped.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal class OpcUaProviderSystemCodeStructureExpectationGeneratorPlugin : ISystemCodeStructureExpectationGeneratorPlugin
  {
    public OpcUaProviderSystemCodeStructureExpectationGeneratorPlugin(
      IOpcUaProviderPlainSystemSignatureFactory opcUaProviderPlainSystemSignatureFactory)
    {
      m_OpcUaProviderPlainSystemSignatureFactory =
        opcUaProviderPlainSystemSignatureFactory ?? throw new ArgumentNullException("opcUaProviderPlainSystemSignatureFactory");
    }

    public void GenerateExpectation(
      IFCpu fCpu,
      IPlainFunctionalSignatureExtensionContext functionalSignatureContext,
      IContainerFunctionalElement parentElement,
      IDriverTemplateAccess driverTemplateAccess,
      ICodeTemplateExtendable fobCodeTemplate)
    {
      // One generator serves every provider of this call, so all of them use the same integrator
      // and determiner.
      IOpcUaProviderStructureExpectationGenerator structureExpectationGenerator = m_OpcUaProviderPlainSystemSignatureFactory.GetOpcUaProviderStructureExpectationGenerator(functionalSignatureContext.PlainFunctionalSignatureBlFactory, driverTemplateAccess, fobCodeTemplate);
      foreach (IFOpcUaProvider opcUaProvider in functionalSignatureContext.SourceTreeProvider.CurrentWorkPlainTree.GetServerSupplement().UsedFOpcUaProviders.Where<IFOpcUaProvider>((Func<IFOpcUaProvider, bool>) (t => t.HasInstance)))
        structureExpectationGenerator.GenerateForOpcUaProvider(parentElement, opcUaProvider, fCpu.FProgramSettings.SafetySystemVersion);
    }
    
    private readonly IOpcUaProviderPlainSystemSignatureFactory m_OpcUaProviderPlainSystemSignatureFactory;
  }
}
