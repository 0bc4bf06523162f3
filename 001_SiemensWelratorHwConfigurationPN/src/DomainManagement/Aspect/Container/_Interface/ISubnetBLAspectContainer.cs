/*
 * An aspect container on a subnet: a navigator from subnet to domain, handlers yielding its Mrp
 * and sync domains, and a validator for default-domain and domain-name input.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface
{
    internal interface ISubnetBLAspectContainer : IBLAspectContainer
    {
        ISubnetToDomainNavigatorBLAspect GetDomainSubnetBLAspect { get; }
        /// <summary>
        /// Both domain getters are IGetHandlerBLAspect, so they return object and callers must cast
        /// the result.
        /// </summary>
        IGetHandlerBLAspect GetMrpDomainFromSubnetHandlerBLAspect { get; }
        IGetHandlerBLAspect GetSyncDomainFromSubnetHandlerBLAspect { get; }
        IDomainValidatorBLAspect DomainValidatorBLAspect { get; }
    }
}
