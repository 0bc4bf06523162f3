namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking
{
    /// <summary>
    /// The symbol factory, as its users call it.
    /// </summary>
    public interface ISymbolFactory
    {
        /// <summary>A condition that matches declarations of the given kinds (the callers pass false for the flag).</summary>
        ISymbolLinkerMatchCondition CreateDeclarationKindMatchCondition(System.Collections.Generic.IList<SemanticModel.Declaration.DeclarationKind> declarationKinds, bool negate);

        /// <summary>A condition that accepts every declaration.</summary>
        ISymbolLinkerMatchCondition CreateDefaultMatchCondition();

        /// <summary>A symbol linker over the semantic tree.</summary>
        ISymbolLinker CreateLinkerInstance(SemanticModel.ISemanticTree semanticTree);
    }
}
