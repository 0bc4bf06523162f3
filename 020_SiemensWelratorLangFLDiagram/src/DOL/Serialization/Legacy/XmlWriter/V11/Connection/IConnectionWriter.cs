using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Connection
{
    using XmlWriter = System.Xml.XmlWriter;
    /// <summary>
    /// The interface to write connection information.
    /// </summary>
    interface IConnectionWriter
    {
        /// <summary>
        /// Method to write connection attributes.
        /// </summary>
        /// <param name="xmlWriter">Managed writer for connection data.</param>
        /// <returns></returns>
        bool WriteAttributes(XmlWriter xmlWriter);
    }
}
