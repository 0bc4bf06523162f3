/*
 * Asks the parent of a Profinet interface node to run its AddUseExtendedDeviceName method, passing
 * the node as the Node argument. A null node is ignored. The parent must be an IConfigObject,
 * because it is cast to one to reach BaseActions.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ExtendedDeviceNameConversion
{
    internal class ExtendedDeviceNameHandler : IExtendedDeviceNameHandler
    {
        public void AddUseExtendedDeviceNameAttributeIfNecessary(IConfigBase node)
        {
            if (node == null)
            {
                return;
            }

            IConfigBase subnet = NavigationUtilities.GetParent(node);
            IMethodData addMethod = subnet.HwcnBasicsFacade.CreateMethodData();
            addMethod.Name = "AddUseExtendedDeviceName";
            addMethod.Arguments["Node"] = node;
            ((IConfigObject)subnet).BaseActions.CallMethod(addMethod);
        }
    }
}
