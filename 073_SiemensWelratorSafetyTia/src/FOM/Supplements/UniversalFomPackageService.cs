/*
 * Collects the FOM packages from every registered package provider on first access and keeps that
 * read-only list, so providers added afterwards are not reflected; the constructor is private.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements
{
	using System.Collections.Generic;
	using System.Linq;
	using Siemens.Welrator.Safety.Interface;
	using Siemens.Welrator.Safety.Interface.FOM.Supplements;

	internal class UniversalFomPackageService : AbstractDlc, IUniversalFomPackageService
	{
		private IReadOnlyList<IFomPackage> m_FomPackages;

		private UniversalFomPackageService()
		{
		}

		public IReadOnlyList<IFomPackage> UniversalFomPackages
		{            
		    get
		    {
		        return m_FomPackages ?? (m_FomPackages = ResolveMultiple<IFomPackageProvider>().Select(t => t.GetFomPackage()).ToList().AsReadOnly());
		    }
		}
	}
}
