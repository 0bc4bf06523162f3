using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;

namespace Siemens.Welrator.Hwcn.FHwcn.Common.FailsafeUtilityLoader
{
    /// <summary>The way from a device item to its controller and modules, for the failsafe parts: the members the F-address assignment's state asks; the others are not written.</summary>
    internal sealed class FNavigationUtilities : IFNavigationUtilities
    {
        /// <summary>The CPU of the IO system the periphery's head module is an IO device of; null for none.</summary>
        public IConfigBase GetAssignedControllerOfPeriphery(IConfigBase periphery)
        {
            IConfigObject headModule = periphery.GetHeadmodule();
            return headModule == null ? null : headModule.GetInterfaceSubmodules().Select(i => i.GetControllerOfDevice()).FirstOrDefault(c => c != null)?.GetCpu();
        }

        /// <summary>The modules and submodules of the carrier's device (the CPU or head module among them).</summary>
        public IEnumerable<ICoreObject> GetModulesAndSubModulesFromCarrier(ICoreObject carrier) => NavigationUtilities.GetModulesOfDevice(carrier.GetDevice(), true);

        public IConfigBase GetControllerOfDevice(IConfigBase device) => throw NotWritten();

        public IConfigBase GetHeadModuleOfModule(IConfigBase module) => throw NotWritten();

        public ICoreObject GetHeadModuleOfModule(ICoreObject module) => throw NotWritten();

        public ICoreObject GetRedundantPrimaryHeadmodule(ICoreObject headModule) => throw NotWritten();

        public IList<ICoreObject> GetObjectsByNavigationMethod(ICoreObject coreObject, string navigationMethod) => throw NotWritten();

        public bool IsModuleAssignedToControllerTarget(ICoreObject module, ICoreObject controller) => throw NotWritten();

        public IEnumerable<ICoreObject> GetAllControllersOfHeadModule(ICoreObject headModule) => throw NotWritten();

        public IEnumerable<ICoreObject> GetAssignedHeadModules(ICoreObject controller) => throw NotWritten();

        private static NotSupportedException NotWritten() => new NotSupportedException("this failsafe navigation utility is not written");
    }
}
