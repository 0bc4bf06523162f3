/*
 * An aspect reporting a domain's PnDomainType and whether it is the default; IsDefault has no
 * setter, so SetDefault, which returns a bool, is the only change this interface offers.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    internal interface IDefaultDomainBLAspect : IBLAspect
    {
        PnDomainType DomainType { get; }
        bool SetDefault();
        bool IsDefault { get; }
    }
}
