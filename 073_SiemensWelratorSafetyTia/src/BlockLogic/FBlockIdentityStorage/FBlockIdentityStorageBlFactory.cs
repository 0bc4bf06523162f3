/*
 * Service factory for the identity storage logic. It registers the services that the location
 * factory depends on. On first access it builds the serializer and the location factory, and
 * caches both.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Tia.Common;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    internal class FBlockIdentityStorageBlFactory : AbstractFactory, IFBlockIdentityStorageBlFactory
    {
        private IFBlockIdentitySerialization m_BlockIdentitySerialization;
        private IFBlockIdentityStorageLocationFactory m_BlockIdentityStorageLocationFactory;

        public FBlockIdentityStorageBlFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// These registrations back the Resolve calls made when
        /// FBlockIdentityStorageLocationFactory is first built.
        /// </summary>
        protected override void RegisterServices()
        {
            //needed for the DB-identity resolving
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);

            Register<IGlobalCommonFactory, GlobalCommonFactory>();


            Register<IFomTechnicalCoreObjectsBlFactory, FomTechnicalCoreObjectsBlFactory>();
        }

        public IFBlockIdentitySerialization FBlockIdentitySerialization =>
            m_BlockIdentitySerialization ?? (m_BlockIdentitySerialization = new FBlockIdentitySerialization());

        /// <summary>
        /// The location factory receives the cached serializer. The storage logic and the locations
        /// therefore share one FBlockIdentitySerialization instance, including its working buffer.
        /// </summary>
        public IFBlockIdentityStorageLocationFactory FBlockIdentityStorageLocationFactory =>
            m_BlockIdentityStorageLocationFactory ?? (m_BlockIdentityStorageLocationFactory =
                new FBlockIdentityStorageLocationFactory(FBlockIdentitySerialization, new FBlockTypeIdentityMap(),
                    Resolve<IFailsafeKnowHowFactory>(),
                    Resolve<IGlobalCommonFactory>(), Resolve<IFomTechnicalCoreObjectsBlFactory>()));
    }
}
