namespace Siemens.Welrator.Lang.IPI.DOLExternal
{
    /// <summary>
    /// Why the structure type of a controller changed: a type or an instance data block was
    /// renamed, renumbered, replaced, added or removed, or a data block derived from a type changed.
    /// </summary>
    public enum PlcStructureTypeChangeReason
    {
        NameChanged,
        NumberChanged,
        StructureTypeReplaced,
        DbTypeDerivedChanged,
        DbTypeDerivedNameChanged,
        DbTypeDerivedDeleted,
        InstanceDbAdded,
        InstanceDbRemoved,
        InstanceDbRenamed,
        InstanceDbRidChanged
    }
}
