/*
 * An aspect container for a sync domain: its default-domain aspect plus readable and writable
 * handlers for the default flag, high performance, fast forwarding, domain name and send clock.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface
{
    internal interface ISyncDomainBLAspectContainer : IBLAspectContainer
    {
        IDefaultDomainBLAspect SyncDefaultDomainBLAspect { get; }
        IGetSetHandlerBLAspect DefaultDomainHandlerBLAspect { get; }
        IGetSetHandlerBLAspect HighPerformanceBLAspect { get; }
        /// <summary>
        /// The converted name is read-only, while SyncDomainNameHandlerBlAspect below both reads
        /// and writes the name.
        /// </summary>
        IGetHandlerBLAspect SyncDomainConvertedNameBLAspect { get; }
        IGetSetHandlerBLAspect FastForwardingBLAspect { get; }
        IGetSetHandlerBLAspect SyncDomainNameHandlerBlAspect { get; }
        IGetSetHandlerBLAspect SendClockHandlerBlAspect { get; }
    }
}
