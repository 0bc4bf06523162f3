using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification;

namespace Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping
{
  /// <summary>
  /// This class verifies that the value of the user constant is the same as the corresponding b-signature.
  /// </summary>
  internal class BSignatureValueToLocalConstantsVerifier : IIdentifierMappingVisitor<bool, IBSignatureViolationResolver>
  {
    /// <summary>
    /// The failsafe library coded protection.
    /// </summary>
    private readonly ILibraryCodedProtection m_LibraryCodedProtection;

    /// <summary>
    /// Initializes a new instance of the <see cref="BSignatureValueToLocalConstantsVerifier"/> class.
    /// </summary>
    /// <param name="libraryCodedProtection">The library coded protection.</param>
    /// <exception cref="ArgumentNullException">Occurs when <see cref="ILibraryCodedProtection"/> is null.</exception>
    public BSignatureValueToLocalConstantsVerifier(ILibraryCodedProtection libraryCodedProtection)
    {
      if (libraryCodedProtection == null)
      {
        throw new ArgumentNullException(nameof(libraryCodedProtection));
      }

      m_LibraryCodedProtection = libraryCodedProtection;
      // The reader is created and executed on first use only, so verifiers that never see a coded
      // identification check skip the repository update.
      CodedIdentificationViolationReader = new Lazy<ICodedIdentificationViolationReader>(() =>
        {
          ICodedIdentificationViolationReader reader = m_LibraryCodedProtection.GetCodedIdentificationViolationReader();
          reader.Exectute(m_LibraryCodedProtection.GetSignatureRepositoryUpdate());
          return reader;
        });
    }
    private Lazy<ICodedIdentificationViolationReader> CodedIdentificationViolationReader { get; }

    /// <summary>
    /// Accepts the specified mapping.
    /// It checks values of b-signature and user constants and added them to violation resolver if necessary.
    /// </summary>
    /// <param name="mapping">Mapping between b-signature and user constant</param>
    /// <param name="violationResolver">Defines violations and their resolve method</param>
    /// <returns>True, if method executed normal, otherwise false.</returns>
    /// <exception cref="ArgumentNullException">Mapping could not be null</exception>
    public bool Accept(ILibraryIdentifierMapping mapping, IBSignatureViolationResolver violationResolver)
    {
      if (mapping == null)
      {
        throw new ArgumentNullException(nameof(mapping));
      }
      
      if (mapping.IsBSignatureMapping)
      {
        // The checks are exclusive and in priority order: value mismatch first, then unused
        // constant, then coded identification validity.
        if (mapping.TryGetBSignature(out IPersistedBSignature bSignatureFromRepository))
        {
          // The repair action captures the repository value, so running it later writes the value
          // the check saw.
          if (bSignatureFromRepository.BSignatureValue != mapping.BSignatureDataMember.GetValue<int>())
          {
            string violation = string.Format("The bsignature value {0} is different to the user constant {1} value {2}.",
                                             bSignatureFromRepository.BSignatureValue,
                                             bSignatureFromRepository.LocalConstantDefinition.LocalConstantName,
                                             mapping.BSignatureDataMember.GetValue<int>());
            violationResolver.AddViolation(new BSignatureViolation(violation,
              () => mapping.BSignatureDataMember.SetValue(bSignatureFromRepository.BSignatureValue)));
          }
          else if (!mapping.CodeConstantExists && !m_LibraryCodedProtection.IsUserConstantExplicitlyUsed(mapping.BSignatureDataMember))
          {
            string violationText = $"The bsignature {bSignatureFromRepository.LocalConstantDefinition.LocalConstantName} is not used in the code and not marked as compiler relevant.";
            violationResolver.AddViolation(new BSignatureViolation(violationText,
                                                                       () =>
                                                                       {
                                                                         // The repair removes both the persisted signature
                                                                         // and the local constant.
                                                                         bSignatureFromRepository.Delete();
                                                                         mapping.BSignatureDataMember.DeleteVariable();
                                                                       }));
          }
          else if (violationResolver.IsBlockInvolvedInCodedIdentification && !IsValidInContextOfCodedIdentification(violationResolver, bSignatureFromRepository, out IEnumerable<ICodedIdentificationViolation> codedIdentificationViolations))
          {
            StringBuilder violation = new StringBuilder();
            codedIdentificationViolations.ToList().ForEach(t => violation.AppendLine(t.ViolationText));
            violationResolver.AddViolation(new BSignatureViolation(violation.ToString(), () => violationResolver.RecreateBSignature(bSignatureFromRepository, mapping)));
          }
        }
        else if (mapping.UserConstantExists)
        {
          // Example text: "No bsignature exists to the user none-used constant C1." when the
          // constant is not used in code.
          string violation = "No bsignature exists to the user " + (mapping.CodeConstantExists ? string.Empty : "none-") + "used constant " + mapping.LocalConstantName + ".";
          violationResolver.AddViolation(new BSignatureViolation(violation, () => ResolveNoExistingBSignatureViolation(mapping, violationResolver)));
        }
      }
      return true;
    }

    /// <summary>
    /// Determines whether the specified bSignatures valid in context of coded identification.
    /// </summary>
    /// <param name="violationResolver">The violation resolver.</param>
    /// <param name="bSignature">The b signature.</param>
    /// <param name="violations">The violations.</param>
    /// <returns>True, if the specified bSignatures valid in context of coded identification, otherwise false.</returns>
    private bool IsValidInContextOfCodedIdentification(IBSignatureViolationResolver violationResolver, IBSignature bSignature, out IEnumerable<ICodedIdentificationViolation> violations)
    {
      return CodedIdentificationViolationReader.Value.Validate(violationResolver.Block.VersionGuid, bSignature, out violations);
    }

    /// <summary>
    /// Resolves the no existing b signature violation.
    /// </summary>
    /// <param name="mappingToUserConstant">The mapping to user constant.</param>
    /// <param name="violationResolver">The violation resolver.</param>
    private void ResolveNoExistingBSignatureViolation(ILibraryIdentifierMapping mappingToUserConstant, IBSignatureViolationResolver violationResolver)
    {
      if (mappingToUserConstant.CodeConstantExists)
      {
        // The constant is set to zero first because assignment only fills zero-valued constants.
        mappingToUserConstant.BSignatureDataMember.SetValue(0);
        m_LibraryCodedProtection.AssignBSignatureValueToUserConstant(mappingToUserConstant.Block, mappingToUserConstant.BSignatureDataMember, violationResolver);
      }
      else if (!m_LibraryCodedProtection.IsUserConstantExplicitlyUsed(mappingToUserConstant.BSignatureDataMember))
      {
        // Explicitly used constants are kept, even without a signature or use in code.
        mappingToUserConstant.BSignatureDataMember.DeleteVariable();
      }
    }
  }
}
