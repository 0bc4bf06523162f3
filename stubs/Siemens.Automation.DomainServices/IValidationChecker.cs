// Stands in for the host framework's Siemens.Automation.DomainServices interface IValidationChecker, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IValidationChecker
    {
        /// <summary>Whether the value of the attribute is valid for an object of the type (of the data type) in the scope; why not goes to the error info.</summary>
        bool IsValid(string scope, string objectTypeName, IBLDataType dataType, string attributeName, string value, Siemens.Automation.Basics.DataBinding.IErrorInfo errorInfo);
    }
}
