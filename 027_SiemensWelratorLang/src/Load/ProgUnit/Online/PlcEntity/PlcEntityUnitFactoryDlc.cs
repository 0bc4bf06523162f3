using System;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity
{
    /// <summary>
    /// Factory that creates the VelvoTroEntityProvider for program unit related objects.
    /// </summary>
    class PlcEntityUnitFactoryDlc : AbstractDlc, VelvoTroEntityProviderFactory
    {
        private VelvoTroEntityProviderFactory m_PlcEntityProviderFactory;

        /// <summary>
        /// The factory is built only after attach, so GetService and Create see null until
        /// OnPostAttach has run.
        /// </summary>
        protected override void OnPostAttach()
        {
            base.OnPostAttach();

            var iecplFacadeAccessor    = IecplUtilitiesFacade.Instance;
            var coreExtensionAccessor  = CoreExtensionFacade.Instance;

            m_PlcEntityProviderFactory = new PlcEntityUnitFactory(iecplFacadeAccessor, coreExtensionAccessor);
        }

        /// <summary>
        /// Only VelvoTroEntityProviderFactory is served, and it returns the inner factory rather than
        /// this wrapper.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(VelvoTroEntityProviderFactory))
                return m_PlcEntityProviderFactory;

            return null;
        }

        public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            return m_PlcEntityProviderFactory.Create(plcEntity, destination);
        }
    }
}
