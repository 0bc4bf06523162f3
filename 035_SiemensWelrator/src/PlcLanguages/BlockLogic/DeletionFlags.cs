using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Stored in a byte, so at most eight distinct flags fit.
    /// </summary>
    [PublicUse]
    [Flags]
    public enum DeletionFlags : byte
    {
        None = 0,
        IsEmptyFolder = 1,
        // Members the PLC languages name that this copy lacked: the deletion of a system folder only if it is empty.
        OnlyIfEmpty = IsEmptyFolder,
    }
}
