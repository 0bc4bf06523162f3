/*
 * Common base for the V14 readers: it holds the dependency object and exposes the XML cursor and
 * the error feedback through it. A null dependency is rejected at construction, so derived readers
 * can use both without null checks.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl
{
    /// <summary>
    /// Base class of FL xml-deserialization.
    /// </summary>
    internal abstract class ReaderBaseV14
    {
        #region fields
        /// <summary>
        /// Set once in the constructor and never replaced, so every call to Dependency or XmlReader
        /// goes to the same dependency object.
        /// </summary>
        private IDependencyXmlReaderV14 m_Dependency;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dependency"></param>
        protected ReaderBaseV14(
            IDependencyXmlReaderV14 dependency)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }

            m_Dependency = dependency;
        }
        #endregion

        #region helper
        /// <summary>
        /// Xml reader with temporary data
        /// </summary>
        protected XmlReaderAccessV14 XmlReader
        {
            // Fetched from the dependency on every access rather than cached, so the readers
            // always use whatever cursor the dependency currently exposes.
            get { return m_Dependency.XmlReaderAccess; }
        }

        protected IDependencyXmlReaderV14 Dependency
        {
            get { return m_Dependency; }
        }
        #endregion
    }
}
