/*
 * Computes an operand part from the KB argument "ID" alone: its four bytes form the signature, and
 * the same value names the part and fills the debug list. It never calls GetCallable, so it also
 * works with a setup that has no callable.
 */
using System.Globalization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation
{
   internal class ConstantOperandIdentificatorPartCalculator : OperandIdentificatorPartCalculatorBase
   {
      private const string IdArgument = "ID";

      public ConstantOperandIdentificatorPartCalculator(IIdentificatorCalculationSetup identificatorCalculationSetup) : base(identificatorCalculationSetup)
      {
      }

      protected override void OnCalculate()
      {
         AddSignatureValue(GetArgument<uint>(IdArgument));
      }

      protected override string GetIdentifierName()
      {
         return DebugInfoForPlainCodedConstants.GetIdentifierNameFor(GetArgument<uint>(IdArgument));
      }

      protected override string[] GetDebugSignatureValueInformations()
      {
         return new[] { GetArgument<uint>(IdArgument).ToString(CultureInfo.InvariantCulture) };
      }
   }
}
