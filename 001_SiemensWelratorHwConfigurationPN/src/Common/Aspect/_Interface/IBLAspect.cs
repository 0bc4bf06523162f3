namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface
{
    public interface IBLAspect
    {
    }
}
