/*
 * Carries read-only CIR and advanced-startup support flags for controller and IO device, plus the
 * RedundancyLevel.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies
{
    public interface IArPropertyDto
    {
        bool IsCirSupportedByIODevice { get; }
        bool IsCirSupportedByController { get; }
        bool IsAdvancedStartupSupportedByControllerAndDevice { get; }
        RedundancyLevel RedundancyLevel { get; }
    }
}
