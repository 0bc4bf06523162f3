/*
 * Builds one operation into the given container; ISystemCodeStructureBuilderFactory supplies the
 * operation info when creating the builder.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
  interface ISystemCodeStructureOperationBuilder
  {
    void BuildIn(IContainerFunctionalElement containerFunctionalElement);
  }
}
