namespace Siemens.Welrator.Lang.Make;

/// <summary>
/// A public domain enum to indicate problems during the assignment of new block numbers.
/// </summary>
public enum BlockNumberError
{
    /// <summary>
    /// If nothing went wrong. This needs to be and needs to be 0.
    /// </summary>
    NoError = 0,

    /// <summary>
    /// If this enum is used as return value / out parameter then this indicates a grave problem. E.g. no free block number available.
    /// </summary>
    Error = 1,

    /// <summary>
    /// If this enum is used as out parameter then this indicates a problem which might make a compile fail.
    /// </summary>
    Warning = 2,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    Conflict = 3,
    ExportNeeded = 4,
    NoAutoRenumbering = 5,
    NumberConflict = 6,
    NumberConflictWarning = 7,
}
