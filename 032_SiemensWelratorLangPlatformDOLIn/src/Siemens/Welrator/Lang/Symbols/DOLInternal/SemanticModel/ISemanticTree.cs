namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
	/// <summary>
	/// The semantic model of a software target: its declarations and symbols, as the name checks and
	/// the intellisense read it. Implemented by the PLC languages.
	/// </summary>
	public interface ISemanticTree
	{
		/// <summary>The declaration of the program, whose scope holds the global declarations.</summary>
		Declaration.IDeclaration RootDeclaration { get; }
	}
}
