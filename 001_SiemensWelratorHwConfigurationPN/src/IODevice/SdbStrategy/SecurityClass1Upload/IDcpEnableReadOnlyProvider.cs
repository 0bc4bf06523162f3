/*
 * Computes the DCP enable read-only flag for a head module from the communication data passed in.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy.SecurityClass1Upload
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    internal interface IDcpEnableReadOnlyProvider
    {
        bool GetDcpEnableReadOnlyValue(ICoreObject headModuleObject, CommunicationStruct commData);
    }
}
