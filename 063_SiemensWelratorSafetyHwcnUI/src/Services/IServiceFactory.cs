using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc;
using Siemens.Welrator.Safety.Hwcn.UI.Interfaces;

namespace Siemens.Welrator.Safety.Hwcn.UI.Services
{
	/// <summary>
	/// Factory, which allows some polymorphism related to the internally used services.
	/// </summary>
	public interface IServiceFactory
	{
        /// <summary>
        /// The returned service has no Dispose; end it through DisposeController.
        /// </summary>
        IAssignFAddressService CreateAssignFAddressService();

        IFUtilizer GetFUtilizer();

        IFailsafeNoDilService GetFailsafeNoDilService();
	}
}
