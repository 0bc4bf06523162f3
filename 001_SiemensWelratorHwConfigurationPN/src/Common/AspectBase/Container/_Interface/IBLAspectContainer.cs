namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase.Container._Interface
{
    public interface IBLAspectContainer
    {
    }
}
