/*
 * Creates functional fail-safe block objects and shares one lazily built functional type changer.
 * It registers the fail-safe block identity storage service, which is resolved for the type
 * changer's factory when the changer is first created.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional
{
	using Additionals;

	using Functional.Cores;

	using Siemens.Welrator.Safety.Interface;
	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
	using Siemens.Welrator.Safety.Interface.ServiceContainer;

	internal class FomFunctionalObjectsBlFactory : AbstractFactory, IFomFunctionalObjectsBlFactory
	{
		private IFunctionalTypeChanger m_FunctionalTypeChanger;
		public FomFunctionalObjectsBlFactory(IServiceContainer serviceContainer)
			: base(serviceContainer)
		{
		}

		protected override void RegisterServices()
		{
			Register<IFailsafeBlockIdentityStorage>(Dlcs.FailsafeBlockIdentityStorage);
		}

		public IFunctionalTypeChanger FunctionalTypeChanger
		{
			get
			{
				// The first read creates the changer; every later read returns that same instance.
				if (m_FunctionalTypeChanger == null)
				{
					m_FunctionalTypeChanger = new FunctionalTypeChanger(new FunctionalTypeChangerFactory(Resolve<IFailsafeBlockIdentityStorage>()));
				}

				return m_FunctionalTypeChanger;
			}
		}

		public IFLibraryBlock CreateFLibraryBlock(FunctionalBlockData functionalBlockData)
		{
			// The library block passed in wraps the same fail-safe block and additionals factory
			// as the data the outer block is built from.
			return new FLibraryBlock(functionalBlockData, Resolve<IFailsafeObjectFactory>(), CreateLibraryBlock(functionalBlockData.FBlock, functionalBlockData.AdditionalsFactory));
		}

		public ILibraryBlockInternal CreateLibraryBlock(IOfflineBlockBase offlineBlockBase, IAdditionalsFactory additionalsFactory)
		{
			return new LibraryBlock(offlineBlockBase, additionalsFactory);
		}

		public IFHasDataBlock CreateFHasDataBlock(FunctionalBlockData functionalBlockData)
		{
			return new FHasDataBlock(functionalBlockData);
		}
	}
}
