/*
 * The one settable member, SharedAccessor, holds an item's shared access result during copy.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.CopyFinalize.Aspects
{
    internal interface ISharedModuleCopyAspect
    {
        SharedAccessResult SharedAccessor { get; set; }
    }
}
