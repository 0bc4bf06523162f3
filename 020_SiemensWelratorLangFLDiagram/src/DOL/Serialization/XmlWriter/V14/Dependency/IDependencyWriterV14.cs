using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Dependency
{
    /// <summary>
    /// Dependency bundle for the V14 writer; every node writer writes into the one XmlWriter
    /// exposed here, so element order follows call order.
    /// </summary>
    internal interface IDependencyWriterV14 : IBaseDependency
    {
        /// <summary>
        /// Gets the <see cref="System.Xml.XmlWriter" /> to write the XML document.
        /// </summary>
        System.Xml.XmlWriter XmlWriter { get; }
    }
}
