/*
 * Looks up a submodule by subtype text below a module, and finds a station manager's SMCommon
 * submodule within the rack of a given module. Both lookups go through the private scan, which
 * returns the first match or null.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    class NavigationUtilityHelper : INavigationUtilityHelper
    {
        IConfigObject INavigationUtilityHelper.GetSubModule(IConfigObject cpu, string subType)
        {
            return GetRequestedSubModule(cpu, subType);
        }

        /// <summary>
        /// The loop stops at the first station manager that has an SMCommon submodule. If no
        /// station manager in the rack has one, null is returned.
        /// </summary>
        IConfigObject INavigationUtilityHelper.GetPcCommon(IConfigObject cpu)
        {
            IConfigObject smCommon = null;
            // Modules of other subtypes are skipped; a station manager without SMCommon leaves
            // smCommon null and the search goes on.
            foreach (IConfigObject module in NavigationUtilities.GetModulesOfRack(NavigationUtilities.GetRack(cpu)))
            {
                if (Subtype.Get(module).ToString().Equals("PC.StationManager"))
                {
                    smCommon = GetRequestedSubModule(module.ConfigObject, "PC.SMCommon");
                    if (smCommon != null)
                    {
                        break;
                    }
                }
            }

            return smCommon;
        }

        private static IConfigObject GetRequestedSubModule(IConfigObject cpu, string subType)
        {
            // The submodules of the object's ConfigObject are scanned in the order
            // NavigationUtilities returns them, so with duplicates the first one wins.
            var submodulesOfCpu = NavigationUtilities.GetSubModules(cpu.ConfigObject);

            IConfigObject subModule = null;
            foreach (IConfigObject submoduleOfCpu in submodulesOfCpu)
            {
                // String.Equals is an ordinal, case-sensitive comparison, so "pc.smcommon" would
                // not match "PC.SMCommon".
                if (Subtype.Get(submoduleOfCpu).ToString().Equals(subType))
                {
                    subModule = submoduleOfCpu;
                    break;
                }
            }

            return subModule;
        }
    }
}
