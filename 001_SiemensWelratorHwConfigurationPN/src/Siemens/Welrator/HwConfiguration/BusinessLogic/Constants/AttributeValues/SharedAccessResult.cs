using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>
    /// Result of asking who has access to a shared module or submodule: the assignment value and the IO device
    /// connector (of the controller's IO system) it is assigned to. Outside of the project means another project's
    /// controller has access; unknown means no connector could be resolved.
    /// </summary>
    public struct SharedAccessResult
    {
        public static readonly SharedAccessResult Unknown = new SharedAccessResult(SharedIoAssignment.None, ObjectId.Null);
        public static readonly SharedAccessResult NoAccess = new SharedAccessResult(SharedIoAssignment.NoAccess, ObjectId.Null);
        public static readonly SharedAccessResult OutsideOfProject = new SharedAccessResult(SharedIoAssignment.OutsideOfProject, ObjectId.Null);

        public SharedAccessResult(SharedIoAssignment assignmentValue, ObjectId assignedIODeviceConnectorId)
        {
            AssignmentValue = assignmentValue;
            AssignedIODeviceConnectorId = assignedIODeviceConnectorId;
        }

        /// <summary>Assigned to the controller of the given IO device connector.</summary>
        public SharedAccessResult(ObjectId assignedIODeviceConnectorId)
            : this(SharedIoAssignment.Plc, assignedIODeviceConnectorId)
        {
        }

        public SharedIoAssignment AssignmentValue { get; }

        public ObjectId AssignedIODeviceConnectorId { get; }

        public bool IsOutsideOfProject => AssignmentValue == SharedIoAssignment.OutsideOfProject || AssignmentValue == SharedIoAssignment.Outside;

        public bool IsAssigned => !IsOutsideOfProject && !AssignedIODeviceConnectorId.Equals(ObjectId.Null);

        public bool IsUnknown => !IsOutsideOfProject && AssignmentValue != SharedIoAssignment.NoAccess && AssignedIODeviceConnectorId.Equals(ObjectId.Null);

        /// <summary>Two results are equal when their assignment value and connector are.</summary>
        public static bool operator ==(SharedAccessResult left, SharedAccessResult right) => left.Equals(right);

        public static bool operator !=(SharedAccessResult left, SharedAccessResult right) => !left.Equals(right);

        public override bool Equals(object obj) => obj is SharedAccessResult other && AssignmentValue == other.AssignmentValue && AssignedIODeviceConnectorId.Equals(other.AssignedIODeviceConnectorId);

        public override int GetHashCode() => ((int)AssignmentValue * 397) ^ AssignedIODeviceConnectorId.GetHashCode();
    }
}
