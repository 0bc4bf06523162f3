/*
 * Extends the base dependency with access to the V14 XML reader object, so any holder of this
 * dependency can reach that reader.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Dependency
{
    internal interface IDependencyXmlReaderV14 : IBaseDependency
    {
        /// <summary>
        /// Gets the access to <see cref="XmlReaderAccessV14" />.
        /// </summary>
        XmlReaderAccessV14 XmlReaderAccess { get; }
    }
}
