/*
 * Obtains functional elements in a three-level chain: a root container from a runtime group tree,
 * a provider container from that root, and a provider element from that container. Each result is
 * the argument of the next call, so a caller needs the parent before asking for the child.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities.Factories
{
  internal interface IOpcUaProviderFunctionalElementFactory
  {
    IOpcUaRootContainerFunctionalElement GetFOpcUaRootContainerFunctionalElement(IRuntimegroupFETree runtimegroupFeTree);

    IOpcUaProviderContainerFunctionalElement GetFOpcUaProviderContainerFunctionalElement(IOpcUaRootContainerFunctionalElement rootContainerFunctionalElement);

    /// <summary>
    /// Besides the parent container and the provider, this level also takes an IFRuntimegroup.
    /// </summary>
    IOpcUaProviderFunctionalElement GetFOpcUaProviderFunctionalElement(IOpcUaProviderContainerFunctionalElement parentElement, IFOpcUaProvider opcUaProvider, IFRuntimegroup runtimegroup);
  }
}
