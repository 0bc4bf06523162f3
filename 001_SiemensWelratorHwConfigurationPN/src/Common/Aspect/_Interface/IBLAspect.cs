namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Aspect._Interface
{
    /// <summary>Marks a business-logic aspect: one piece of behaviour of an object that a container hands out.</summary>
    public interface IBLAspect
    {
    }
}
