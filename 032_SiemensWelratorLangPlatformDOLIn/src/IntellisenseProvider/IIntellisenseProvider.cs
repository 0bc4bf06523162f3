/*
 * Returns declarations of a semantic tree for typed input, searched from a starting scope, given a
 * list of filters of the IIntellisenseFilter kind.
 */
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider
{
	public interface IIntellisenseProvider
	{
		IEnumerable<IDeclaration> GetHits(
			string startingScope,
			string input,
			ISemanticTree tree,
			IList<IIntellisenseFilter> filters);
	}
}
