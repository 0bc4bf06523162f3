/*
 * Holds the XmlReaderAccessV14 that the V11 XML readers share to walk the document. The base class
 * keeps the error feedback provider, so one object gives each reader both its read position and
 * its error log.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11.Dependency
{
    /// <inheritdoc cref="IDependencyV11"/>
    internal class DependencyXmlReaderV11 : BaseDependency, IDependencyV11
    {
        private XmlReaderAccessV14 m_XmlReaderAccess;

        public DependencyXmlReaderV11(XmlReaderAccessV14 xmlReaderAccess, Func<IErrorFeedback> errorFeedbackProvider) : base(errorFeedbackProvider)
        {
            // Stored as given without a null check; FLDXmlReaderV11.Read tests the property for
            // null before reading.
            m_XmlReaderAccess = xmlReaderAccess;
        }

        /// <inheritdoc cref="IDependencyV11.XmlReaderAccess"/>
        public XmlReaderAccessV14 XmlReaderAccess
        {
            get { return m_XmlReaderAccess; }
        }
    }
}
