/*
 * Reads one FlgNet element from the dependency's XML reader and replays it into a net exchange
 * visitor. Create wraps the caller's visitor in FLDCompareTextToSymbolV14, which is given the
 * dependency's error feedback, so every visitor call made through m_NetVisitor goes through that
 * wrapper first. Read checks that the current content node is an element named FlgNet, ignoring
 * case. It then asks the visitor for a net with AddNet, lets NetXmlReaderV14 parse into that net,
 * and calls Flush and finally Done.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareTextToSymbol.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14
{
	internal class FLDXmlReaderV14
	{
		private IExchangeFLDContentV14 m_NetVisitor;
		private IDependencyXmlReaderV14 m_Dependency;

		private FLDXmlReaderV14(IExchangeFLDContentV14 netVisitor, IDependencyXmlReaderV14 dependency)
		{
			if (netVisitor == null)
			{
				throw new ArgumentNullException("netVisitor");
			}
			if (dependency == null)
			{
				throw new ArgumentNullException("dependency");
			}
			this.m_NetVisitor = netVisitor;
			this.m_Dependency = dependency;
		}

		private XmlReaderAccessV14 XmlReaderAccess
		{
			get
			{
				return this.m_Dependency.XmlReaderAccess;
			}
		}

		public static FLDXmlReaderV14 Create(IExchangeFLDContentV14 netVisitor, IDependencyXmlReaderV14 dependency)
		{
			netVisitor = new FLDCompareTextToSymbolV14(dependency.ErrorFeedback, netVisitor);
			return new FLDXmlReaderV14(netVisitor, dependency);
		}

		public bool Read()
		{
			bool succeeded = false;
			bool foundFlgNet = false;
			if (this.XmlReaderAccess != null && !this.XmlReaderAccess.EOF)
			{
				this.XmlReaderAccess.MoveToContent();
				if (this.XmlReaderAccess.NodeType == XmlNodeType.Element && string.Compare(this.XmlReaderAccess.GetNodeName(), "FlgNet", StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					succeeded = true;
					foundFlgNet = true;
					NetXmlReaderV14 netXmlReaderV = new NetXmlReaderV14(this.m_Dependency, this.m_NetVisitor.AddNet());
					succeeded &= netXmlReaderV.Read();
					// Each later step runs only while the earlier ones succeeded: a failed parse
					// skips Flush, and a failed Flush skips Done.
					succeeded &= (succeeded && ((IFlushDataV14)netXmlReaderV).Flush());
					succeeded &= (succeeded && this.m_NetVisitor.Done());
				}
			}
			// A null reader, the end of the stream and any other root node all end up here, log
			// NodeNotFound and return false.
			if (!foundFlgNet)
			{
				ErrorFeedbackExtension.LogNetError(this.m_Dependency.ErrorFeedback, ErrorKind.NodeNotFound, null);
			}
			return succeeded;
		}
	}
}
