using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
    /// <summary>
    /// Defines an identifier/cookie for an IdentManager registration
    /// </summary>
    [PublicUse]
    public interface IIdentManagerCookie : IDisposable
    {
        /// <summary>Gets the IdentManager object referred by this instance.</summary>
        IBaseIdentManager IdentManager { get; }

        /// <summary>
        /// Gets the cookie value.
        /// </summary>
        int CookieValue { get; }
    }
}
