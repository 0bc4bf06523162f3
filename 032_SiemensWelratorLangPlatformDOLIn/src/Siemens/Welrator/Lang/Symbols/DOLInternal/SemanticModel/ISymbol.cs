namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
	/// <summary>
	/// A symbol of the semantic model: a name that a declaration is referenced by. Implemented by
	/// the PLC languages.
	/// </summary>
	public interface ISymbol
	{
		/// <summary>The declaration the symbol stands in.</summary>
		Declaration.IDeclaration ParentDeclaration { get; }
	}
}
