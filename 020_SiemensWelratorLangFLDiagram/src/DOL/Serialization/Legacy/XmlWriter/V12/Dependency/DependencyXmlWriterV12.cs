using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Dependency
{
    /// <summary>
    /// DependencyXmlWriterV12 inherits from BaseDependency and contains the xml writer specific members
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Warning can be ignored at this point")]
    internal class DependencyXmlWriterV12
        : BaseDependency, IDependencyV12
    {
        #region Members

        /// <summary>
        /// Writer member, which provides access to the output stream.
        /// </summary>
        private System.Xml.XmlWriter m_XmlWriter;

        #endregion

        #region Construction

        /// <summary>
        /// Dependency Constructor
        /// </summary>
        /// <param name="xmlWriter">Xml Writer which will be used for serialization</param>
        /// <param name="errorFeedbackProvider">Feedback which derived from <see cref="IErrorFeedback"/></param>
        /// <remarks>Keep track of the object <see cref="XmlWriter"/> isn't allowed to change this object</remarks>
        public DependencyXmlWriterV12(System.Xml.XmlWriter xmlWriter, Func<IErrorFeedback> errorFeedbackProvider)
            : base(errorFeedbackProvider)
        {
            // The writer is checked once here, so XmlWriter never returns null.
            if(xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            m_XmlWriter = xmlWriter;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the initialized Xml writer
        /// </summary>
        /// <remarks>A Xml writer which will be used for serialization</remarks>
        public System.Xml.XmlWriter XmlWriter
        {
            get
            {
                return m_XmlWriter;
            }
        }
        #endregion
    }
}
