/*
 * Combines checked and unchecked IEC object protection with a crypt session, the password and an
 * event raised when the protection open mode changes.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Security;

namespace Siemens.Welrator.PlcLanguages.KnowHowProtection
{
    /// <summary>
    /// Provides protection for IEC code.
    /// </summary>
    public interface IProtectionState : IIecplObjectProtection, IUncheckedIecplObjectProtection
    {
        IBlockCryptSession Session { get; }
        string Password { get; }

        event EventHandler<OpenModeChangedEventArgs> ProtectionOpenModeChanged;
    }
}
