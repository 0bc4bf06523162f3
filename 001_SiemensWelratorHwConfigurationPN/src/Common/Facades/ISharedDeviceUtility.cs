/*
 * Declares reading and changing how a shared object is assigned: its SharedIoAssignment, its
 * integrated access result, whether parametrization is disallowed, and setting integrated access.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Facades
{
    internal interface ISharedDeviceUtility
    {
        SharedIoAssignment GetSharedAccess(ICoreObject sharedObject);
        bool IsParametrizationDisallowed(ICoreObject sharedObject, IHwcnBasicsFacade facade);
        SharedAccessResult GetAccessIntegrated(ICoreObject sharedObject);

        /// <summary>
        /// Takes the new assignment, flags for module handling and propagation, a basics facade and
        /// the IO device connector id, and reports success as bool.
        /// </summary>
        bool SetAccessIntegrated(ICoreObject sharedObject, SharedIoAssignment assignmentValue, 
            bool isModuleHandled, bool isPropagateActivated, IHwcnBasicsFacade basicsFacade, ObjectId iodeviceConnectorId);

    }
}
