/*
 * Provides Intellisense filter creation and an Intellisense provider through a component that is
 * attached and detached. While attached, IntellisenseServiceProvider builds on first request a
 * provider and a base filter factory, each from a bootstrap, and wraps the factory in
 * IntellisenseFilterFactoryExtended. The wrapper creates the block-class, sub-type and unit-access
 * filters itself. It forwards fully-qualified-name and declaration-kind filters to the wrapped
 * factory. PreDetach drops both cached objects, so the next request while attached builds fresh
 * ones.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.DI.IntellisenseProvider;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.SymbolsUtilities.DOLInternal.IntellisenseProvider;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Platform.DOL.IntellisenseProvider
{
    /// <summary>
    /// The extended creation methods are explicit interface implementations, reachable only through
    /// an IIntellisenseFilterFactoryExtended reference; the two public methods also satisfy
    /// IIntellisenseFilterFactory.
    /// </summary>
    internal class IntellisenseFilterFactoryExtended : IIntellisenseFilterFactoryExtended, IIntellisenseFilterFactory
    {
        /// <summary>
        /// Base factory that receives every call the wrapper does not handle itself; it is never
        /// null after construction.
        /// </summary>
        private readonly IIntellisenseFilterFactory m_IntellisenseFilterFactory;

        // Use IntellisenseServiceProvider.GetIntellisenseFilterFactory() instead
        public IntellisenseFilterFactoryExtended(IIntellisenseFilterFactory intellisenseFilterFactory)
        {
            m_IntellisenseFilterFactory = intellisenseFilterFactory ?? throw new ArgumentNullException(nameof(intellisenseFilterFactory));
        }

        /// <summary>
        /// Each call returns a new filter and checks no arguments here; UnitBlockAccessFilter
        /// itself throws on a null context object, accessibility check or tree factory.
        /// </summary>
        IIntellisenseFilter IIntellisenseFilterFactoryExtended.CreateUnitBlockAccessFilter(
            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject contextObject,
            Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitAccessibilityCheck unitAccessibilityCheck,
            ISemanticTreeFactory semanticTreeFactory)
        {
            return new UnitBlockAccessFilter(contextObject, unitAccessibilityCheck, semanticTreeFactory);
        }

        IIntellisenseFilter IIntellisenseFilterFactoryExtended.CreateUnitTagAccessFilter(
            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject contextObject,
            Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitAccessibilityCheck unitAccessibilityCheck,
            ISemanticTreeFactory semanticTreeFactory)
        {
            return new UnitTagAccessFilter(contextObject, unitAccessibilityCheck, semanticTreeFactory);
        }

        IIntellisenseFilter IIntellisenseFilterFactoryExtended.CreateUnitNamedValueTypeAccessFilter(
            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject contextObject,
            Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitAccessibilityCheck unitAccessibilityCheck,
            ISemanticTreeFactory semanticTreeFactory)
        {
            return new UnitNamedValueTypeAccessFilter(contextObject, unitAccessibilityCheck, semanticTreeFactory);
        }
        // Created here to avoid dependency on Siemens.Welrator.Lang.Symbols.DOLInternal.
        // Usage of Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.ISemanticTreeFactory requires providing a reference to Siemens.Welrator.Lang.Symbols.DOLInternal.dll.
        // When a dll which references Siemens.Welrator.Platform.DOL.dll, this would make it necessary to also reference Siemens.Welrator.Lang.Symbols.DOLInternal.dll.
        IIntellisenseFilter IIntellisenseFilterFactoryExtended.CreateBlockSubTypeFilter(
            System.Collections.Generic.HashSet<string> allowedSubTypes,
            ISemanticTreeFactory semanticTreeFactory)
        {
            // SubTypeFilter treats each allowed string as a case-insensitive prefix of the
            // resolved block's subtype.
            return new SubTypeFilter(allowedSubTypes, semanticTreeFactory);
        }

        // Created here to avoid dependency on Siemens.Welrator.Lang.Symbols.DOLInternal.
        // Usage of Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass enumeration requires providing a reference to Siemens.Welrator.Lang.Symbols.DOLInternal.dll.
        // When a dll which references Siemens.Welrator.Platform.DOL.dll, this would make it necessary to also reference Siemens.Welrator.Lang.Symbols.DOLInternal.dll.
        IIntellisenseFilter IIntellisenseFilterFactoryExtended.CreateBlockClassFilter(
            System.Collections.Generic.HashSet<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass> allowedBlockClasses,
            ISemanticTreeFactory semanticTreeFactory)
        {
            // BlockClassFilter keeps this set by reference, so later changes the caller makes to
            // it change what the filter accepts.
            return new BlockClassFilter(allowedBlockClasses, semanticTreeFactory);
        }

        public IIntellisenseFilter CreateFullyQualifiedNameFilter(HashSet<string> notAllowedNames)
        {
            // Pure pass-through to the base factory, with no wrapping of the returned filter.
            return m_IntellisenseFilterFactory.CreateFullyQualifiedNameFilter(notAllowedNames);
        }

        public IIntellisenseFilter CreateDeclarationKindFilter(HashSet<Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.DeclarationKind> allowedKinds)
        {
            return m_IntellisenseFilterFactory.CreateDeclarationKindFilter(allowedKinds);
        }
    }

    /// <summary>
    /// Caches one filter factory and one provider per attachment; while detached with nothing
    /// cached, both getters return null.
    /// </summary>
    internal class IntellisenseServiceProvider : DlcBase, IIntellisenseServiceProvider
    {
        private IIntellisenseProvider m_IntellisenseProvider;
        private IIntellisenseFilterFactoryExtended m_IntellisenseFilterFactoryExtended;

        private IIntellisenseProvider IntellisenseProvider
        {
            get
            {
                // Creation happens only while attached; once created, the same instance is
                // returned until PreDetach clears it.
                if (IsAttached && m_IntellisenseProvider == null)
                {
                    var bootstrap = new IntellisenseServiceProviderBootstrap();
                    m_IntellisenseProvider = bootstrap.CreateIntellisenseProvider();
                }

                return m_IntellisenseProvider;
            }
        }

        private IIntellisenseFilterFactoryExtended IntellisenseFactory
        {
            get
            {
                if (IsAttached && m_IntellisenseFilterFactoryExtended == null)
                {
                    var bootstrap = new IntellisenseFilterFactoryExtendedBootstrap();
                    var intellisenseFilterFactory = bootstrap.CreateIntellisenseFilterFactory();
                    // The bootstrap factory is wrapped so that callers get the extended filters in
                    // addition to the base ones.
                    m_IntellisenseFilterFactoryExtended = new IntellisenseFilterFactoryExtended(intellisenseFilterFactory);
                }

                return m_IntellisenseFilterFactoryExtended;
            }
        }

        IIntellisenseFilterFactoryExtended IIntellisenseServiceProvider.GetIntellisenseFilterFactory()
        {
            return IntellisenseFactory;
        }

        IIntellisenseProvider IIntellisenseServiceProvider.GetIntellisenseProvider()
        {
            return this.IntellisenseProvider;
        }

        /// <inheritdoc />
        protected override void PreDetach()
        {
            // Clearing the fields before base.PreDetach makes a later attachment rebuild both
            // objects instead of reusing the old ones.
            m_IntellisenseProvider = null;
            m_IntellisenseFilterFactoryExtended = null;
            base.PreDetach();
        }
    }
}
