namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// Hands out the type system's serializers by their interface.
    /// </summary>
    public interface ISplTypeSerializerFactory
    {
        T GetSerializer<T>() where T : class;
    }
}
