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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        OnlyIfEmpty = 2,
    }
}
