// Stands in for the host framework's data binding: where a validation reports why a value is refused.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IErrorInfo
    {
    }
}
