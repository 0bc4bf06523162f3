using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface IMrpInstanceNavigator
    {
        /// <summary>The interface submodule the MRP instance belongs to.</summary>
        ICoreObject GetInterfaceSubmodule(ICoreObject mrpInstance);

        /// <summary>The MRP instances of the interface submodule.</summary>
        IEnumerable<ICoreObject> GetMrpInstances(ICoreObject interfaceSubmodule);
    }
}
