using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// Creates the XML serializers of the PLC content entities.
    /// </summary>
    public static class XmlSerializerFactory
    {
        /// <summary>
        /// A serializer of T based on <see cref="XmlSerializer"/>: public read/write properties
        /// are written, types derived from T must be named by [XmlInclude] on T.
        /// </summary>
        public static IXmlSerializer<T> Create<T>()
        {
            return new XmlSerializerOfT<T>();
        }

        private sealed class XmlSerializerOfT<T> : IXmlSerializer<T>
        {
            private readonly XmlSerializer m_Serializer = new XmlSerializer(typeof(T));

            public string Serialize(T value)
            {
                if (value == null)
                {
                    return null;
                }

                using (var writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
                {
                    m_Serializer.Serialize(writer, value);
                    return writer.ToString();
                }
            }

            public T Deserialize(string xml)
            {
                if (string.IsNullOrEmpty(xml))
                {
                    return default(T);
                }

                using (var reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    return (T)m_Serializer.Deserialize(reader);
                }
            }
        }
    }
}
