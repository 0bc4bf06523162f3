/*
 * Provides a driver concept FOM package that is created on the first request and reused after
 * that. After the base attach step it registers the cover entity factory type and the dev setting
 * dispatch service, which are two of the three services the package is built from.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.DriverConcepts.Common.Package
{
    internal class DriverConceptFomPackageProvider : AbstractDlc, IFomPackageProvider
    {
        DriverConceptFomPackage m_DriverConceptFomPackage;

        /// <summary>
        /// The constructor is private, so code outside this class cannot create instances with new.
        /// </summary>
        DriverConceptFomPackageProvider()
        {
        }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();

            Register<ICoverEntityFactory, CoverEntityFactory>();
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
        }

        public IFomPackage GetFomPackage()
        {
            return m_DriverConceptFomPackage
                ?? (m_DriverConceptFomPackage = new DriverConceptFomPackage(Resolve<ISupplementCachingFailsafeObjectFactory>(),
                                                                            Resolve<ICoverEntityFactory>(),
                                                                            Resolve<IFailsafeDevSetting>()));
        }
    }
}
