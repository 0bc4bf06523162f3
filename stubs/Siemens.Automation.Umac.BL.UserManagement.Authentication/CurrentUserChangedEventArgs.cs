// Stands in for the host framework's Siemens.Automation.Umac.BL.UserManagement.Authentication event data CurrentUserChangedEventArgs, as the PLC languages name it.
namespace Siemens.Automation.Umac.BL.UserManagement.Authentication
{
    public class CurrentUserChangedEventArgs : System.EventArgs
    {
        /// <summary>The user signed in now; null where nobody is.</summary>
        public System.Security.Principal.IIdentity UserIdentity { get; set; }
    }
}
