/*
 * Plugs the functional package into the host's component container: after attach it registers the
 * implementations the package depends on, and GetFomPackage resolves all eight dependencies to
 * build the package. The package is created on the first call, and the same instance is returned
 * afterwards.
 */
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
	internal class FunctionalFomPackageProvider : AbstractDlc, IFomPackageProvider
	{
		private FunctionalFomPackage m_FunctionalFomPackageBl;

		private FunctionalFomPackageProvider()
		{
		}

		protected override void OnPostAttach()
		{
			base.OnPostAttach();
			Register<IFomFunctionalObjectsBlFactory, FomFunctionalObjectsBlFactory>();
			Register<IFomCoreObjectsBlFactory, FomCoreObjectsBlFactory>();
			// This registration passes an object from Dlcs instead of naming an implementation
			// type, as the other four do.
			Register<IFailsafeBlockIdentityStorage>(Dlcs.FailsafeBlockIdentityStorage);
			Register<IAdditionalsFactory, AdditionalsFactory>();
			Register<IFomTechnicalCoreObjectsBlFactory, FomTechnicalCoreObjectsBlFactory>();
		}

		public IFomPackage GetFomPackage()
		{
			return m_FunctionalFomPackageBl ?? (m_FunctionalFomPackageBl = new FunctionalFomPackage(Resolve<IFomFunctionalObjectsBlFactory>(), Resolve<IFomCoreObjectsBlFactory>(), Resolve<IFailsafeBlockIdentityStorage>(), Resolve<ISupplementCachingFailsafeObjectFactory>(), Resolve<IAdditionalsFactory>(), Resolve<IFailsafeObjectFactory>(), Resolve<IInterfaceCommonFactory>(), Resolve<IFomTechnicalCoreObjectsBlFactory>()));
		}
	}
}
