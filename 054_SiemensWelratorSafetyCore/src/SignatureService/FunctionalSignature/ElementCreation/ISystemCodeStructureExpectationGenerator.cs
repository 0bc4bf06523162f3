/*
 * Generates the expected system code structure under a parent container, from diverse modules, the
 * communications in use and one IFOrganisationBlock; ISystemCodeStructureTreeCreator takes
 * IFModule instead, plus an IPlainTree.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  internal interface ISystemCodeStructureExpectationGenerator
  {
    void GenerateSystemCodeStructure(IContainerFunctionalElement parentElement, IEnumerable<IDiverseFModule> modules, IEnumerable<IFCommunication> usedCommunications, IFOrganisationBlock fob);
  }
}
