// Stands in for the host framework's logon service of the user management: a user signs in (or out, null),
// and the change is told to those listening.
using System;
using System.Security.Principal;

namespace Siemens.Automation.Umac.BL.UserManagement.Authentication
{
    public class LogonServiceFacade : ILogonServiceFacade
    {
        public event EventHandler<CurrentUserChangedEventArgs> CurrentUserChanged;

        public Administration.IIdentity UserIdentity { get; private set; }

        /// <summary>Signs in the user (null: signs out) and raises CurrentUserChanged.</summary>
        public void SignIn(IIdentity user)
        {
            UserIdentity = user == null ? null : new Administration.UserIdentity(user.Name);
            CurrentUserChanged?.Invoke(this, new CurrentUserChangedEventArgs { UserIdentity = user });
        }
    }
}
