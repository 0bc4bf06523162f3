namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>
    /// The semantic tree factory, as its users call it.
    /// </summary>
    public interface ISemanticTreeFactory
    {
        /// <summary>The data provider of the given id (a declaration's DeclarationDataProviderId).</summary>
        DataProvider.IDeclarationDataProvider GetDeclarationDataProvider(System.Guid id);

        /// <summary>The semantic tree of the software target (the callers pass false for the flag).</summary>
        ISemanticTree CreateSemanticTree(Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget.ISwTarget target, bool forceRecreate);
    }
}
