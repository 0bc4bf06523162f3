using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainService;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainObject
{
    /// <summary>A controller interface submodule as the system redundancy sees it: the redundancy configurations it supports.</summary>
    internal interface IControllerInterfaceSubmodule : ISupportedRedundancyRole
    {
    }
}
