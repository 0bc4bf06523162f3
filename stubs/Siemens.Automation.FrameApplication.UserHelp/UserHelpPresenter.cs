// Stands in for the host framework's Siemens.Automation.FrameApplication.UserHelp class UserHelpPresenter, as the PLC languages name it.
// No user help is installed beside the start, so there is no help to show for an object.
namespace Siemens.Automation.FrameApplication.UserHelp
{
    public class UserHelpPresenter
    {
        /// <summary>Shows the user help of the object.</summary>
        public void ShowUserHelp(Siemens.Automation.Basics.Browsing.IBrowsable browsable)
        {
        }
    }
}
