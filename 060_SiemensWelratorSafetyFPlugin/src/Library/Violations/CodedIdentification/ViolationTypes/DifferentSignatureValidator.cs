/*
 * Checks a DifferentSignature database and rejects any other type with InvalidOperationException.
 * Each violation whose two participants have the same Value is marked Invalid, with a text naming
 * both sides; every other violation is marked Valid.
 */
using System;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification.ViolationTypes
{
   internal class DifferentSignatureValidator : ViolationValidatorBase
   {
      public override void Validate(IViolationDatabase violationDatabase)
      {
         if (violationDatabase.ViolationTypeIdentifier.ViolationType != ViolationType.DifferentSignature)
            throw new InvalidOperationException(
               $@"The violation type of database {violationDatabase.ViolationTypeIdentifier} does not match validator type {
                     ViolationType.DifferentSignature
                  }!");

         foreach (var violation in violationDatabase.Violations)
            if (violation.ViolationParticipants.Item1.Value == violation.ViolationParticipants.Item2.Value)
            {
               violation.ValidationState = ValidationState.Invalid;
               // The text gives BlockName(VersionGuid).SignatureData->Value for each participant,
               // joined by "is not different to".
               violation.ViolationText =
                  $@"{violation.ViolationParticipants.Item1.BlockName}({
                        violation.ViolationParticipants.Item1.VersionGuid
                     }).{violation.ViolationParticipants.Item1.SignatureData}->{
                        violation.ViolationParticipants.Item1.Value
                     } is not different to {violation.ViolationParticipants.Item2.BlockName}({
                        violation.ViolationParticipants.Item2.VersionGuid
                     }).{violation.ViolationParticipants.Item2.SignatureData}->{
                        violation.ViolationParticipants.Item2.Value
                     }!";
            }
            else
            {
               // An earlier Invalid state becomes Valid here, but ViolationText is left as it was.
               violation.ValidationState = ValidationState.Valid;
            }
      }
   }
}
