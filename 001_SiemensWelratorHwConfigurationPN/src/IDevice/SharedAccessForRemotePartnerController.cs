using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// The shared access (the remote partner that has access) of a virtual submodule of a shared I-device, as a row of
    /// the grid shows it: the adapter the I-device interface makes for the submodule
    /// ("CreateSharedIoAssignmentForVirtualSubmodulePropertyAdapter"); none when the interface makes none.
    /// </summary>
    internal class SharedAccessForRemotePartnerController
    {
        public SharedAccessForRemotePartnerController(IConfigBase virtualSubmodule)
        {
            PropertyAdapter = CreatePropertyAdapter(virtualSubmodule);
        }

        /// <summary>The adapter of the shared access, or null.</summary>
        public IPropertyAdapter PropertyAdapter { get; }

        private static IPropertyAdapter CreatePropertyAdapter(IConfigBase virtualSubmodule)
        {
            IConfigBase interfaceSubmodule = virtualSubmodule == null ? null : PnNavigationUtility.GetDeviceInterfaceSubmoduleOfVirtualDeviceItem(virtualSubmodule);
            if (interfaceSubmodule == null)
            {
                return null;
            }
            IMethodData method = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            method.Name = "CreateSharedIoAssignmentForVirtualSubmodulePropertyAdapter";
            method.Arguments["SharedObject"] = virtualSubmodule.CoreObject;
            return interfaceSubmodule.BaseActions.CallMethod(method) ? method.Arguments["PropertyAdapter"] as IPropertyAdapter : null;
        }
    }
}
