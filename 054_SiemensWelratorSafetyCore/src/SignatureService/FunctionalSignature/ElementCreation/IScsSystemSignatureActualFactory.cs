/*
 * Creates two things from an ICodedTree. The first is a determination, which also receives a
 * functional element factory, the target container and a signature factory. The second is a
 * structure parser factory, which needs only the tree and yields ISystemCodeBlockStructureParser
 * instances.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
  interface IScsSystemSignatureActualFactory
  {
    IScsSystemSignatureActualDetermination CreateDetermination(
       IFunctionalElementFactory functionalElement,
       IContainerFunctionalElement containerFunctionalElement,
       ICodedTree codedTree,
       IFSignatureFactory fSignatureFactory);

    ISystemCodeStructureParserFactory CreateStructureParserFactory(ICodedTree codedTree);
  }
}
