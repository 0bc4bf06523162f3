/*
 * Extends IBLAspect with a getter that returns an untyped value for a property adapter, so callers
 * must cast the result.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface
{
    internal interface IGetHandlerBLAspect : IBLAspect
    {
        object GetHandler(IPropertyAdapter adapter);
    }
}
