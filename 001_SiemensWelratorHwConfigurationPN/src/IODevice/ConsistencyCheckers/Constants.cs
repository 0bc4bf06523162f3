/*
 * Holds a feedback service id and default IOCS and IOPS lengths of 1 for the checkers.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.ConsistencyCheckers
{
    internal static class Constants
    {
        public const string InterfaceSubmodulesFeedbackServiceID = "PnFunctionsInterfaceSubmodulesFeedback";
        public const int DefaultIOCSLength = 1;
        public const int DefaultIOPSLength = 1;
    }
}
