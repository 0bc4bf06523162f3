namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing
{
    /// <summary>
    /// What happened to a named value type or named value: added or removed.
    /// </summary>
    public enum ChangedProperty
    {
        Added,
        Removed,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Accessibility = 2,
        Created = 3,
        Deleted = 4,
        DisplayName = 5,
        Name = 6,
        None = 7,
        Type = 8,
        Unit = 9,
        Value = 10,
        Values = 11,
    }
}
