/*
 * Carries the single controller-side flag that the aspect builder receives.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Aspect.Container
{
    internal interface IIOControllerBLAspectDto
    {
        bool IsRedundantPlc { get; }
    }
}
