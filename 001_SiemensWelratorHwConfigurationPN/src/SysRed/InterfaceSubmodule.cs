/*
 * Wraps one interface submodule core object in two role objects, one that adapts its properties
 * and one that detects its redundancy level. Both roles are built once in the constructor from the
 * same object and exposed as read-only properties.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal class InterfaceSubmodule : IInterfaceSubmodule
    {
        public IPropertyAdapterRole PropertyAdapterRole { get; }
        public IRedundancyLevelDetectionRole RedundancyLevelDetectionRole { get; }

        public InterfaceSubmodule(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            // A new navigation helper is created for each instance, and only the redundancy level
            // role receives it.
            INavigationHelper navigationHelper = new NavigationHelper();
            PropertyAdapterRole = new PropertyAdapterRole(interfaceSubmodule);
            RedundancyLevelDetectionRole = new RedundancyLevelDetectionRole(interfaceSubmodule, navigationHelper);
        }
    }
}
