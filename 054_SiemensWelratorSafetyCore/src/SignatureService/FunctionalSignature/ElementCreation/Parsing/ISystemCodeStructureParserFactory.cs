/*
 * Creates block structure parsers; IScsSystemSignatureActualFactory produces this factory.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
  interface ISystemCodeStructureParserFactory
  {
    ISystemCodeBlockStructureParser CreateCodeBlockStructureParser();
  }

}
