namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment
{
    /// <summary>Result of a multi-assignment check: valid, or the message to report and its service.</summary>
    public interface IMultiAssignmentCheckResultDto
    {
        bool IsValid { get; }

        string MessageId { get; }

        string ServiceId { get; }
    }
}
