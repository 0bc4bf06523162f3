namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment
{
    public interface IMultiAssignmentCheckResultDto
    {
    }
}
