/*
 * Wraps a display string provider factory in a DLC. The inner factory is created lazily from its
 * bootstrap while the DLC is attached, and it is released in PreDetach. Each provider request
 * passes through CreateDisplayStringProvider, which may replace the requested strategy before
 * forwarding it.
 */
using Siemens.Welrator.Lang.Infrastructure.DI.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOL.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOL.LanguageSupport.SymbolRestrictions;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Platform.DOL.DisplayStringProvider
{
    internal class DisplayStringProviderFactoryDlc : DlcBase, IDisplayStringProviderFactory
    {

        #region Members

        private IDisplayStringProviderFactory m_Factory;
        private IDisplayStringProviderFactory DisplayStringProviderFactory
        {
            get
            {
                if (IsAttached && m_Factory == null)
                {
                    var bootstrap = new DisplayStringProviderFactoryBootstrap();
                    m_Factory = bootstrap.CreateDisplayStringProviderFactory();
                }
                return m_Factory;
            }
        }

        #endregion


        public IDisplayStringProvider CreateDisplayStringProvider(DisplayStringStrategies strategy, IRestrictedSymbolsProvider restrictedSymbolsProvider)
        {
            // A feature toggle value other than None overrides whatever strategy the caller
            // passed, so the caller gets the forced strategy instead. None leaves the caller's
            // choice untouched.
            if(FeatureNamespaces.ForcedDisplayStrategy != DisplayStringStrategies.None)
            {
                strategy = FeatureNamespaces.ForcedDisplayStrategy;
            }

            return DisplayStringProviderFactory.CreateDisplayStringProvider(strategy, restrictedSymbolsProvider);
        }

        protected override void PreDetach()
        {
            // Clearing the cache makes the next access after reattaching build a fresh factory
            // from the bootstrap.
            m_Factory = null;
            base.PreDetach();
        }

    }
}
