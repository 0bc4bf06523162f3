// Stands in for the host framework's Siemens.Automation.ObjectFrame.ConsistencyService interface IResult, as the PLC languages name it: the result a consistency check writes its findings to.
namespace Siemens.Automation.ObjectFrame.ConsistencyService
{
    public interface IResult
    {
    }
}
