namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>
    /// The semantic tree factory, as its users call it.
    /// </summary>
    public interface ISemanticTreeFactory
    {
        /// <summary>The data provider of the given id (a declaration's DeclarationDataProviderId).</summary>
        DataProvider.IDeclarationDataProvider GetDeclarationDataProvider(System.Guid id);

        /// <summary>The semantic tree of the software target (with the referenced libraries' declarations where asked).</summary>
        ISemanticTree CreateSemanticTree(Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget.ISwTarget swTarget, bool includeReferences = false);

        /// <summary>The semantic tree of the software target, as its domain object gives it.</summary>
        ISemanticTree CreateSemanticTree(Siemens.Welrator.Lang.SwTarget.DOLExternal.ISplSwTarget swTarget, bool includeReferences = false);

        /// <summary>The lookup over the given semantic tree.</summary>
        ISemanticTreeLookup GetSemanticTreeLookup(ISemanticTree semanticTree);
    }
}
