// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IErrorInfo: a validation's error state and its
// description as text (a multi-language text is taken as its text in the UI culture).
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IErrorInfo
    {
        string ErrorDescription { get; set; }
        ErrorState ErrorState { get; set; }
    }
}
