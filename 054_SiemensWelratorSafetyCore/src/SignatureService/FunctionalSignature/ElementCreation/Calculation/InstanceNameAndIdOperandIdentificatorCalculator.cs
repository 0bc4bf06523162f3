/*
 * Computes an operand part from the KB argument "ID" and the callable's instance name. The ID's
 * four bytes are followed by two bytes per name character. The name is also appended to the
 * identifier name after an underscore.
 */
using System.Globalization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation
{
   internal class InstanceNameAndIdOperandIdentificatorCalculator : OperandIdentificatorPartCalculatorBase
   {
      private const string IdArgument = "ID";

      public InstanceNameAndIdOperandIdentificatorCalculator(IIdentificatorCalculationSetup identificatorCalculationSetup) : base(identificatorCalculationSetup)
      {
      }

      protected override void OnCalculate()
      {
         var callable = IdentificatorCalculationSetup.GetCallable();
         AddSignatureValue(GetArgument<uint>(IdArgument));
         // For example, ID 7 with name "F1" adds 4 + 2×2 = 8 bytes, and a different instance name
         // gives a different signature for the same ID.
         AddSignatureValue(callable.InstanceName);
      }

      protected override string GetIdentifierName()
      {
         return DebugInfoForPlainCodedConstants.GetIdentifierNameFor(GetArgument<uint>(IdArgument)) + "_" + IdentificatorCalculationSetup.GetCallable().InstanceName;
      }

      protected override string[] GetDebugSignatureValueInformations()
      {
         return new[] { GetArgument<uint>(IdArgument).ToString(CultureInfo.InvariantCulture), IdentificatorCalculationSetup.GetCallable().InstanceName };
      }
   }
}
