using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainService;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainObject
{
    /// <summary>A decentral (IO-device) interface submodule as the system redundancy sees it: whether it conforms to the norm.</summary>
    internal interface IDecentralInterfaceSubmodule : INormConformityRole
    {
    }
}
