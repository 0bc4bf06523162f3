/*
 * Marks violations Invalid when two or more of them share the same CombinedValue, grouping them in
 * a map from value to violations. Validate checks that the database has the type this validator
 * was built for, prunes the map, and then walks the violations. The first violation with a given
 * value is Valid. Each later one with that value invalidates the whole group and links its members
 * to each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification.ViolationTypes
{
   internal class UniqueCombinedValueValidator : ViolationValidatorBase
   {
      /// <summary>
      /// Lives as long as the validator, so groups can carry over between Validate calls.
      /// </summary>
      private readonly Dictionary<int, List<ICodedIdentificationViolation>> m_Map =
         new Dictionary<int, List<ICodedIdentificationViolation>>();

      private readonly ViolationType m_ViolationType;

      internal UniqueCombinedValueValidator(ViolationType violationType)
      {
         m_ViolationType = violationType;
      }

      public override void Validate(IViolationDatabase violationDatabase)
      {
         if (violationDatabase.ViolationTypeIdentifier.ViolationType != m_ViolationType)
            throw new InvalidOperationException(
               $"The violation type of database {violationDatabase.ViolationTypeIdentifier} does not match validator type {m_ViolationType}!");

         ClearMap();

         // Example: values 5, 8, 5 leave the first 5 and the 8 Valid, then the second 5 makes both
         // 5s Invalid, each related to the other.
         foreach (var codedIdentificationViolation in violationDatabase.Violations)
            if (!m_Map.TryGetValue(codedIdentificationViolation.CombinedValue, out var list))
            {
               codedIdentificationViolation.ValidationState = ValidationState.Valid;
               list = new List<ICodedIdentificationViolation> {codedIdentificationViolation};
               m_Map.Add(codedIdentificationViolation.CombinedValue, list);
            }
            else
            {
               list.Add(codedIdentificationViolation);
               InvalidateViolations(list);
            }
      }

      private void ClearMap()
      {
         // Only violations still in the Unknown state are dropped; Valid and Invalid ones stay,
         // and groups left empty are then removed.
         m_Map.Values.ForEach(t => t.RemoveAll(z => z.ValidationState == ValidationState.Unknown));

         m_Map
            .Where(t => !t.Value.Any())
            .ToList()
            .ForEach(z => m_Map.Remove(z.Key));
      }

      private void InvalidateViolations(IEnumerable<ICodedIdentificationViolation> violations)
      {
         foreach (var violation in violations)
         {
            violation.ValidationState = ValidationState.Invalid;
            violation.ViolationText =
               $"The bsignature value {violation.CombinedValue} is used by multiple violations. For details call RelatedViolations!";

            // Related violations are chosen by Equals, and on each new arrival every member of the
            // group is passed the others again.
            foreach (var relatedViolation in violations.Where(t => !t.Equals(violation)))
               violation.AddRelatedViolation(relatedViolation);
         }
      }
   }
}
