using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade
{
    /// <summary>The navigation of the hardware model, as an object that can be handed in (and replaced in tests).</summary>
    public interface INavigationUtilitiesFacade
    {
        ICoreObjectCollection GetInterfaceSubmodules(ICoreObject deviceItem);

        ICoreObjectCollection GetInterfacesOfSubnet(ICoreObject subnet);

        ICoreObject GetControllerOfDevice(ICoreObject deviceInterfaceSubmodule, IHwcnBasicsFacade facade);

        /// <summary>The object of the id in the context of the object given, or null.</summary>
        ICoreObject GetCoreObjectById(ICoreObject contextObject, ObjectId id);
    }
}
