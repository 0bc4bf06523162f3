/*
 * Adds string-based Serialize and Deserialize methods to the external type serializer, turning a
 * type into text and back.
 */
namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public interface ISplTypeStringSerializer : DOLExternal.TypeSystem.ISplTypeSerializer
    {
        string Serialize(DOLExternal.TypeSystem.ISplType type);

        DOLExternal.TypeSystem.ISplType Deserialize(string value);
    }
}
