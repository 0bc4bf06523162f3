/*
 * Factory that creates converters from plain tree storage to PlainTreeAccessesStorageBase. It
 * builds on AbstractFactory with the given service container, but its RegisterServices override is
 * empty, so it adds no services to that container.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// General implementation of the <see cref="IPlainTreeStorageConvertFactory" />.
    /// </summary>
    public class PlainTreeStorageConvertFactory : AbstractFactory, IPlainTreeStorageConvertFactory
    {
        #region Public Constructors

        /// <summary>
        /// Dependency injection constructor.
        /// </summary>
        /// <param name="serviceContainer">Container for all available services.</param>
        public PlainTreeStorageConvertFactory( IServiceContainer serviceContainer )
       : base( serviceContainer )
        {
        }

        #endregion Public Constructors

        #region Protected Override Methods

        /// <summary>
        /// Registers all provided services.
        /// </summary>
        protected override void RegisterServices()
        {
        }

        #endregion Protected Override Methods

        #region IPlainTreeStorageConvertFactory

        /// <summary>
        /// Each call returns a new PlainTreeStorageConverter; no instance is cached or taken from
        /// the service container.
        /// </summary>
        public IStorageConverter<IPlainTreeStorage, PlainTreeAccessesStorageBase> CreateExpandoStorageConverter()
        {
            return new PlainTreeStorageConverter();
        }

        #endregion
    }
}
