// Stands in for the host framework's Siemens.Automation.ObjectFrame.ConsistencyService interface IResult, as the PLC languages name it: the result a consistency check writes its findings to.
namespace Siemens.Automation.ObjectFrame.ConsistencyService
{
    public interface IResult
    {
        /// <summary>Reports an error of the check (its message id and text).</summary>
        void AddError(string id, string text);

        /// <summary>Reports a warning of the check (its message id and text).</summary>
        void AddWarning(string id, string text);
    }
}
