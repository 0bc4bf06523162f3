namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing
{
    /// <summary>
    /// What happened to a named value type or named value: added or removed.
    /// </summary>
    public enum ChangedProperty
    {
        Added,
        Removed,
    }
}
