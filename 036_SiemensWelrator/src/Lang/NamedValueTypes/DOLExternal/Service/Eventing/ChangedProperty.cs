namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing
{
    /// <summary>
    /// What happened to a named value type or named value: added or removed.
    /// </summary>
    public enum ChangedProperty
    {
        // The callers test the content bit by bit (HasFlag), so each change has a bit of its own;
        // Added/Removed are what the Created/Deleted tests mean.
        Added = Created,
        Removed = Deleted,
        // Members the PLC languages name that this copy lacked.
        Accessibility = 1 << 2,
        Created = 1 << 0,
        Deleted = 1 << 1,
        DisplayName = 1 << 3,
        Name = 1 << 4,
        None = 0,
        Type = 1 << 5,
        Unit = 1 << 6,
        Value = 1 << 7,
        Values = 1 << 8,
    }
}
