using System;
using Siemens.UMC.PSLSSO.Client.Interfaces;

namespace Siemens.UMC.PSLSSO.Client
{
    /// <summary>
    /// Implementation of the Desktop SSO session information, holding the logged in user information.
    /// </summary>
    internal class DesktopSsoSessionInfo : IDesktopSsoSessionInfo
    {
        /// <summary>
        /// String containing the concatenation of the user first + last name separated by space.
        /// Last Name is optional, First is mandatory.
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// The user Id from DB. We strongly recommend to use this ID to uniquely identify the user within an application.
        /// </summary>
        public uint UserId { get; set; }

        /// <summary>
        /// The Domain ID to which the user belongs generically.
        /// </summary>
        public string DomainId { get; set; }
    }
}
