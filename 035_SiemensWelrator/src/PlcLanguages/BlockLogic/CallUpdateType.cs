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
        // Members the PLC languages name that this copy lacked (values follow the last one; those the call updates test as
        // bits have free bits of their own, and NONE, the start of the updates they or together, is None).
        AllInstances = 9,
        BlockUpdate = 0x10,
        CallStructureUpdatable = 11,
        DeclarationUpdate = 0x20,
        IecStarUpdate = 0x40,
        MAYBEINSTANCE = 14,
        MODIFIED = 0x80,
        NONE = None,
        NeedsDataBlockUpdate = 17,
        NeedsFlDiagramUpdate = 18,
        NoNeedForUpdate = None,
        NoUpdate = None,
        NonDeferredInstances = 21,
        OperationRefId = 0x100,
        RefId = 0x200,
        RefIdUpdate = 0x400,
        Update = 0x800,
    }
}
