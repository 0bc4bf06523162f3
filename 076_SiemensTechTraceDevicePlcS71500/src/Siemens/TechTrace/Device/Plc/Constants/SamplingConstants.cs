/*
 * Defines SampleOffset, a single shared integer constant equal to one.
 */
namespace Siemens.TechTrace.Device.Plc.Constants
{
    internal static class SamplingConstants
    {
        public const int SampleOffset = 1;
    }
}
