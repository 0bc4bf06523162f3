/*
 * Holds the shared V14 XML reader access and passes the error feedback provider to the base class.
 * Every V12 element reader built from it can therefore reach one cursor and one error sink through
 * a single object.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12.Dependency
{
    /// <inheritdoc cref="IDependencyV12"/>
    internal class DependencyXmlReaderV12 : BaseDependency, IDependencyV12
    {
        /// <summary>
        /// This is the one cursor all readers built from this dependency move. Each reader must
        /// leave it just past the element it consumed.
        /// </summary>
        private XmlReaderAccessV14 m_XmlReaderAccess;

        public DependencyXmlReaderV12(XmlReaderAccessV14 xmlReaderAccess, Func<IErrorFeedback> errorFeedbackProvider) : base(errorFeedbackProvider)
        {
            m_XmlReaderAccess = xmlReaderAccess;
        }

        /// <inheritdoc cref="IDependencyV12.XmlReaderAccess"/>
        public XmlReaderAccessV14 XmlReaderAccess
        {
            get { return m_XmlReaderAccess; }
        }
    }
}
