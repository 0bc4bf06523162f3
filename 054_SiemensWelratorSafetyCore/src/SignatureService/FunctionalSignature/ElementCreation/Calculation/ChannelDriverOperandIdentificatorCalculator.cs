/*
 * Computes a channel driver operand part. The signature bytes are a fixed factor, the number taken
 * from the callable's instance name, the Profisafe data type name and two single-byte KB flags,
 * and the base class hashes them. The identifier name and the debug list reuse the same instance
 * number and arguments.
 */
using System.Globalization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation
{
   internal class ChannelDriverOperandIdentificatorCalculator : InstanceNameOperandIdentificatorCalculatorBase
   {
      /// <summary>
      /// Every channel signature starts with this factor, so changing it changes every channel part
      /// signature.
      /// </summary>
      private const uint SignatureFactorForChannel = 1499;
      private const string ProfisafeDataTypeKbArgument = "Profisafe-Datatype";
      private const string DirectionKbArgument = "Direction-IsInput";
      private const string SiemensQualifierEnabledKbArgument = "Enabled-Siemens-Qualifier";

      public ChannelDriverOperandIdentificatorCalculator(IIdentificatorCalculationSetup identificatorCalculationSetup) : base(identificatorCalculationSetup)
      {
      }

      protected override void OnCalculate()
      {
         AddSignatureValue(SignatureFactorForChannel);
         AddSignatureValue(GetNumberFromInstanceName());
         // Enum ToString yields the member name, which is written one byte per character, so
         // renaming an enum member changes the signature.
         AddSignatureValueAs1Byte(GetArgument<ProfisafeDataType>(ProfisafeDataTypeKbArgument).ToString());
         // Byte arguments go through long.Parse and then Convert.ChangeType, so a KB value such as
         // 256 throws OverflowException rather than wrapping.
         AddSignatureValue(GetArgument<byte>(DirectionKbArgument));
         AddSignatureValue(GetArgument<byte>(SiemensQualifierEnabledKbArgument));
      }

      protected override string GetIdentifierName()
      {
         return "CH_" + GetNumberFromInstanceName();
      }

      /// <summary>
      /// Lists the five values in the same order OnCalculate adds them, so keep both methods in
      /// step.
      /// </summary>
      protected override string[] GetDebugSignatureValueInformations()
      {
         return new[]
         {
            SignatureFactorForChannel.ToString(CultureInfo.InvariantCulture),
            GetNumberFromInstanceName().ToString(CultureInfo.InvariantCulture),
            GetArgument<ProfisafeDataType>(ProfisafeDataTypeKbArgument).ToString(),
            GetArgument<byte>(DirectionKbArgument).ToString(CultureInfo.InvariantCulture),
            GetArgument<byte>(SiemensQualifierEnabledKbArgument).ToString(CultureInfo.InvariantCulture)
         };
      }
   }
}
