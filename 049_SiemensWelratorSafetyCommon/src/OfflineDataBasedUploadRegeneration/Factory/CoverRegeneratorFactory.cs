/*
 * Assembles a cover regenerator from services in the container. RegisterServices registers the
 * hardware configuration info and driver service under DLC names and maps the entity and name
 * generator factories to their concrete types. CreateCoverRegenerator then resolves these, builds
 * regeneration data from the CPU, blocks and modules, and passes everything to the regenerator's
 * constructor.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Common.OfflineDataBasedUploadRegeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Common.OfflineDataBasedUploadRegeneration.Factory
{
	internal class CoverRegeneratorFactory : AbstractFactory, ICoverRegeneratorFactory
	{
		public CoverRegeneratorFactory(IServiceContainer serviceContainer) : base(serviceContainer)
		{
		}

		protected override void RegisterServices()
		{
			Register<IHwcnInfo>(Dlcs.FEngineFacadeDlc);
			Register<IFDriverService>(Dlcs.FDriverService);
			Register<ICoverEntityFactory, CoverEntityFactory>();
			Register<ICoverBlockNameGeneratorFactory, CoverBlockNameGeneratorFactory>();
		}

		public ICoverRegenerator CreateCoverRegenerator(IFCpu fCpu,
			IEnumerable<IFBlock> allFBlocks,
			IEnumerable<IFModule> fModules)
		{
			// The entity factory is resolved twice: once here to create the schema type
			// persistence, and once below to pass on for criteria creation.
			var coverSchemaTypePersistance = Resolve<ICoverEntityFactory>().CreateCoverSchemaTypePersistance();
			var hwcnInfo = Resolve<IHwcnInfo>();
			var coverEntityFactory = Resolve<ICoverEntityFactory>();
			// Regeneration data is built anew on each call from the given CPU, blocks and modules,
			// so each regenerator gets its own instance.
			var coverRegenerationData = new CoverRegenerationData(fCpu, allFBlocks, fModules, hwcnInfo);
			var coverBlockNameGenerator = Resolve<ICoverBlockNameGeneratorFactory>().CreateCoverBlockNameGenerator();
			var fDriverService = Resolve<IFDriverService>();
			return new CoverRegenerator(fCpu, coverRegenerationData, coverSchemaTypePersistance, coverBlockNameGenerator, coverEntityFactory,
				fDriverService);
		}
	}
}
