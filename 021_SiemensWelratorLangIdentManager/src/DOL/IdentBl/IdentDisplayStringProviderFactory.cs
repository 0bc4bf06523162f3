/*
 * Builds ident display-string providers by turning a requested strategy enum value into a strategy
 * object and pairing it with a mnemonic constants provider. The public overloads chain into each
 * other: the parameterless one asks for Default, the strategy-only one adds the constant parser
 * given to the constructor, that parser is wrapped in a MnemonicConstantsProviderDynamic, and the
 * last overload builds the strategy and wraps both in an IdentDisplayStringProvider. Strategy
 * selection first lets a globally forced display strategy from FeatureNamespaces replace the
 * requested value, then maps it to a legacy, relative, fully qualified, verbatim or dispatching
 * strategy. Every display-string provider inside those strategies comes from a call to the
 * injected factory with the same restricted-symbols provider.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class IdentDisplayStringProviderFactory : IIdentDisplayStringProviderFactoryPrivate, IIdentDisplayStringProviderFactory
    {
        /// <summary>
        /// Used by the parameterless and strategy-only overloads; the overload taking a constant
        /// parser can use a different one instead.
        /// </summary>
        private readonly IParseConstants m_ConstantParserLogic;
        /// <summary>
        /// Passed to every display-string provider created here and also directly to the Default
        /// dispatcher, so all strategies from one factory check restricted symbols through this one
        /// instance.
        /// </summary>
        private readonly IRestrictedSymbolsProvider m_RestrictedSymbolsProvider;
        private readonly IDisplayStringProviderFactory m_DisplayStringProviderFactory;

        internal IdentDisplayStringProviderFactory(IParseConstants constantParsingLogic, IRestrictedSymbolsProvider restrictedSymbolsProvider, IDisplayStringProviderFactory displayStringProviderFactory)
        {
            // The null checks run here so that a missing dependency fails at construction with the
            // parameter's name, rather than later while a strategy is being built.
            m_ConstantParserLogic = constantParsingLogic ?? throw new ArgumentNullException("constantParsingLogic");
            m_RestrictedSymbolsProvider = restrictedSymbolsProvider ?? throw new ArgumentNullException("restrictedSymbolsProvider");
            m_DisplayStringProviderFactory =
                displayStringProviderFactory ?? throw new ArgumentNullException("displayStringProviderFactory");
        }

        public IIdentDisplayStringProvider CreateIdentDisplayStringProvider()
        {
            // With no forced strategy set, this yields the DispatchRelativeForNamespacesStrategy
            // that the Default case builds.
            return CreateIdentDisplayStringProvider(IdentDisplayStringStrategies.Default);
        }
        
        public IIdentDisplayStringProvider CreateIdentDisplayStringProvider(IdentDisplayStringStrategies strategy)
        {
            return CreateIdentDisplayStringProvider(m_ConstantParserLogic, strategy);
        }

        public IIdentDisplayStringProvider CreateIdentDisplayStringProvider(IParseConstants constantParsingLogic, IdentDisplayStringStrategies strategy)
        {
            // A new dynamic mnemonic provider is wrapped around the given parser on each call, so
            // two providers created here never share one.
            IMnemonicConstantsProvider provider = new MnemonicConstantsProviderDynamic(constantParsingLogic);
            return CreateIdentDisplayStringProvider(provider, strategy);
        }

        /// <summary>
        /// The strategy can be null for an unhandled enum value, and it is handed to
        /// IdentDisplayStringProvider without a check.
        /// </summary>
        public IIdentDisplayStringProviderPrivate CreateIdentDisplayStringProvider(IMnemonicConstantsProvider mnemonicConstantsProvider, IdentDisplayStringStrategies strategy)
        {
            IIdentDisplayStringStrategy strategyFromEnum = CreateStrategyFromEnum(strategy);

            return new IdentDisplayStringProvider(mnemonicConstantsProvider, strategyFromEnum);
        }

        /// <summary>
        /// Returns null for an enum value that no case handles (Undef), so callers must be ready for a
        /// null strategy when new values are added.
        /// </summary>
        internal IIdentDisplayStringStrategy CreateStrategyFromEnum(IdentDisplayStringStrategies strategy)
        {
            // The forced value overrides whatever the caller asked for whenever it is not Default;
            // for example, with a forced Legacy a request for XRef, Writable or Verbatim still
            // returns a LegacyIdentDisplayStringStrategy.
            if (FeatureNamespaces.ForcedDisplayStrategy != DisplayStringStrategies.Default)
            {
                // GetMatchingIdentDisplayStringStrategy throws ArgumentOutOfRangeException for a
                // forced value it does not map, so such a setting makes every strategy creation
                // throw.
                strategy = GetMatchingIdentDisplayStringStrategy(FeatureNamespaces.ForcedDisplayStrategy);
            }

            switch (strategy)
            {
                case IdentDisplayStringStrategies.Legacy:
                    return CreateLegacyIdentDisplayStringStrategy();
                case IdentDisplayStringStrategies.FullyQualified:
                    // Builds the same strategy as Writable and
                    // FullQualifiedLegacyWithGlobalIdentifier below, so these cases differ only in
                    // name.
                    return CreateFullyQualifiedIdentDisplayStringStrategy(DisplayStringStrategies.FullyQualified);
                case IdentDisplayStringStrategies.FullyQualifiedForNamespaces:
                    // The dispatcher gets a legacy strategy and a fully qualified one whose
                    // provider uses the FullyQualifiedForNamespaces display strategy.
                    return new DispatchFullyQualifiedForNamespacesStrategy(
                        CreateLegacyIdentDisplayStringStrategy(),
                        CreateFullyQualifiedIdentDisplayStringStrategy(
                            DisplayStringStrategies.FullyQualifiedForNamespaces));
                case IdentDisplayStringStrategies.RelativeFullyQualified:
                // What is used in code, relative to the caller (Ident.Display).
                case IdentDisplayStringStrategies.Relative:
                case IdentDisplayStringStrategies.Simple:
                    // All three cases share one relative strategy backed by a provider with the
                    // RelativeFullyQualified display strategy.
                    return CreateRelativeIdentDisplayStringStrategy();
                // Cross-references keep the legacy appearance (IIdentDisplay).
                case IdentDisplayStringStrategies.XRef:
                    return CreateLegacyIdentDisplayStringStrategy();
                // With the scope identifiers, as written back into code and as the fully qualified
                // name with its global identifier (IIdentDisplay.GetFullyQualifiedName(true)).
                case IdentDisplayStringStrategies.Writable:
                case IdentDisplayStringStrategies.FullQualifiedLegacyWithGlobalIdentifier:
                    return CreateFullyQualifiedIdentDisplayStringStrategy(DisplayStringStrategies.FullyQualified);
                // Names as stored, without quotes or scope identifiers: the symbol keys, the legacy
                // display without quotes and the fully qualified name without its identifier.
                case IdentDisplayStringStrategies.Verbatim:
                case IdentDisplayStringStrategies.ClassicWithAttributesNoQuotes:
                case IdentDisplayStringStrategies.FullyQualifiedClassic:
                case IdentDisplayStringStrategies.FullyQualifiedWithoutScopeIdentifier:
                    // Unlike the other strategies, the verbatim one is built without any
                    // display-string provider.
                    return new VerbatimIdentDisplayStringStrategy();
                // Default and RelativeForNamespaces build the same dispatcher, so changing one
                // changes the other. The value forms and the recursive one, whose text no caller
                // reads apart, take the default.
                case IdentDisplayStringStrategies.Default:
                case IdentDisplayStringStrategies.RelativeForNamespaces:
                case IdentDisplayStringStrategies.Recursive:
                case IdentDisplayStringStrategies.BitlessValue:
                case IdentDisplayStringStrategies.NonaliasValue:
                    // This dispatcher holds all three base strategies plus the restricted-symbols
                    // provider; the fully qualified one uses the plain FullyQualified display
                    // strategy.
                    return new DispatchRelativeForNamespacesStrategy(
                        CreateLegacyIdentDisplayStringStrategy(),
                        CreateRelativeIdentDisplayStringStrategy(),
                        CreateFullyQualifiedIdentDisplayStringStrategy(DisplayStringStrategies.FullyQualified), m_RestrictedSymbolsProvider);
                case IdentDisplayStringStrategies.FullyQualifiedWithoutStructureInfo:
                    // Same dispatcher type as the FullyQualifiedForNamespaces case; the only
                    // difference is that its inner fully qualified strategy uses the
                    // FullyQualified display strategy.
                    return new DispatchFullyQualifiedForNamespacesStrategy(
                        CreateLegacyIdentDisplayStringStrategy(),
                        CreateFullyQualifiedIdentDisplayStringStrategy(
                            DisplayStringStrategies.FullyQualified));
            }

            return null;
        }

        /// <summary>
        /// The legacy strategy needs two providers: the legacy one for names and a fully qualified
        /// one, which it uses to render named value types.
        /// </summary>
        private LegacyIdentDisplayStringStrategy CreateLegacyIdentDisplayStringStrategy()
        {
            return new LegacyIdentDisplayStringStrategy(
                m_DisplayStringProviderFactory.CreateDisplayStringProvider(
                    DisplayStringStrategies.Legacy,
                    m_RestrictedSymbolsProvider),
                m_DisplayStringProviderFactory.CreateDisplayStringProvider(
                    DisplayStringStrategies.FullyQualified,
                    m_RestrictedSymbolsProvider));
        }

        private FullyQualifiedIdentDisplayStringStrategy CreateFullyQualifiedIdentDisplayStringStrategy(
            DisplayStringStrategies strategy)
        {
            return
                new FullyQualifiedIdentDisplayStringStrategy(
                    m_DisplayStringProviderFactory.CreateDisplayStringProvider(strategy,
                        m_RestrictedSymbolsProvider));
        }

        private RelativeIdentDisplayStringStrategy CreateRelativeIdentDisplayStringStrategy()
        {
            return new RelativeIdentDisplayStringStrategy(
                m_DisplayStringProviderFactory.CreateDisplayStringProvider(
                    DisplayStringStrategies.RelativeFullyQualified,
                    m_RestrictedSymbolsProvider));
        }

        /// <summary>
        /// Maps the seven platform display strategies handled here to the ident enum value of the
        /// same name, so a forced setting can go through the same switch as a caller's request.
        /// </summary>
        private IdentDisplayStringStrategies GetMatchingIdentDisplayStringStrategy(DisplayStringStrategies displayStringStrategies)
        {
            switch (displayStringStrategies)
            {
                case DisplayStringStrategies.Default:
                    return IdentDisplayStringStrategies.Default;
                case DisplayStringStrategies.Legacy:
                    return IdentDisplayStringStrategies.Legacy;
                case DisplayStringStrategies.FullyQualified:
                    return IdentDisplayStringStrategies.FullyQualified;
                case DisplayStringStrategies.RelativeFullyQualified:
                    return IdentDisplayStringStrategies.RelativeFullyQualified;
                case DisplayStringStrategies.RelativeForNamespaces:
                    return IdentDisplayStringStrategies.RelativeForNamespaces;
                case DisplayStringStrategies.FullyQualifiedForNamespaces:
                    return IdentDisplayStringStrategies.FullyQualifiedForNamespaces;
                case DisplayStringStrategies.FullyQualifiedWithoutStructureInfo:
                    return IdentDisplayStringStrategies.FullyQualifiedWithoutStructureInfo;
                default:
                    // Any platform value without a same-named case lands here, so adding a
                    // platform value without extending this switch breaks strategy creation while
                    // that value is forced.
                    throw new ArgumentOutOfRangeException("displayStringStrategies", displayStringStrategies, null);
            }
        }
    }
}
