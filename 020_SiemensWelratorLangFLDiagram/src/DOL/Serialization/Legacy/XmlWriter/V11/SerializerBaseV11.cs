/*
 * Base for the version-11 XML writers. It keeps the dependency and exposes its XmlWriter to
 * subclasses.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11
{
    internal class SerializerBaseV11
    {
        #region Fields
        private IDependencyV11 m_Dependency;
        #endregion

        public SerializerBaseV11(IDependencyV11 dependency)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }
            m_Dependency = dependency;
        }

        #region ShortCuts
        /// <summary>
        /// Read from the dependency on every access rather than cached here.
        /// </summary>
        protected System.Xml.XmlWriter XmlWriter { get { return m_Dependency.XmlWriter; } }
        protected IDependencyV11 Dependency { get { return m_Dependency; } }
        #endregion
    }
}
