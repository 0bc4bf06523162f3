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

		/// <summary>The declaration the symbol names, null where the name resolves to none.</summary>
		Declaration.IDeclaration TargetDeclaration { get; }

		/// <summary>The parts of the name as written.</summary>
		System.Collections.Generic.IEnumerable<string> NameParts { get; }

		/// <summary>How the symbol is used.</summary>
		SymbolUsageKind UsageKind { get; }
	}
}
