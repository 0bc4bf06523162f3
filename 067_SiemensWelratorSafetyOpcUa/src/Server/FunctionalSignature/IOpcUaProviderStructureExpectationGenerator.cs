/*
 * Declares one operation that generates expectations for one provider under a parent container
 * element, given a safety system version string.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal interface IOpcUaProviderStructureExpectationGenerator
  {
    void GenerateForOpcUaProvider(IContainerFunctionalElement parentElement, IFOpcUaProvider opcUaProvider, string safetySystemVersion);
  }
}
