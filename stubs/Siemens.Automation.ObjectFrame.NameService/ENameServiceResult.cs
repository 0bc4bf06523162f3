// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService enum ENameServiceResult, as the PLC languages
// name it: the outcome of a uniqueness check by its code, the one NameServiceReturn gives it (a unique value succeeds).
namespace Siemens.Automation.ObjectFrame.NameService
{
    public enum ENameServiceResult
    {
        Unique = (int)NameServiceReturn.Succeeded,
    }
}
