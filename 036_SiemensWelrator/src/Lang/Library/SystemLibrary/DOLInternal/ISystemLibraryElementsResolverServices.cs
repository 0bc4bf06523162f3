namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLInternal
{
    /// <summary>
    /// The services that resolving system library elements needs.
    /// </summary>
    public interface ISystemLibraryElementsResolverServices
    {
    }
}
