/*
 * Declares an empty public class with no members or behavior.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
	public class PnSecurityClassResource
	{
	}
}
