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

        public XmlTextReader GetXmlReader()
        {
            return new XmlTextReader(new MemoryStream(ReadToArray()));
        }
    }
}
