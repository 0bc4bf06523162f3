namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase.Container._Interface
{
    /// <summary>Marks a container that creates and hands out the business-logic aspects of one object.</summary>
    public interface IBLAspectContainer
    {
    }
}
