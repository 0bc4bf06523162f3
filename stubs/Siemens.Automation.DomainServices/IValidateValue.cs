// Stands in for the host framework's Siemens.Automation.DomainServices interface IValidateValue: checks a value, given as
// text, against a data type of the domain services and reports what is wrong through the error info.
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.DomainServices
{
    public interface IValidateValue
    {
        bool IsValid(string valueToValidate, IBLDataType dataType, IErrorInfo errorInfo);
    }
}
