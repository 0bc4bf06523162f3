namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.NamedValueTypes
{
    /// <summary>
    /// The named value types lookup, as its users call it.
    /// </summary>
    public interface INamedValueTypesLookup
    {
    }
}
