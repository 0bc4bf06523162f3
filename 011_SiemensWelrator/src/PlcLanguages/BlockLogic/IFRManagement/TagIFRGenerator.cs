/*
 * Holds a serializer and a tag list from construction and, in WriteContent, wraps the serializer's
 * output in one IdentContainer element. The list is enumerated only when WriteContent runs, and an
 * empty list gives an empty container.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement
{
    internal sealed class TagIFRGenerator : Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement.IIfrTagGenerator
    {
        private readonly IEnumerable<IBLTag> m_TagList;
        private readonly Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement.IIfrTagElementSerializer m_Serializer;

        public TagIFRGenerator(Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement.IIfrTagElementSerializer serializer, IEnumerable<IBLTag> tagList)
        {
            m_Serializer = serializer;
            m_TagList = tagList;
        }

        #region IIfrTagGenerator Members

        public void WriteContent(XmlWriter writer)
        {
            writer.WriteStartElement("IdentContainer");
            // The serializer decides the Ident format, whether tag or constant, inside this
            // container.
            m_Serializer.WriteTags(writer, m_TagList);
            writer.WriteEndElement();
        }
        #endregion

    }
}
