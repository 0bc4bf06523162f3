namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.CrossReference.DOLExternal;

  /// <summary>
  /// Interface for IdentXRefLocationUpdate with symbol path volatile design support.
  /// </summary>
  public interface IIdentXRefLocationUpdateForSymbolPathRequested
  {
    /// <summary>
    /// Return true if ident is in the list of idents to add a symbol in case the symbol needed is not set yet
    /// </summary>
    /// <param name="ident">ident to test.</param>
    /// <returns>true if correct ident.</returns>
    bool IsIdentToAddSymbol(IIdent ident);

    /// <summary>
    /// Update the access kind according to the access point.
    /// </summary>
    /// <param name="interfaceAccess">ident to extract access kind from.</param>
    /// <param name="uID">UID of this interface access.</param>
    /// <param name="isSymbolPathAllowed">Is symbol path allowed for this access.</param>
    /// <returns>true of the update is done, false otherwise.</returns>
    bool UpdateAccessKind(IIdent interfaceAccess, int uID, bool isSymbolPathAllowed);

    /// <summary>
    /// Return true if access kind regarding symbol path or absolute must be updated.
    /// </summary>
    /// <param name="interfaceAccess">ident to extract access kind from.</param>
    /// <param name="uID">UID of this interface access.</param>
    /// <param name="isSymbolPathAllowed">Is symbol path allowed for this access.</param>
    /// <returns>true of the update is done, false otherwise.</returns>
    bool IsUpdateAccessKindRequired(IIdent interfaceAccess, int uID, bool isSymbolPathAllowed);

    /// <summary>
    /// Returns true if the ident contains a symbol path spec.
    /// </summary>
    /// <param name="interfaceAccess">ident to test.</param>
    /// <returns>true if there is a symbol path spec.</returns>
    bool IsSymbolPathRequested(IIdent interfaceAccess);

    /// <summary>
    /// Get the corresponding access kind: basic one or in all symbol format.
    /// </summary>
    /// <param name="origAccessKind">The original access kind to updated.</param>
    /// <param name="isSymbolPathRequested">true if access to use is the one with knowledge of all symbol path to this ident.</param>
    /// <returns>The new access kind: basic one or in all symbol format.</returns>
    CrossRefAccessKind GetBasicOrAndSymbolAccessKind(CrossRefAccessKind origAccessKind, bool isSymbolPathRequested);
  }
}
