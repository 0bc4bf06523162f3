using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnApiProvider
{
    /// <summary>The API numbers of PROFINET submodules (a DLC of the working context).</summary>
    internal interface IPnApiProvider
    {
        /// <summary>The API ("PnAPI") the submodule's data belong to.</summary>
        int GetSubmoduleAPI(ICoreObject submodule, IHwcnBasicsFacade facade);
    }
}
