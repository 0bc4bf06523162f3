namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    /// <summary>
    /// The type object creator, as its users call it.
    /// </summary>
    public interface ITypeObjectCreator
    {
    }
}
