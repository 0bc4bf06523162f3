/*
 * Holds one string key whose value equals its own name, SendClockFactorRequest.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.SendClockFactorConversion
{
    internal static class SendClockFactorConverterConstants
    {
        public const string SendClockFactorRequest = "SendClockFactorRequest";
    }
}
