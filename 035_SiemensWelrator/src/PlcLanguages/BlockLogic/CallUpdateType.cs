using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Bit flags, so the options can be combined; None is zero and means no update is requested.
    /// </summary>
    [PublicUse]
    [Flags]
    public enum CallUpdateType
    {
        None = 0,
        CallUpdate = 1,
        InstanceUpdate = 2,
        AdjustRefId = 4,
        FindInstanceToUpdate = 8,
    }
}
