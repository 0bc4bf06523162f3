using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl
{
    /// <summary>
    /// A model node that can write itself as V14 XML; false marks the node as invalid.
    /// </summary>
    internal interface IWriteXmlV14
    {
        /// <summary>
        /// Writes the XML.
        /// </summary>
        /// <returns><see langword="true" />, if the node is valid otherwise <see langword="false" />.</returns>
        bool WriteXml();
    }

    /// <summary>
    /// Operand writer whose element name is set by the caller, so one operand can be written under
    /// different parent element names.
    /// </summary>
    internal interface IWriteOperandXmlV14 : IWriteXmlV14
    {
        /// <summary>
        /// Writes the XML.
        /// </summary>
        /// <returns><see langword="true" />, if the node is valid otherwise <see langword="false" />.</returns>
        bool WriteXml(string xmlNodeName);
    }


    /// <summary>
    /// Says whether the writer is at the part element itself or at the absolute reference child
    /// element inside it.
    /// </summary>
    internal enum NodeStep
    {
        PartNode,
        AbsoluteReferenceChildNode
    }
}
