using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.BlockHandling.DOLExternal
{
    /// <summary>
    /// Each member except None is one bit, so several changes combine in one value; None is zero
    /// and sets no bit.
    /// </summary>
    [PublicUse]
    [Flags]
    public enum ChangeState
    {
        None               = 0,
        UpToDate           = 1 << 0,
        Binary             = 1 << 1,
        TypeInfo           = 1 << 2,
        Binding            = 1 << 3,
        PayloadAttributes  = 1 << 4,
        DataBags           = 1 << 5,
        Source             = 1 << 6,
        Comments           = 1 << 7,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Active = 129,
        BeingUpToDate = 130,
        Binary_Data = 131,
        BlockInterface = 132,
        CSTATE_CHANGE = 133,
        Changed = 134,
        ChangedAndCompiled = 135,
        ChangedCode = 136,
        ChangedFailed = 137,
        CodeChanged = 138,
        CodeModified = 139,
        CodeR = 140,
        CompDeviceDirty = 141,
        Compare = 142,
        Compilable = 143,
        CompileRequired = 144,
        CompileSuccessful = 145,
        Compiled = 146,
        Consistent = 147,
        Corrigendum = 148,
        Current = 149,
        Detached = 150,
        Dirty = 151,
        DoNotChange = 152,
        ElementChanged = 153,
        Flash = 154,
        INVALID = 155,
        InterfaceModified = 156,
        Invalid = 157,
        Linked = 158,
        LoadableBinaryNotLinked = 159,
        MODIFIED = 160,
        MakeNecessary = 161,
        MakeNeeded = 162,
        Master = 163,
        Modified = 164,
        NoChange = 165,
        NotAdapted = 166,
        NotChanged = 167,
        Ok = 168,
        Original = 169,
        OutOfDate = 170,
        ReadFromPlc = 171,
        Recompile = 172,
        Recompiled = 173,
        Reload = 174,
        Runnable = 175,
        RuntimeModified = 176,
        Same = 177,
        SourceModified = 178,
        TargetUnequalToLastOnlineChange = 179,
        To_be_quality_assured = 180,
        TotallyOutOfDate = 181,
        Unchanged = 182,
        Undefined = 183,
        Unmodified = 184,
        Up2Date = 185,
        Uploaded = 186,
        Valid = 187,
        ValuesModified = 188,
        ePartiallyCompiled = 189,
        new_changed = 190,
        offline = 191,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        InSync = 256,
        New = 512,
        Offline = offline,
        cHasNotBeenChanged = 192,
        OkExceptBodyButInterfaceChanged = 1024,
        Latest = 513,
        // Nothing changed since the last compile (DataBlockBase): no bit set.
        Clean = None,
        // 049's classic block table takes a data block in this state as written since its last compile (a value after the highest).
        DBWasWritten = 1025,
        // A block whose compile preconditions are not met, as the safety folder signature (054) tests it; a value after the highest.
        PreConditionsInvalid = 193,
        // A block whose compile is done (the safety editors' user-DB rule, 055): up to date.
        Done = UpToDate,
        // The safety load service's name for a block not changed since its compile (Unchanged, as an upload leaves it).
        ChangeNever = Unchanged,
        // The safety compiler's name for a block marked for recompile (021's consistency check sets OutOfDate for that).
        Outdated = OutOfDate,
        // The safety compiler's names for a block compiled and valid (073's OfflineBlockBase.IsUpToDate tests UpToDate).
        COMPILER_VALID = UpToDate,
        Defined = UpToDate,
        eChangeStateClassCompiled = UpToDate,
        // A block never compiled (009 sets TotallyOutOfDate on a block loaded without its compile).
        Uncompiled = TotallyOutOfDate,
        // A compile state not known (the safety library block creator); a value after the highest.
        unknown = 194,
        // The safety printing's names for a block compiled and in sync (as the F-block's IsUpToDate reads UpToDate) and
        // for one changed since (069).
        IN_SYNCH = UpToDate,
        IS_CHANGED = Changed,
        // A block just added or removed, as 054's UDT event filter tells them apart from a changed one (values after the highest).
        Added = 195,
        Removed = 196,
        // The safety program's state of a classic block's source not yet placed (073 sets its F-program mark only then);
        // a value after the highest.
        NOT_PLACED = 197,
    }
}
