// Stands in for the host framework's Siemens.Automation.Umac.BL.UserManagement.Authentication interface
// ILogonServiceFacade: tells when the signed-in user changes.
using System;

namespace Siemens.Automation.Umac.BL.UserManagement.Authentication
{
    public interface ILogonServiceFacade
    {
        event EventHandler<CurrentUserChangedEventArgs> CurrentUserChanged;

        /// <summary>The identity of the signed-in user; null where nobody is.</summary>
        Administration.IIdentity UserIdentity { get; }
    }
}
