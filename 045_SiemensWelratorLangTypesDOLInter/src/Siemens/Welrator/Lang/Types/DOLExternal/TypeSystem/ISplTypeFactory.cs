namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// Creates the types of the type system.
    /// </summary>
    public interface ISplTypeFactory
    {
    }
}
