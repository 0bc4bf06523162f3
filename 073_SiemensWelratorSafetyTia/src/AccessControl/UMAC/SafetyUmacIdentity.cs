using System;
using Siemens.Automation.Umac.BL.UserManagement.Administration;

namespace Siemens.Welrator.Safety.Tia.AccessControl.UMAC
{
    /// <summary>
    /// A wrapper for UMAC's identity interface class <see cref="IUmacIdentity"/>.
    /// </summary>
    internal class SafetyUmacIdentity : IUmacIdentity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyUmacIdentity"/> class.
        /// </summary>
        /// <param name="identity">The identity of the UMAC user.</param>
        public SafetyUmacIdentity(IIdentity identity)
        {
            // A null identity throws at construction, so Username never dereferences null.
            m_Identity = identity ?? throw new ArgumentNullException(nameof(identity));
        }

        /// <summary>
        /// Gets the username of the UMAC user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string Username
        {
            // The user name reported is the identity's full name.
            get { return m_Identity.FullName; }
        }

        private readonly IIdentity m_Identity;
    }
}
