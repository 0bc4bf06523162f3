/*
 * Adds XML serialization of types: Serialize writes a type through an XmlWriter, and Deserialize
 * reads a type from an XmlReader.
 */
using System.Xml;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    public interface ISplTypeXmlSerializer : DOLExternal.TypeSystem.ISplTypeSerializer
    {
        void Serialize(XmlWriter writer, DOLExternal.TypeSystem.ISplType type);

        DOLExternal.TypeSystem.ISplType Deserialize(XmlReader reader);
    }
}
