/*
 * Base for the V14 XML writers: it holds the required writer dependency, exposes its XmlWriter,
 * and adds a comment-attribute helper keyed by the node being written.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl
{
	internal class SerializerBaseV14
	{
		private IDependencyWriterV14 m_Dependency;

		public SerializerBaseV14(IDependencyWriterV14 dependency)
		{
			if (dependency == null)
			{
				throw new ArgumentNullException("dependency");
			}
			this.m_Dependency = dependency;
		}

		protected System.Xml.XmlWriter XmlWriter
		{
			get
			{
				return this.m_Dependency.XmlWriter;
			}
		}

		protected IDependencyWriterV14 Dependency
		{
			get
			{
				return this.m_Dependency;
			}
		}

		/// <summary>
		/// PartNode writes DictId only for a positive id, AbsoluteReferenceChildNode writes
		/// DictString for any non-null string, and other steps write nothing. For example, id 0
		/// with a string writes no DictId at PartNode, unlike the connection helper, where a string
		/// forces DictId.
		/// </summary>
		protected bool WriteAttributeForComment(NodeStep step, int? commentId, string commentString)
		{
			bool result = true;
			bool hasCommentString = commentString != null;
			bool hasCommentId = commentId != null && commentId.Value > 0;
			switch (step)
			{
			case NodeStep.PartNode:
				if (hasCommentId)
				{
					this.XmlWriter.WriteAttributeString("DictId", commentId.Value.ToString());
				}
				break;
			case NodeStep.AbsoluteReferenceChildNode:
				if (hasCommentString)
				{
					this.XmlWriter.WriteAttributeString("DictString", commentString);
				}
				break;
			}
			return result;
		}
	}
}
