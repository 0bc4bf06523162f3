namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing
{
    /// <summary>
    /// The change of one named value of a named value type.
    /// </summary>
    public interface IChangeInfoNamedValue : IChangeInfoBase
    {
        /// <summary>The named value that changed.</summary>
        DomainObjects.INamedValue NamedValue { get; }
    }
}
