namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// Writes types of the type system and reads them back.
    /// </summary>
    public interface ISplTypeSerializer
    {
    }
}
