using Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature;

namespace Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping
{
  /// <summary>
  /// This class resets the user constant value to 0. So the value will be overwritten every time the compile process is run.
  /// </summary>
  internal class BSignatureValueToLocalConstantResetter : BSignatureValueToLocalConstantVisitorBase
  {
    /// <summary>
    /// Method which determines the identifier mapping type and does it's job
    /// </summary>
    /// <param name="libraryIdentifierMapping">Identifier mapping</param>
    /// <param name="violationResolver">Visitors decides what to do with distinguished mapping</param>
    /// <returns></returns>
    protected override bool OnAccept(ILibraryIdentifierMapping libraryIdentifierMapping, IBSignatureViolationResolver violationResolver)
    {
      // Resetting the constant to zero lets the assigner write a fresh value on the next run,
      // since it only fills zero constants.
      libraryIdentifierMapping.BSignatureDataMember.SetValue(0);
      DeleteOldSignature(libraryIdentifierMapping);
      return true;
    }
  }
}
