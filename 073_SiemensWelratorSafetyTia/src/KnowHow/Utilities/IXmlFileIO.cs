using System.Xml;

namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities
{
    /// <summary>
    /// A file held as an xml document (certificates, knowledge base files): loads its content from
    /// a document.
    /// </summary>
    internal interface IXmlFileIO
    {
        void FromXmlDocument(XmlDocument document);
    }
}
