using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
	/// <summary>
	/// This is a thin entry point: each call creates a fresh SubnetUtilsBLAspect, which performs
	/// the actual Ethernet check.
	/// </summary>
	public class SubnetUtils : ISubnetUtils
	{
		/// <summary>
		/// You give a subnet which is checked for a ethernet connection
		/// If yes the signature of routine is true.
		/// </summary>
		/// <param name="subnet">A subnet as ICoreObject</param>
		/// <returns>
		/// <c>true</c> if [is ethernet subnet] [the specified subnet]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsEthernetSubnet(ICoreObject subnet)
		{
			SubnetUtilsBLAspect blAspect = new SubnetUtilsBLAspect();
			return blAspect.IsEthernetSubnet(subnet);
		}
	}
}
