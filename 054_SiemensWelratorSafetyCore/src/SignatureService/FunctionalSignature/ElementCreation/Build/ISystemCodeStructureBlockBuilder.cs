/*
 * Builds into the supplied parent container from a sequence of operation calculation infos; since
 * the method returns nothing, its output can only show up in that container.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
  interface ISystemCodeStructureBlockBuilder
  {
    void AddStrucuredFunctionaBlocklElement(IContainerFunctionalElement parentContainer, IEnumerable<ISystemCodeOperationCalculationInfo> systemCodeOperationCalculationInfos);
  }
}
