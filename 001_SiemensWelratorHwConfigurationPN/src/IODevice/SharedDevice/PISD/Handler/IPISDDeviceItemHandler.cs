using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Handler
{
    internal interface IPISDDeviceItemHandler
    {
        /// <summary>
        /// Set the assignment and return a value indicating whether the property value changed.
        /// </summary>
        bool SetAssignment(SharedIoAssignment assignment, ObjectId iodeviceConnectorId);

        /// <summary>
        /// Returns the current shared-access result.
        /// </summary>
        SharedAccessResult GetAssignment();
    }
}
