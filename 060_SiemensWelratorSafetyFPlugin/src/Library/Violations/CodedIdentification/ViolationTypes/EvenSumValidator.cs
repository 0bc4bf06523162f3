/*
 * Checks an EvenSum database and rejects any other type with InvalidOperationException. A
 * violation whose CombinedValue is odd is marked Invalid, with a text listing the value and both
 * participants; even values are marked Valid.
 */
using System;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification.ViolationTypes
{
   internal class EvenSumValidator : ViolationValidatorBase
   {
      public override void Validate(IViolationDatabase violationDatabase)
      {
         if (violationDatabase.ViolationTypeIdentifier.ViolationType != ViolationType.EvenSum)
            throw new InvalidOperationException(
               $@"The violation type of database {violationDatabase.ViolationTypeIdentifier} does not match validator type {
                     ViolationType.EvenSum
                  }!");

         foreach (var violation in violationDatabase.Violations)
            if (violation.CombinedValue % 2 != 0)
            {
               violation.ValidationState = ValidationState.Invalid;
               violation.ViolationText =
                  $@"The calculated value {violation.CombinedValue} of {
                        violation.ViolationParticipants.Item1.BlockName
                     }({violation.ViolationParticipants.Item1.VersionGuid}).{
                        violation.ViolationParticipants.Item1.SignatureData
                     }->{violation.ViolationParticipants.Item1.Value} and {
                        violation.ViolationParticipants.Item2.BlockName
                     }({violation.ViolationParticipants.Item2.VersionGuid}).{
                        violation.ViolationParticipants.Item2.SignatureData
                     }->{violation.ViolationParticipants.Item2.Value} is not even! ";
            }
            else
            {
               // Resets an earlier Invalid state, leaving ViolationText unchanged.
               violation.ValidationState = ValidationState.Valid;
            }
      }
   }
}
