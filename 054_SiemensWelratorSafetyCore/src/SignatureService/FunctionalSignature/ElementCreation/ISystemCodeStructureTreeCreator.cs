/*
 * Builds a system code structure element tree under a parent container from modules, used
 * communications, an IFOrganisationBlock and an IPlainTree; despite its Get prefix, the method
 * returns nothing.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  internal interface ISystemCodeStructureTreeCreator
  {
    void GetSystemCodeStructureFETree(IContainerFunctionalElement parentElement, IEnumerable<IFModule> modules, IEnumerable<IFCommunication> usedCommunications, IFOrganisationBlock fob, IPlainTree plainTree);
  }
}
