// Stands in for the host framework's Siemens.Automation.Basics.Online interface ICallbackScope, as the PLC languages name it.
namespace Siemens.Automation.Basics.Online
{
    public interface ICallbackScope
    {
    }
}
