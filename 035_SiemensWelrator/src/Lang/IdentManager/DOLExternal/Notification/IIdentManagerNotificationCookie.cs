using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
    /// <summary>
    /// Ident manager notification cookie. 
    /// </summary>
    [PublicUse]
    public interface IIdentManagerNotificationCookie : IDisposable
    {
        /// <summary>
        /// Gets the cookie value. 
        /// </summary>
        int CookieValue { get; }
    }
}
