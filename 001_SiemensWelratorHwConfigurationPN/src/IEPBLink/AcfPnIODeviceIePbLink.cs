using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>
    /// The IO device of an IE/PB link (ACF "AcfPnIODeviceIePbLink"): the link stands as IO device for the DP slaves
    /// of the master system of its DP master.
    /// </summary>
    internal static class AcfPnIODeviceIePbLink
    {
        /// <summary>
        /// The head modules of the DP slaves of the link's DP master system (the link module's DP master submodule);
        /// the start is the link's interface submodule or another object below the link module. Null without a DP master.
        /// </summary>
        public static IConfigObjectCollection GetDpSlaveHeadmodules(IConfigBase linkObject)
        {
            IConfigObject master = NavigationUtilities.GetDpMasterSubmodule(NavigationUtilities.GetModule(linkObject) ?? linkObject?.ConfigObject);
            return master == null ? null : NavigationUtilities.GetSlavesOfDpMaster(master);
        }

        public static IConfigObjectCollection GetDpSlaveHeadmodules(ICoreObject linkObject, IHwcnBasicsFacade facade)
        {
            return linkObject == null ? null : GetDpSlaveHeadmodules(facade.GetConfigObject(linkObject));
        }
    }
}
