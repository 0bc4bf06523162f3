namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment
{
    /// <summary>
    /// Checks whether an IO device may be assigned to the controllers it is assigned to (shared
    /// device, system redundancy S2, R1, R2 ...).
    /// </summary>
    public interface IMultiAssignmentChecker
    {
        IMultiAssignmentCheckResultDto IsValid(IMultiAssignmentConfigurationDto config);
    }
}
