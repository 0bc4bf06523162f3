/*
 * Wraps the static shared device rules in an instance that implements ISharedDeviceUtility. Each
 * member passes its arguments unchanged to the SharedDeviceUtility method of the same name and
 * returns that result, so callers that hold the interface can be given a replacement.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Facades
{
    /// <summary>The shared device rules of <see cref="SharedDeviceUtility"/>, as an object that can be handed in.</summary>
    internal class SharedDeviceUtilityFacade : ISharedDeviceUtility
    {
        public SharedIoAssignment GetSharedAccess(ICoreObject sharedObject) => SharedDeviceUtility.GetSharedAccess(sharedObject);

        public bool IsParametrizationDisallowed(ICoreObject sharedObject, IHwcnBasicsFacade facade) => SharedDeviceUtility.IsParametrizationDisallowed(sharedObject, facade);

        public SharedAccessResult GetAccessIntegrated(ICoreObject sharedObject) => SharedDeviceUtility.GetAccessIntegrated(sharedObject);

        /// <summary>
        /// All six arguments go through in the same order, including the basics facade and the IO
        /// device connector id.
        /// </summary>
        public bool SetAccessIntegrated(ICoreObject sharedObject, SharedIoAssignment assignmentValue, bool isModuleHandled, bool isPropagateActivated, IHwcnBasicsFacade basicsFacade, ObjectId iodeviceConnectorId) =>
            SharedDeviceUtility.SetAccessIntegrated(sharedObject, assignmentValue, isModuleHandled, isPropagateActivated, basicsFacade, iodeviceConnectorId);
    }
}
