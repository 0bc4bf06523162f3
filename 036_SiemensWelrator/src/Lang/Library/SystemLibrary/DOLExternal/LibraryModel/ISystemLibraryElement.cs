namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel
{
    /// <summary>
    /// An element of the system library (an instruction, a named value type ...): its entity name and namespace.
    /// </summary>
    public interface ISystemLibraryElement
    {
        string EntityName { get; }
        string Namespace { get; }
    }
}
