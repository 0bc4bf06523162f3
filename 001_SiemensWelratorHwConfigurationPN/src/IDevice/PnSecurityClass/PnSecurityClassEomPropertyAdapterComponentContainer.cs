/*
 * Groups the DCP read-only and DCP synchronize components for one holder; both are settable and
 * start null.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
	internal class PnSecurityClassEomPropertyAdapterComponentContainer
	{
		public IPnSecurityClassEomPropertyAdapterComponent DCPEnableReadOnlyEomPropertyAdapterComponent { get; set; }

		public IPnSecurityClassEomPropertyAdapterComponent DCPSynchronizeActiveEomPropertyAdapterComponent { get; set; }
	}
}
