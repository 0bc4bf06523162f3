/*
 * Computes a module driver operand part. It hashes the four bytes of const_ID followed by the four
 * bytes of const_F_CRC_Seed_Mode, while the identifier name comes from const_ID alone.
 */
using System.Globalization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation
{
   internal class ModuleDriverOperandIdentificatorPartCalculator : OperandIdentificatorPartCalculatorBase
   {
      private const string ConstIdArgument = "const_ID";
      private const string ConstCrcSeedModeArgument = "const_F_CRC_Seed_Mode";

      public ModuleDriverOperandIdentificatorPartCalculator(IIdentificatorCalculationSetup identificatorCalculationSetup) : base(identificatorCalculationSetup)
      {
      }

      protected override void OnCalculate()
      {
         AddSignatureValue(GetArgument<uint>(ConstIdArgument));
         // Two parts with the same ID but different seed modes therefore share an identifier name
         // yet get different signatures.
         AddSignatureValue(GetArgument<uint>(ConstCrcSeedModeArgument));
      }

      protected override string GetIdentifierName()
      {
         return DebugInfoForPlainCodedConstants.GetIdentifierNameFor(GetArgument<uint>(ConstIdArgument));
      }

      protected override string[] GetDebugSignatureValueInformations()
      {
         // Lists the values in the same order OnCalculate adds them.
         return new[] { GetArgument<uint>(ConstIdArgument).ToString(CultureInfo.InvariantCulture), GetArgument<uint>(ConstCrcSeedModeArgument).ToString(CultureInfo.InvariantCulture)};
      }
   }
}
