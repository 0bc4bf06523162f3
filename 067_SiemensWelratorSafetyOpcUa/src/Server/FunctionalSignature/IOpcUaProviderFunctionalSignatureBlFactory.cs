/*
 * Supplies the element factory and the tree creator, and also creates the three functional element
 * levels directly. The Create methods take the same parameters as the Get methods of
 * IOpcUaProviderFunctionalElementFactory: a root from an IRuntimegroupFETree, a provider container
 * from that root, and a provider element from that container plus an IFOpcUaProvider and an
 * IFRuntimegroup. As there, each level needs the previous one's result.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities.Factories;
using IRuntimegroupFETree = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IRuntimegroupFETree;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal interface IOpcUaProviderFunctionalSignatureBlFactory
  {
    IOpcUaProviderFunctionalElementFactory GetFunctionalElementFactory();

    IOpcUaProviderTreeCreator GetTreeCreator();

    IOpcUaRootContainerFunctionalElement CreateFOpcUaRootContainerFunctionalElement(IRuntimegroupFETree runtimegroupFeTree);

    IOpcUaProviderContainerFunctionalElement CreateFOpcUaProviderContainerFunctionalElement(IOpcUaRootContainerFunctionalElement rootContainerFunctionalElement);

    IOpcUaProviderFunctionalElement CreateFOpcUaProviderFunctionalElement(IOpcUaProviderContainerFunctionalElement parentElement, IFOpcUaProvider opcUaProvider, IFRuntimegroup runtimegroup);
  }
}
