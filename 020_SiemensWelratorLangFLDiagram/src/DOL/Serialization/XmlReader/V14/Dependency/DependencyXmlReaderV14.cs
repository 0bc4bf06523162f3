using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Dependency
{
	/// <inheritdoc cref="IDependencyXmlReaderV14"/>
	internal class DependencyXmlReaderV14 : BaseDependency, IDependencyXmlReaderV14
	{
		/// <summary>
		/// Zugriff auf den XML-Reader.
		/// </summary>
		private XmlReaderAccessV14 m_XmlReaderAccess;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="xmlReaderAccess">Zugriff auf den XML-Reader</param>
		/// <param name="errorFeedbackProvider">Lieferant der Fehlerrückmeldung</param>
		public DependencyXmlReaderV14(XmlReaderAccessV14 xmlReaderAccess, Func<IErrorFeedback> errorFeedbackProvider) : base(errorFeedbackProvider)
		{
			// No null check is made here, so XmlReaderAccess returns whatever was passed in.
			m_XmlReaderAccess = xmlReaderAccess;
		}

		#region IDependencyXmlReaderV14 Members

		/// <inheritdoc cref="IDependencyXmlReaderV14.XmlReaderAccess"/>
		public XmlReaderAccessV14 XmlReaderAccess
		{
			get { return m_XmlReaderAccess; }
		}

		#endregion
	}
}
