/*
 * Checks a virtual submodule by navigating to the interface that owns it. The inherited IO device
 * mode and shared-capability checks then run on that interface instead of the submodule.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness
{
	internal class PisidRelevanceCheckerForVirtualSubmodule : PisidRelevanceChecker
	{
		private IIDeviceNavigation m_IDeviceNavigator;

		internal PisidRelevanceCheckerForVirtualSubmodule(IIDeviceNavigation iDeviceNavigator = null, IPisdServiceInternal pisdService = null) : base(pisdService)
		{
			m_IDeviceNavigator = iDeviceNavigator ?? new IDeviceNavigation();
		}

		protected override ICoreObject GetResponsibleInterface(ICoreObject sharedObject)
		{
			// A null result makes IsRelevant return false.
			return m_IDeviceNavigator.GetInterfaceOfVirtualSubmodule(sharedObject);
		}
	}
}
