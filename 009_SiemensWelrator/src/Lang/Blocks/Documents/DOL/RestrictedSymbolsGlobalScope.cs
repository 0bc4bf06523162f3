/*
 * Supplies one shared restricted-symbol scope for global checks: the Global check mode, no
 * software target, empty namespace and entity names, and an undefined context kind.
 */
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class RestrictedSymbolsGlobalScope : IRestrictedSymbolsScope
    {
        public static IRestrictedSymbolsScope Instance { get; } = new RestrictedSymbolsGlobalScope();

        /// <summary>
        /// The constructor is private, so Instance is the only object; UdtDirector and
        /// PropertyHandler pass this one scope when they check names.
        /// </summary>
        private RestrictedSymbolsGlobalScope()
        {

        }

        public RestrictedSymbolsCheckMode CheckMode => RestrictedSymbolsCheckMode.Global;

        public Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget.ISwTarget SwTarget => null;

        public string NamespaceOfContextObject => string.Empty;

        public string EntityNameOfContextObject => string.Empty;

        public Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.DeclarationKind ContextObjectKind =>  Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.DeclarationKind.Undefined;
    }
}
