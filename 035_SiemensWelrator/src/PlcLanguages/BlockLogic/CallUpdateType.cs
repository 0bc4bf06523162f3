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
        BlockUpdate = 10,
        CallStructureUpdatable = 11,
        DeclarationUpdate = 12,
        IecStarUpdate = 13,
        MAYBEINSTANCE = 14,
        MODIFIED = 15,
        NONE = 16,
        NeedsDataBlockUpdate = 17,
        NeedsFlDiagramUpdate = 18,
        NoNeedForUpdate = 19,
        NoUpdate = 20,
        NonDeferredInstances = 21,
        OperationRefId = 22,
        RefId = 23,
        RefIdUpdate = 24,
        Update = 25,
    }
}
