namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
    /// <summary>
    /// Told of the declarations of a software target that were deleted and added (or, with resetAll,
    /// that all of them must be read again), as the declaration data providers call their subscribers.
    /// </summary>
    public delegate void HandleEntityDeclarationChanges(
        Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget.ISwTarget swTarget,
        bool resetAll,
        System.Collections.Generic.IList<Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider.DeclarationData> deletedDeclarationData,
        System.Collections.Generic.IList<Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider.DeclarationData> addedDeclarationData);
}
