using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.PnPnCoupler
{
    /// <summary>The objects of a PN/PN coupler: its interfaces, their head submodules and the submodules of its transfer areas.</summary>
    public static class PnPnCouplerNavigation
    {
        /// <summary>Whether the interface belongs to a PN/PN coupler (its container's subtype says so).</summary>
        public static bool IsPnPnCouplerInterface(IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule != null && Subtype.IsPnPnCoupler(NavigationUtilities.GetContainer(interfaceSubmodule));
        }

        /// <summary>The head submodule of the head module (its submodule with the lowest position), or null.</summary>
        public static IConfigObject GetHeadSubmodule(IConfigBase headModule)
        {
            return headModule == null ? null
                : NavigationUtilities.GetSubModules(headModule)?.OrderBy(submodule => submodule.GetPositionNumber()).FirstOrDefault();
        }

        /// <summary>The submodules of a transfer area module of the coupler (its virtual module); sorted by their position when asked.</summary>
        public static IEnumerable<IConfigBase> GetTransferAreaSubmodules(IConfigBase virtualModule, bool sorted)
        {
            IEnumerable<IConfigBase> submodules = NavigationUtilities.GetSubModules(virtualModule)?.Cast<IConfigBase>() ?? Enumerable.Empty<IConfigBase>();
            return sorted ? submodules.OrderBy(submodule => submodule.GetPositionNumber()).ToList() : submodules.ToList();
        }
    }
}
