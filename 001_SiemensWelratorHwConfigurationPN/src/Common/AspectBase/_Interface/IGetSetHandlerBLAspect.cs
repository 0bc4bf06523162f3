namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface
{
    /// <summary>A business-logic aspect that both reads and writes one property of its object.</summary>
    internal interface IGetSetHandlerBLAspect : IGetHandlerBLAspect, ISetHandlerBLAspect
    {
    }
}
