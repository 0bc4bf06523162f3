namespace Siemens.Welrator.Lang.Online
{
    /// <summary>
    /// The object type info collection, as its users call it.
    /// </summary>
    public interface IObjectTypeInfoCollection
    {
    }
}
