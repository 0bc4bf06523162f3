/*
 * Turns a block declaration into a make entity for its body and works out which named values and
 * named value types that body depends on. The entity builds its Id once in the constructor from
 * the declaration's fully qualified name. It answers the compile-scope question on first request
 * and caches the answer. Dependencies are recomputed on every read of Dependencies. The dependency
 * walk lives in the static BlockDependencyCollector, which the interface entity also calls with a
 * different usage filter, so changes there affect both entities.
 */
using System;
using System.Linq;

using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Type;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using DOLSemantic = Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;

namespace Siemens.Welrator.Lang.Blocks.DOL.Build.MakeEntityProviders
{
    /// <summary>
    /// Make entity for a block body; the interface entity built from the same declaration uses the
    /// same Id string and differs only in Kind.
    /// </summary>
    internal class BlockBodyMakeEntity : IMakeSourceEntity
    {
        internal class DetailFingerprintNames
        {
            internal const string Access = "ACCESS";
        }

        protected IDeclaration m_Declaration;
        private readonly ISwTarget m_Target;
        private readonly ICompileScope m_CompileScope;
        private readonly INamedValueTypesServiceInternal m_NamedValueTypesService;
        /// <summary>
        /// Null until IsInCompileScope is first read; after that it holds the answer, so the
        /// compile scope is asked at most once per instance.
        /// </summary>
        private bool? m_IsInCompileScope = null;

        public BlockBodyMakeEntity(string owner, IDeclaration declaration,
            ISwTarget target, ICompileScope compileScope, INamedValueTypesServiceInternal namedValueTypesService)
        {
            m_NamedValueTypesService = namedValueTypesService ?? throw new ArgumentNullException(nameof(namedValueTypesService));
            m_Declaration = declaration ?? throw new ArgumentNullException(nameof(declaration));
            m_Target = target;
            m_CompileScope = compileScope;
            // Computed once here; a later change to m_Declaration does not update Id.
            Id = CreateId(declaration);

            OriginalOwner = owner;
        }

        public MakeEntityId Id { get; }

        public MakeFingerprint ContentFingerprint => new MakeFingerprint();

        public string OriginalOwner { get; }

        public DetailFingerprintsCollection DetailFingerprints => new DetailFingerprintsCollection();

        /// <summary>
        /// Not cached: each read runs the full symbol walk again and returns a new collection.
        /// </summary>
        public MakeEntityDependencyCollection Dependencies => GetDependencies();

        public bool IsInCompileScope
        {
            get
            {
                // The nullable flag tells "not yet asked" apart from a cached false.
                if (m_IsInCompileScope == null)
                {
                    m_IsInCompileScope = m_CompileScope.IsInScope(m_Declaration);
                }
                return m_IsInCompileScope.Value;
            }
        }

        private MakeEntityDependencyCollection GetDependencies()
        {
            // Read keeps only symbols whose usage shares a bit with Read; the interface entity
            // passes ReadOrWrite instead.
            var result = BlockDependencyCollector.GetDependencies(m_NamedValueTypesService, m_Declaration,
                SymbolUsageKind.Read);
            return result;
        }

        private static MakeEntityId CreateId(IDeclaration declaration) =>
            new MakeEntityId
            {
                Id = declaration.FullyQualifiedName,
                Kind = TiaMakeItemKinds.BlockBody
            };
    }

    /// <summary>
    /// Shared dependency walk for body and interface entities. It adds one dependency for each
    /// matching resolved symbol whose target is a named value or named value type, plus one for the
    /// default value of an instantiated type. Anything it cannot resolve becomes an Undefined-kind
    /// placeholder.
    /// </summary>
    internal static class BlockDependencyCollector
    {
        public static MakeEntityDependencyCollection GetDependencies(INamedValueTypesServiceInternal namedValueTypesService, IDeclaration declaration, SymbolUsageKind usageKind)
        {
            //  Fetch all dependencies of remote named values and remote named value types
            var dependencies = new MakeEntityDependencyCollection();
            // A declaration that carries no symbols gives an empty collection.
            if ((declaration is ISymbolGivingDeclaration symbolGivingDeclaration))
            {
                foreach (var symbol in symbolGivingDeclaration.Symbols)
                {
                    // Bitwise overlap test: a symbol with usage Read plus Instantiate passes a
                    // Read filter because the shared Read bit is set.
                    if ((symbol.UsageKind & usageKind) != SymbolUsageKind.None)
                    {
                        // An unresolved symbol gets an Undefined placeholder and is skipped
                        // afterwards, since every later step reads TargetDeclaration.
                        if (!CheckMissingDeclaration(symbol, d => dependencies.Add(d)))
                        {
                            var makeKind = ToMakeKind(symbol.TargetDeclaration.Kind);
                            // Any other declaration kind maps to null, adds nothing and also skips
                            // the default-value check.
                            if (!string.IsNullOrEmpty(makeKind))
                            {
                                var makeId = CreateDependency(symbol.TargetDeclaration.FullyQualifiedName, makeKind);
                                dependencies.Add(makeId);

                                // Instantiation also depends on the type's default value. Its name
                                // comes from the first named value type definition found for the
                                // target, and it is looked up among the target's own local
                                // declarations.
                                if (symbol.UsageKind.HasFlag(SymbolUsageKind.Instantiate))
                                {
                                    var scopeGivingDeclaration = symbol.TargetDeclaration as DOLSemantic.Declaration.IScopeGivingDeclaration;
                                    // Null when the target gives no scope; that leads to a null
                                    // defaultValue and so to a missing-default placeholder.
                                    var symbols = scopeGivingDeclaration?.LocalScope.GetDeclarations(LookupStrategy.Local);
                                    var typeDefinitions = namedValueTypesService.GetNamedValueTypes(symbol.TargetDeclaration.FullyQualifiedName);
                                    // When there are several definitions, only the first counts;
                                    // when there are none, the name stays null.
                                    var defaultValueName = typeDefinitions.FirstOrDefault()?.DefaultValue.Source;
                                    var defaultValue = symbols?.FirstOrDefault(d => d.Name == defaultValueName);
                                    // A missing default yields an id such as "Colors#Red" for
                                    // target Colors and default name Red.
                                    if (!CheckMissingDefaultValueDeclaration(defaultValue, symbol, defaultValueName, d => dependencies.Add(d)))
                                    {
                                        // The found default value is added only if it is itself a
                                        // named value or named value type.
                                        makeKind = ToMakeKind(defaultValue.Kind);
                                        if (!string.IsNullOrEmpty(makeKind))
                                        {
                                            makeId = CreateDependency(defaultValue.FullyQualifiedName, makeKind);
                                            dependencies.Add(makeId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return dependencies;
        }

        private static bool CheckMissingDefaultValueDeclaration(IDeclaration defaultValueDeclaration, ISymbol symbol,
            string defaultValue, Action<MakeEntityDependency> addDependency)
        {
            if (defaultValueDeclaration == null)
            {
                // Target name and default name are joined by '#'; a null default name leaves just
                // the trailing '#'.
                CreateMissingDependency(symbol.TargetDeclaration.FullyQualifiedName + "#" + defaultValue, addDependency);
                return true;
            }
            return false;
        }

        private static bool CheckMissingDeclaration(ISymbol symbol, Action<MakeEntityDependency> addDependency)
        {
            if (symbol.TargetDeclaration == null)
            {
                // The id is built from the unresolved symbol's name parts joined with '.'; a null
                // join result becomes an empty id.
                CreateMissingDependency(symbol.NameParts.Join(".") ?? "", addDependency);
                return true;
            }
            return false;
        }

        private static void CreateMissingDependency(string id, Action<MakeEntityDependency> addDependency)
        {
            // The Undefined kind marks the dependency as unresolved, unlike the two kinds that
            // ToMakeKind returns.
            var makeItem = CreateDependency(id, TiaMakeItemKinds.Undefined);
            addDependency(makeItem);
        }

        private static MakeEntityDependency CreateDependency(string id, string kind) =>
            new MakeEntityDependency
            {
                DependentEntity = new MakeEntityId { Id = id, Kind = kind }
            };

        /// <summary>
        /// Only NamedValueType and NamedValue have a make kind; callers treat null as "no
        /// dependency".
        /// </summary>
        private static string ToMakeKind(DeclarationKind kind)
        {
            switch (kind)
            {
                case DeclarationKind.NamedValueType:
                    return TiaMakeItemKinds.NamedValueType;
                case DeclarationKind.NamedValue:
                    return TiaMakeItemKinds.NamedValue;
                default:
                    return null;
            }
        }
    }
}
