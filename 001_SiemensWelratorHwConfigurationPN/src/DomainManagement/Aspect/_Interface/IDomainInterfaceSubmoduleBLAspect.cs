/*
 * An aspect on an interface submodule that resolves its media redundancy domain and its sync
 * domain as IConfigBase.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    internal interface IDomainInterfaceSubmoduleBLAspect : IBLAspect
    {
        /// <summary>
        /// The two overloads pick an instance either by number, which is 0 when omitted, or by core
        /// object.
        /// </summary>
        IConfigBase GetMediaRedundancyDomainOfInterface(int instanceNumber = 0);
        IConfigBase GetMediaRedundancyDomainOfInterface(ICoreObject instanceObject);
        IConfigBase GetSyncDomainOfInterface();
    }
}
