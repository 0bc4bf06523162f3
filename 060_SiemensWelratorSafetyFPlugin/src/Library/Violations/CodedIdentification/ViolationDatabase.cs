/*
 * Holds the coded-identification violations of one violation type and safety system version,
 * together with the validator that judges them. Values are loaded from a b-signature repository
 * reader into every violation, after which the validator sets each violation's state.
 * UpdateRepositoryAndValidate reloads everything from a cleared reader.
 * UpdateBSignatureValueAndValidate does a full load only on its first use and afterwards updates
 * violations for a single signature. IsValid and IsBlockInvolved only read the current states and
 * do not validate again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification.ViolationTypes;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification
{
   internal class ViolationDatabase : IViolationDatabase
   {
      private readonly List<ICodedIdentificationViolation> m_ViolationMap;
      private readonly IViolationDatabaseValidator m_ViolationDatabaseValidator;
      /// <summary>
      /// False until values have been loaded once into all violations.
      /// </summary>
      private bool m_ValuesInitialized;

      public ViolationDatabase(ViolationTypeIdentifier violationTypeIdentifier,
         IViolationDatabaseValidator violationDatabaseValidator)
      {
         if (violationDatabaseValidator == null) throw new ArgumentNullException( "violationDatabaseValidator" );

         m_ViolationDatabaseValidator = violationDatabaseValidator;
         ViolationTypeIdentifier = violationTypeIdentifier;
         m_ViolationMap = new List<ICodedIdentificationViolation>();
         m_ValuesInitialized = false;
      }

      #region IViolationDatabase Members

      public ViolationTypeIdentifier ViolationTypeIdentifier { get; }

      public IEnumerable<ICodedIdentificationViolation> Violations => m_ViolationMap;

      public void AddViolation(ICodedIdentificationViolation codedIdentificationViolation)
      {
         m_ViolationMap.Add(codedIdentificationViolation);
      }

      public void Validate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader,
         out IEnumerable<ICodedIdentificationViolation> invalidViolations)
      {
         UpdateRepositoryAndValidate(signatureRepositoryReader);

         // Copied into a list, so later revalidation does not change what the caller received.
         invalidViolations =
            m_ViolationMap.Where(t => t.ValidationState == ValidationState.Invalid).ToList();
      }

      public bool IsValid(Guid versionGuid,
         IBSignature bSignature,
         out IEnumerable<ICodedIdentificationViolation> invalidViolations)
      {
         // Left as a deferred query, so enumerating it later reflects the states at that time
         // rather than at this call.
         invalidViolations =
            m_ViolationMap.Where(t => t.IsBSignatureInvolved(versionGuid, bSignature) &&
                                      t.ValidationState == ValidationState.Invalid);

         return !invalidViolations.Any();
      }

      public bool IsBlockInvolved(IEngineeringBlock block)
      {
         return m_ViolationMap.Any(t => t.IsBlockInvolved(block));
      }

      #endregion

      public void UpdateRepositoryAndValidate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader)
      {
         // The reader is cleared before the violations read their values from it.
         signatureRepositoryReader.Clear();
         UpdateValueDatabase(signatureRepositoryReader);

         m_ViolationDatabaseValidator.Validate(this);
      }

      private void UpdateValueDatabase(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader)
      {
         Violations.ForEach(t => t.UpdateValues(signatureRepositoryReader));

         m_ValuesInitialized = true;
      }

      public void UpdateBSignatureValueAndValidate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader,
         IBSignature signature)
      {
         // On the first call all values are loaded, without clearing the reader first.
         if (!m_ValuesInitialized)
         {
            UpdateValueDatabase(signatureRepositoryReader);
         }
         else
         {
            // Throws InvalidCastException when the signature is not an IPersistedBSignature or its
            // descriptor's block is not an IEngineeringBlock.
            var versionGuid = ((IEngineeringBlock)((IPersistedBSignature)signature).SignatureDescriptor.DescriptorDeterminer.Block).VersionGuid;
            Violations.ForEach(t => t.TryUpdateValue(versionGuid, signature));
         }

         // Validation runs after both the full load and the single-signature update.
         m_ViolationDatabaseValidator.Validate(this);
      }
   }
}
