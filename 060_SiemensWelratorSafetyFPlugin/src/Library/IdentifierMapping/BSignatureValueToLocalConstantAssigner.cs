using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature;

namespace Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping
{
  /// <summary>
  /// This class assigns the user constant value based on the given b-signature
  /// </summary>
  internal class BSignatureValueToLocalConstantAssigner : BSignatureValueToLocalConstantVisitorBase
  {
    /// <summary>
    /// Method which determines the identifier mapping type and does it's job
    /// </summary>
    /// <param name="libraryIdentifierMapping">Identifier mapping</param>
    /// <param name="violationResolver">Visitors decides what to do with distinguished mapping</param>
    /// <returns></returns>
    protected override bool OnAccept(ILibraryIdentifierMapping libraryIdentifierMapping, IBSignatureViolationResolver violationResolver)
    {
      var constant = libraryIdentifierMapping.BSignatureDataMember;

      // Only B-signature mappings whose constant is still zero get a value; a constant that
      // already holds a value is left alone.
      if (libraryIdentifierMapping.IsBSignatureMapping &&
          (constant.GetValue<int>() == 0)) // This check is to prevent wrong variable assignment in case there are 2 local constants which doesn't have a b-signature but their value is 0.
      {
        // The old persisted signature is deleted first so that GetOrCreateBSignature creates a new
        // one instead of returning the stale value.
        DeleteOldSignature(libraryIdentifierMapping);

        var bSignature = (IPersistedBSignature)libraryIdentifierMapping.GetOrCreateBSignature();

        constant.SetValue(bSignature.BSignatureValue);

        // The repository update and the validation run only when the coded identification content
        // really changed.
        if (violationResolver.IsBlockInvolvedInCodedIdentification && violationResolver.LibraryPrepareTasks.UpdateCodedIdentificationContent((IEngineeringBlock)libraryIdentifierMapping.Block, bSignature))
        {
          violationResolver.LibraryPrepareTasks.UpdateRepositorySignatureValueAndValidate(bSignature);
          if (!violationResolver.LibraryPrepareTasks.IsValidInContextOfCodedIdentification(violationResolver.Block, bSignature, out _))
          {
            violationResolver.RecreateBSignature(bSignature, libraryIdentifierMapping);
          }
        }
      }
      return true;
    }
  }
}
