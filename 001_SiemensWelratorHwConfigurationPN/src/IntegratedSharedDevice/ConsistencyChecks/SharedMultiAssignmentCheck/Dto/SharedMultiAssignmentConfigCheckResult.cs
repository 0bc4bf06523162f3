/*
 * Holds the outcome of one shared multi-assignment consistency check: whether the configuration is
 * valid, the service and message IDs of the feedback, its message parameters, and a navigator to
 * the setting the message refers to.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConsistencyChecks.SharedMultiAssignmentCheck.Dto
{
    internal class SharedMultiAssignmentConfigCheckResult : IMultiAssignmentCheckResultDtoExtended, IMultiAssignmentCheckResultDto
    {
        public string ServiceId { get; set; }

        public string MessageId { get; set; }

        public bool IsValid { get; set; }

        public IEnumerable<object> MessageParameters { get; set; }

        public ILocationNavigator LocationNavigator { get; set; }

        /// <summary>
        /// With no arguments it yields a passing result with an empty message ID, the shared-device
        /// feedback service ID, and null parameters and navigator, so consumers must allow
        /// MessageParameters to be null.
        /// </summary>
        public SharedMultiAssignmentConfigCheckResult(bool isValid = true, string messageId = "", string serviceId = "Hwcn-PnFunctions-SharedDeviceFeedback", IEnumerable<object> messageParameters = null, ILocationNavigator locationNavigator = null)
        {
            IsValid = isValid;
            ServiceId = serviceId;
            MessageId = messageId;
            MessageParameters = messageParameters;
            LocationNavigator = locationNavigator;
        }
    }
}
