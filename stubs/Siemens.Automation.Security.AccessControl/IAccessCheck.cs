// Stands in for the host framework's Siemens.Automation.Security.AccessControl interface IAccessCheck, as the PLC languages name it.
namespace Siemens.Automation.Security.AccessControl
{
    public interface IAccessCheck
    {
        /// <summary>Whether the signed-in user holds the function right.</summary>
        bool CheckFunctionRight(FunctionRight functionRight);
    }
}
