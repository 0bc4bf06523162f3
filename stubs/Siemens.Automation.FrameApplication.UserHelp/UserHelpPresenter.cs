// Stands in for the host framework's Siemens.Automation.FrameApplication.UserHelp class UserHelpPresenter, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.UserHelp
{
    public class UserHelpPresenter
    {
    }
}
