/*
 * Reads a T from an XML stream with XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;

namespace Siemens.Welrator.Safety.Flx.Parsing
{
    public sealed class XmlDeserializer<T> : IDeserializer<T>
    {
        /// <summary>
        /// Static per closed generic type, so each T gets one serializer, built on first use of
        /// XmlDeserializer&lt;T&gt;.
        /// </summary>
        private static readonly XmlSerializer s_XmlSerializer = new XmlSerializer(typeof(T));

        T IDeserializer<T>.Deserialize(Stream stream)
        {
            return (T)s_XmlSerializer.Deserialize(stream);
        }
    }
}
