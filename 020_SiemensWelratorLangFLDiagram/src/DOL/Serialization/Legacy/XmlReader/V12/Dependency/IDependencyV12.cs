using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12.Dependency
{
    internal interface IDependencyV12 : IBaseDependency
    {
        /// <summary>
        /// Gives access to the XML being read.
        /// </summary>
        XmlReaderAccessV12 XmlReaderAccess { get; }
    }
}
