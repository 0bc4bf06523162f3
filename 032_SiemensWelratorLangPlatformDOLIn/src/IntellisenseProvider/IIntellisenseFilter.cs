/*
 * A predicate that decides whether one declaration may appear among intellisense hits.
 */
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider
{
	public interface IIntellisenseFilter
	{
		bool IsValidElement(IDeclaration declaration);
	}
}
