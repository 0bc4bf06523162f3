/*
 * Supplies one shared IRestrictedSymbolsScope with no context object: unspecified check mode, no
 * software target, empty namespace and entity names, and no declaration kind.
 */
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export
{
    internal class RestrictedSymbolsGlobalScope : IRestrictedSymbolsScope
    {
        public static IRestrictedSymbolsScope Instance { get; } = new RestrictedSymbolsGlobalScope();

        public RestrictedSymbolsCheckMode CheckMode => RestrictedSymbolsCheckMode.Unspecified;

        public ISwTarget SwTarget => null;

        public string NamespaceOfContextObject => string.Empty;

        public string EntityNameOfContextObject => string.Empty;

        public DeclarationKind ContextObjectKind => DeclarationKind.None;

        /// <summary>
        /// The private constructor keeps Instance as the only object of this class.
        /// </summary>
        private RestrictedSymbolsGlobalScope() { }
    }
}
