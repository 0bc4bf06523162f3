/*
 * Immutable record of one symbol rename: the old and new names, the source declaration and the
 * referenced symbol.
 */
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
	public struct RenameSymbolContext
	{
		public string OldEntityName { get; }

		public string NewEntityName { get; }

		public ISymbol ReferencedSymbol { get; }

		public IDeclaration SourceDeclaration { get; }

		/// <summary>
		/// Unlike RenameContext, nothing here is checked, so any member may be null; the parameters
		/// put the declaration before the symbol.
		/// </summary>
		public RenameSymbolContext(string oldName, string newName, IDeclaration sourceDeclaration, ISymbol referencedSymbols)
		{
			OldEntityName = oldName;
			NewEntityName = newName;
			SourceDeclaration = sourceDeclaration;
			ReferencedSymbol = referencedSymbols;
		}
	}
}
