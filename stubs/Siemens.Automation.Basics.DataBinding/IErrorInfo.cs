// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IErrorInfo.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IErrorInfo
    {
        Siemens.Automation.Basics.MultiLanguageString ErrorDescription { get; set; }
        ErrorState ErrorState { get; set; }
    }
}
