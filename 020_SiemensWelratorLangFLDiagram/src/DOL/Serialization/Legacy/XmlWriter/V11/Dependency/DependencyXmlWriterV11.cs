/*
 * Holds the System.Xml.XmlWriter that all version-11 writers share. The error-feedback provider is
 * passed on to BaseDependency.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Dependency
{
    internal class DependencyXmlWriterV11 : BaseDependency, IDependencyV11
    {
        private System.Xml.XmlWriter m_XmlWriter;

        public DependencyXmlWriterV11(
            System.Xml.XmlWriter xmlWriter,
            Func<IErrorFeedback> errorFeedbackProvider
            ) : base(errorFeedbackProvider)
        {
            // A null writer is rejected at construction, so the XmlWriter property never returns
            // null.
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            m_XmlWriter = xmlWriter;
        }

        #region Properties
        public System.Xml.XmlWriter XmlWriter { get { return m_XmlWriter; } }
        #endregion
    }
}
