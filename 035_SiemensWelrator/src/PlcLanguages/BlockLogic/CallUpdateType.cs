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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AllInstances = 9,
        BlockUpdate = 0x20,
        CallStructureUpdatable = 11,
        DeclarationUpdate = 0x40,
        IecStarUpdate = 0x80,
        MAYBEINSTANCE = 14,
        MODIFIED = 0x100,
        NONE = None,
        NeedsDataBlockUpdate = 17,
        NeedsFlDiagramUpdate = 18,
        NoNeedForUpdate = None,
        NoUpdate = None,
        NonDeferredInstances = 21,
        OperationRefId = 0x200,
        RefId = 0x400,
        RefIdUpdate = 0x800,
        Update = 0x1000,
    }
}
