// Stands in for the host framework's object frame: an XML text kept as a blob (UTF-8) as an attribute value.
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public class CoreXmlBlob : CoreBlob
    {
        public CoreXmlBlob()
        {
        }

        public CoreXmlBlob(string xml)
            : base(new UTF8Encoding(false).GetBytes(xml))
        {
        }

        /// <summary>A writer whose XML (UTF-8) becomes the blob's data when it is closed.</summary>
        public XmlTextWriter GetXmlWriter()
        {
            return new BlobWriter(this);
        }

        sealed class BlobWriter : XmlTextWriter
        {
            readonly CoreXmlBlob m_Blob;
            readonly MemoryStream m_Stream;

            internal BlobWriter(CoreXmlBlob blob)
                : this(blob, new MemoryStream())
            {
            }

            BlobWriter(CoreXmlBlob blob, MemoryStream stream)
                : base(stream, new UTF8Encoding(false))
            {
                m_Blob = blob;
                m_Stream = stream;
            }

            public override void Close()
            {
                Flush();
                m_Blob.SetData(m_Stream.ToArray());
                base.Close();
            }
        }

        public XmlTextReader GetXmlReader()
        {
            return new XmlTextReader(new MemoryStream(ReadToArray()));
        }

        /// <summary>The blob's XML as a document; an empty document for an empty blob.</summary>
        public XmlDocument LoadAsXmlDocument()
        {
            var document = new XmlDocument();
            if (Length > 0)
                using (var reader = GetXmlReader())
                    document.Load(reader);
            return document;
        }

        /// <summary>The document's XML becomes the blob's data.</summary>
        public void SaveFromXmlDocument(XmlDocument document)
        {
            using (var writer = GetXmlWriter())
                document.Save(writer);
        }
    }
}
