namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing
{
    /// <summary>
    /// The change of one named value type or named value.
    /// </summary>
    public interface IChangeInfoBase
    {
        ChangedProperty ChangedContent { get; }
    }
}
