/*
 * Builds an IIntellisenseTypeInfoProvider for one declaration by wrapping the declaration in a
 * private services object, from which the provider draws its dependencies. The services object
 * sets the declaration, and a ValidTypeProvider built from it, at construction. It resolves the
 * semantic tree factory, the unit accessibility check and the intellisense service provider from
 * the declaration's core object on first access, and caches each in a field. Domain entity access
 * always comes from a shared singleton instance.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common.TypeByContextValidation;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Services.BrowsableInterface;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    /// <summary>
    ///     Factory class for creating instances of IIntellisenseTypeInfoProvider
    /// </summary>
    internal class IntellisenseTypeInfoProviderFactory
    {

        /// <summary>
        /// Create an instance of IIntellisenseTypeInfoProvider for the supplied declaration
        /// </summary>
        /// <param name="declaration">the declaration the intellisense provider is provided for</param>
        /// <returns> the IntellisenseTypeInfoProvider instance</returns>
        public IIntellisenseTypeInfoProvider GetIntellisenseTypeInfoProvider(IDeclaration declaration)
        {
            // A null declaration is rejected before any services object exists, because every lazy
            // service later reads Declaration.CoreObject through ContextObject.
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            var provider = new IntellisenseTypeInfoProviderServices(declaration);
            return new IntellisenseTypeInfoProvider(provider);
        }

        /// <summary>
        /// implementation of the services required by IntellisenseTypeInfoProvider
        /// </summary>
        private class IntellisenseTypeInfoProviderServices : IntellisenseTypeInfoProvider.IServices
        {
            /// <summary>
            /// These fields stay null until the matching property is first read; from then on that
            /// property returns the cached instance.
            /// </summary>
            private ISemanticTreeFactory m_SemanticTreeFactory;
            private ISplSwUnitAccessibilityCheck m_UnitAccessibilityCheck;
            private IIntellisenseServiceProvider m_IntellisenseServiceProvider;

            /// <summary>
            /// The core object is read from the declaration on each access, so each lazy lookup
            /// uses whatever core object the declaration holds at the time of first use.
            /// </summary>
            private ICoreObject ContextObject => Declaration.CoreObject;


            public IDeclaration Declaration { get; }
            public ITypeProvider TypeProvider { get; }
            public IDomainEntityAccess DomainEntityAccess => Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel.DomainEntityAccess.Instance;


            /// <summary>
            /// The factory is loaded by name through the context object's DLC locater. Because the
            /// ?? assignment stores whatever is loaded, a null result is not cached and the load is
            /// tried again on the next read.
            /// </summary>
            public ISemanticTreeFactory SemanticTreeFactory =>
                m_SemanticTreeFactory ?? (m_SemanticTreeFactory =
                    ContextObject.DlcLocater().LoadDlc<ISemanticTreeFactory>(
                        "Lang.Symbols.SemanticModel.SemanticTreeFactory"));

            /// <summary>
            /// The unit service is requested for the context object's target, through the core
            /// extension facade singleton cast to its service facade interface.
            /// </summary>
            public ISplSwUnitAccessibilityCheck SplSwUnitAccessibilityCheck =>
                m_UnitAccessibilityCheck ?? (m_UnitAccessibilityCheck =
                    ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnitAccessibilityCheck>(
                        ContextObject.GetTarget()));

            public IIntellisenseServiceProvider IntellisenseServiceProvider =>
                m_IntellisenseServiceProvider ?? (m_IntellisenseServiceProvider =
                    ContextObject.DlcLocater().LoadDlc<IIntellisenseServiceProvider>(
                        "Lang.Platform.IntellisenseProvider.IntellisenseServiceProvider"));


            public IntellisenseTypeInfoProviderServices(IDeclaration declaration)
            {
                Declaration = declaration;
                // The type provider is created eagerly, once per services object, from the same
                // declaration.
                TypeProvider = new ValidTypeProvider(declaration);
            }
        }
    }
}
