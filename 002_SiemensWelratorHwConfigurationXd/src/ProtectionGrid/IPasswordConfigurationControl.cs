using System;
using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// The control that edits a password of the protection grid.
    /// </summary>
    internal interface IPasswordConfigurationControl
    {
        /// <summary>The password entered and confirmed; null when none was.</summary>
        SecureString Password { get; }

        /// <summary>Has the callback called when the user closes the control (with Ok or Cancel).</summary>
        void NotificationOnClose(Action closeAction);
    }
}
