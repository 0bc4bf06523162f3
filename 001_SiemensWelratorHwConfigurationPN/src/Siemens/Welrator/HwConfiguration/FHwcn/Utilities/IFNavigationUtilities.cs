using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities
{
    /// <summary>The way from a device item to its controller, head module and modules, for the failsafe parts.</summary>
    public interface IFNavigationUtilities
    {
        IConfigBase GetControllerOfDevice(IConfigBase device);

        /// <summary>The controller the periphery is assigned to; null for none.</summary>
        IConfigBase GetAssignedControllerOfPeriphery(IConfigBase periphery);

        IConfigBase GetHeadModuleOfModule(IConfigBase module);

        ICoreObject GetHeadModuleOfModule(ICoreObject module);

        /// <summary>The primary of a redundant pair of head modules (the head module itself if it is none).</summary>
        ICoreObject GetRedundantPrimaryHeadmodule(ICoreObject headModule);

        IEnumerable<ICoreObject> GetModulesAndSubModulesFromCarrier(ICoreObject carrier);

        /// <summary>The objects the named navigation method of the link navigator gives for the object.</summary>
        IList<ICoreObject> GetObjectsByNavigationMethod(ICoreObject coreObject, string navigationMethod);

        bool IsModuleAssignedToControllerTarget(ICoreObject module, ICoreObject controller);

        IEnumerable<ICoreObject> GetAllControllersOfHeadModule(ICoreObject headModule);

        IEnumerable<ICoreObject> GetAssignedHeadModules(ICoreObject controller);
    }
}
