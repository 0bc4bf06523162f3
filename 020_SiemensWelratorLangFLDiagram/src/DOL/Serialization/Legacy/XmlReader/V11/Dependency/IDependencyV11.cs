/*
 * Dependency for the legacy V11 XML reader, which reads through the XmlReaderAccessV14 wrapper
 * rather than a raw XmlReader.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11.Dependency
{
    internal interface IDependencyV11 : IBaseDependency
    {
        XmlReaderAccessV14 XmlReaderAccess { get; }
    }
}
