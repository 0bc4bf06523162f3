/*
 * Base for calculators that take a number out of the callable's instance name by deleting the
 * KB-defined prefix and parsing what is left.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation
{
   internal abstract class InstanceNameOperandIdentificatorCalculatorBase : OperandIdentificatorPartCalculatorBase
   {
      private const string InstanceNamePrefixKb = "Instance-Name-Prefix";

      protected InstanceNameOperandIdentificatorCalculatorBase(IIdentificatorCalculationSetup identificatorCalculationSetup) : base(identificatorCalculationSetup)
      {
      }

      protected uint GetNumberFromInstanceName()
      {
         var prefix = IdentificatorCalculationSetup.GetArgument<string>(InstanceNamePrefixKb);
         // Replace removes every occurrence of the prefix, not just a leading one. Prefix "CH" and
         // name "CH12" give 12, and any leftover non-digit text makes uint.Parse throw.
         return uint.Parse(IdentificatorCalculationSetup.GetCallable().InstanceName.Replace(prefix, string.Empty));
      }
   }
}
