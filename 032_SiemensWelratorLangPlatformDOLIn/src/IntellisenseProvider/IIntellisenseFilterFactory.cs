/*
 * Creates intellisense filters from sets: one from names that are not allowed, the other from
 * declaration kinds that are allowed.
 */
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider
{
	public interface IIntellisenseFilterFactory
	{
		IIntellisenseFilter CreateFullyQualifiedNameFilter(HashSet<string> notAllowedNames);
		IIntellisenseFilter CreateDeclarationKindFilter(HashSet<DeclarationKind> allowedKinds);
	}
}
