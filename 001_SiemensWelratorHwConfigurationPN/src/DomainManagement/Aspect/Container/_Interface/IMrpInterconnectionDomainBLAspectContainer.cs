/*
 * An aspect container for an Mrp interconnection domain with a readable and writable
 * partly-outside-of-project handler and a default-domain aspect; unlike the Mrp domain container,
 * it has no name handlers.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface
{
    internal interface IMrpInterconnectionDomainBLAspectContainer : IBLAspectContainer
    {
        IGetSetHandlerBLAspect MrpInterconnectionConfPartlyOutsideOfProjectBLAspect { get; }
        IDefaultDomainBLAspect MrpInterconnectionDefaultDomainBLAspect { get; }
    }
}
