using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature;

namespace Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping
{
  /// <summary>
  /// Base class of the visitor which sets the userconstants to the corresponding b-signatures.
  /// </summary>
  internal abstract class BSignatureValueToLocalConstantVisitorBase : IIdentifierMappingVisitor<bool, IBSignatureViolationResolver>
  {
    /// <summary>
    /// Method which determines the identifier mapping type and does it's job
    /// </summary>
    /// <param name="mapping">Identifier mapping</param>
    /// <param name="violationResolver">Visitors decides what to do with distinguished mapping</param>
    /// <returns></returns>
    public bool Accept(ILibraryIdentifierMapping mapping, IBSignatureViolationResolver violationResolver)
    {
      return OnAccept(mapping, violationResolver);
    }
    
    /// <summary>
    /// Overwrite this method for implementing the real visitor algorithm of concrete visitor classes.
    /// </summary>
    /// <param name="libraryIdentifierMapping">Identifier mapping</param>
    /// <param name="violationResolver">Visitors decides what to do with distinguished mapping</param>
    /// <returns></returns>
    protected abstract bool OnAccept(ILibraryIdentifierMapping libraryIdentifierMapping, IBSignatureViolationResolver violationResolver);

    /// <summary>
    /// Deletes the already existing signature.
    /// </summary>
    /// <param name="identifierMappingToPersistedBSignature">Data of b-signature</param>
    protected void DeleteOldSignature(IIdentifierMappingToPersistedBSignature identifierMappingToPersistedBSignature)
    {
      // A missing signature is not an error; nothing is deleted then.
      if (identifierMappingToPersistedBSignature.TryGetBSignature(out IPersistedBSignature persistedBSignature))
      {
        persistedBSignature.Delete();
      }
    }
  }
}
