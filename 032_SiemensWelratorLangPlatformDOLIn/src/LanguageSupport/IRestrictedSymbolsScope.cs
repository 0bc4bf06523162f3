/*
 * Context of a restricted-symbol check: check mode flags, software target, and the context
 * object's namespace, entity name and declaration kind.
 */
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport
{
	public interface IRestrictedSymbolsScope
	{
		RestrictedSymbolsCheckMode CheckMode { get; }
		ISwTarget SwTarget { get; }
		string NamespaceOfContextObject { get; }
		string EntityNameOfContextObject { get; }
		DeclarationKind ContextObjectKind { get; }
	}
}
