/*
 * Declares one operation that adds a sequence of IFOpcUaProvider objects to an
 * IRuntimegroupFETree.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation
{
  internal interface IOpcUaProviderTreeCreator
  {
    void AddOpcUaProviders(IRuntimegroupFETree runtimegroupFeTree, IEnumerable<IFOpcUaProvider> opcUaProvider);
  }
}
