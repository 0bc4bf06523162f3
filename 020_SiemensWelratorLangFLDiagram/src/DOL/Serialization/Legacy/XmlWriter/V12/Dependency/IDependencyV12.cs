/*
 * Dependency for the legacy V12 XML writer, exposing the System.Xml writer that receives the
 * output.
 */
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Dependency
{
    using XmlWriter = System.Xml.XmlWriter;
    internal interface IDependencyV12 : IBaseDependency
    {
        XmlWriter XmlWriter { get; }
    }
}
