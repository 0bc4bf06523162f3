namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing
{
    /// <summary>
    /// The changed named value types event args, as its users build and read it.
    /// </summary>
    public class ChangedNamedValueTypesEventArgs
    {
    }
}
