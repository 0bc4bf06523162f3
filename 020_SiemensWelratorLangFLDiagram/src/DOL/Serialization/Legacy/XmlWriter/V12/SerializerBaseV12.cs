using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12
{
    /// <summary>
    /// Base class for all Serializer. Serializer are unit with the goal to read / write
    /// identified functions / settings.
    /// </summary>
    internal class SerializerBaseV12
    {
        #region Members

        private IDependencyV12 m_Dependency;

        #endregion    

        #region Construction

        /// <summary>
        /// Constructor for initializing SerializerXmlBase
        /// </summary>
        /// <param name="dependency">Initialzation data, object will not further be changed</param>
        public SerializerBaseV12(IDependencyV12 dependency)
        {
            // Fails at construction so XmlWriter never returns through a null dependency.
            if(dependency == null)
            {
                throw new System.ArgumentNullException("dependency");
            }
            m_Dependency = dependency;
        }
        #endregion

        #region Protected Members
        /// <summary>
        /// The initialized xml writer
        /// </summary>
        protected System.Xml.XmlWriter XmlWriter
        {
            // Every serializer sharing one dependency writes to the same XmlWriter stream, so the
            // element order depends on the order in which the writers are called.
            get
            {
                return m_Dependency.XmlWriter;
            }
        }

        /// <summary>
        /// Initialized Dependency, for general settings
        /// </summary>
        protected IDependencyV12 Dependency
        {
            get
            {
                return m_Dependency;
            }
        }
        #endregion       
    }
}
