/*
 * Updates symbol usages under a parent declaration in a software target from a list of rename
 * contexts, returning whether it succeeded.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
	public interface ISymbolUsageAdaptationSupport
	{
		bool UpdateSymbols(ISwTarget target, IDeclaration parentDeclaration, List<RenameSymbolContext> renameSymbolContexts);
	}
}
