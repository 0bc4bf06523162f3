/*
 * An aspect container for an Mrp domain: a default-domain aspect plus handlers for the name, the
 * manager-outside-of-project setting and the default flag, all readable and writable.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface
{
    internal interface IMrpDomainBLAspectContainer : IBLAspectContainer
    {
        /// <summary>
        /// Typed only as IGetHandlerBLAspect, so the converted name can be read but not set through
        /// this container.
        /// </summary>
        IGetHandlerBLAspect MrpDomainConvertedNameBLAspect { get; }
        IGetSetHandlerBLAspect MrpDomainNameBLAspect { get; }
        IGetSetHandlerBLAspect ManagerOutsideOfProjectBLAspect { get; }
        IDefaultDomainBLAspect MrpDefaultDomainBLAspect { get; }
        IGetSetHandlerBLAspect DefaultDomainHandlerBLAspect { get; }
    }
}
