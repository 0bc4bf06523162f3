using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl.Connection
{
    /// <summary>
    /// Writes only the attributes of a connection element, so the caller must have opened the
    /// element on the same writer first.
    /// </summary>
    internal interface IConnectionWriterV14
    {
        /// <summary>
        /// Writes the attributes.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <returns><see langword="true" />, if the node is valid otherwise <see langword="false" />.</returns>
        bool WriteAttributes(System.Xml.XmlWriter xmlWriter);
    }
}
