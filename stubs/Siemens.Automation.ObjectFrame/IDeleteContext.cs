// Stands in for the host framework's Siemens.Automation.ObjectFrame interface IDeleteContext, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface IDeleteContext
    {
    }
}
