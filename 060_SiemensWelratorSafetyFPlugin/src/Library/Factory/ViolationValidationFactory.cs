/*
 * Maps each supported violation type to a new validator, with one validator class serving both
 * UniqueSum and UniqueDifference; any other type raises InvalidOperationException naming the
 * value.
 */
using System;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification.ViolationTypes;

namespace Siemens.Welrator.Safety.FPlugin.Library.Factory
{
   internal class ViolationValidationFactory : IViolationValidationFactory
   {
      #region IViolationValidationFactory Members

      public IViolationDatabaseValidator GetViolationValidator(ViolationType violationType)
      {
         switch (violationType)
         {
            case ViolationType.EvenSum:
               return new EvenSumValidator();
            case ViolationType.UniqueSum:
            case ViolationType.UniqueDifference:
               // The validator keeps the type it was created for and rejects a database of the
               // other unique kind.
               return new UniqueCombinedValueValidator(violationType);
            case ViolationType.DifferentSignature:
               return new DifferentSignatureValidator();
         }

         throw new InvalidOperationException($"The violation type is not supported. {violationType}");
      }

      #endregion
   }
}
