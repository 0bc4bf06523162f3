/*
 * Offers three Try-pattern lookups: a code group from an interface value, an identification setup
 * from a callable, and, for one call instruction, a setup, code group and call cardinality
 * recognition together. The third returns all three outputs at once for a single call.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
  interface IScsParserDataBase
  {
    bool TryGetGroup(IInterfaceValue value, out SystemElreViatemSignatureCodeGroup codeGroupType);

    bool TryGetIdentificationSetup(ICallable callable, out Entities.IIdentificatorCalculationSetup identificationSetup);

    bool TryGetCallInformation(
      IGenericInstruction call,
      out Entities.IIdentificatorCalculationSetup identificationSetup,
      out SystemElreViatemSignatureCodeGroup codeGroupType,
      out SafetySystemSignatureCallCardinalityRecognition callCardinalityRecognition);
  }
}
