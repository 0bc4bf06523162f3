/*
 * Computes an operand part for a cover block callable. From the callable's data block it follows
 * the driver instance extension to the cover module. It then hashes the BI value that the callee's
 * coded tree gives for this call, followed by the module's aggregated CRC7. The part is named
 * after the callable's instance name, and the debug list repeats both values.
 */
using System.Globalization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation
{
   internal class CoverBlockOperandIdentificatorCalculator : OperandIdentificatorPartCalculatorBase
   {
      public CoverBlockOperandIdentificatorCalculator(IIdentificatorCalculationSetup identificatorCalculationSetup) : base(identificatorCalculationSetup)
      {
      }

      protected override void OnCalculate()
      {
         var callable = IdentificatorCalculationSetup.GetCallable();
         // The cast throws InvalidCastException when the data block is not an IFBlock.
         // GetDebugSignatureValueInformations repeats the same chain, and both must stay alike.
         var coverModule = ((IFBlock)callable.DataBlock).GetFBlockExtension<IDriverInstance>().GetDriverConceptInstance<IDriverCoverInstance>().Module.Module;
         
         // The BI is added before the CRC, and this order is part of the resulting signature.
         AddSignatureValue(GetBiFrom(callable));
         AddSignatureValue(coverModule.CrcLogic.GetAggregatedCRC7());
      }

      protected override string GetIdentifierName()
      {
         return IdentificatorCalculationSetup.GetCallable().InstanceName;
      }

      private uint GetBiFrom(ICallable callable)
      {
         var firstCall = callable.GetSingleCall();
         return firstCall.Callee.CodedTree.GetBiFor(firstCall.Caller, callable, 0);
      }

      protected override string[] GetDebugSignatureValueInformations()
      {
         var callable = IdentificatorCalculationSetup.GetCallable();
         var coverModule = ((IFBlock)callable.DataBlock).GetFBlockExtension<IDriverInstance>().GetDriverConceptInstance<IDriverCoverInstance>().Module.Module;

         return new[] { GetBiFrom(callable).ToString(CultureInfo.InvariantCulture), coverModule.CrcLogic.GetAggregatedCRC7().ToString(CultureInfo.InvariantCulture) };
      }
   }
}
