/*
 * Extends IBLAspect with the write side of IGetHandlerBLAspect: it takes a property adapter and an
 * untyped value and returns nothing.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface
{
    internal interface ISetHandlerBLAspect : IBLAspect
    {
        void SetHandler(IPropertyAdapter adapter, object propertyValue);
    }
}
