/*
 * Holds the XmlWriter that the V14 serializers write into, next to the error feedback provider
 * passed to BaseDependency.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Dependency
{
	internal class DependencyWriterV14 : BaseDependency, IDependencyWriterV14, IBaseDependency
	{
		private System.Xml.XmlWriter m_XmlWriter;

		public DependencyWriterV14(System.Xml.XmlWriter xmlWriter, Func<IErrorFeedback> errorFeedbackProvider) : base(errorFeedbackProvider)
		{
			// Rejecting null here means the XmlWriter property never returns null, since the field
			// is only set in this constructor.
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}
			this.m_XmlWriter = xmlWriter;
		}

		public System.Xml.XmlWriter XmlWriter
		{
			get
			{
				return this.m_XmlWriter;
			}
		}
	}
}
