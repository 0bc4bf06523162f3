using Siemens.Automation.Basics;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Siemens.Welrator.OPC
{
	/// <summary>
	/// Base of the binary-schema XML nodes. Subclasses create the element in 'node', fill
	/// TagAttributes, and call Export, which writes each node at most once.
	/// </summary>
	abstract class AbstractBinarySchemaNode
	{
		#region Member Variables

		private OpcConstants.ExportState m_ExportState = OpcConstants.ExportState.None;
		private readonly OpcConstants.BinarySchemaNodeTypes m_NodeType;

		#endregion Member Variables

		#region Properties

		/// <summary>
		/// Returns the current export state of this node.
		/// </summary>
		protected OpcConstants.ExportState ExportState
		{
			get
			{
				return m_ExportState;
			}
			// A node may only move forward from None. Setting it back to None throws, so a node
			// that is already exported stays exported.
			set
			{
				if (value == OpcConstants.ExportState.None)
				{
					string exceptionText = "It is not allowed to reset ExportState: " +
						m_ExportState.ToString() + " -> " + value.ToString();

					throw new RecoverableException(exceptionText);
				}
				m_ExportState = value;
			}
		}

		protected List<KeyValuePair<string, string>> TagAttributes;

		#endregion Properties

		#region Constructor

		/// <summary>
		/// Writes the field directly, because the ExportState setter rejects None.
		/// </summary>
		protected AbstractBinarySchemaNode(OpcConstants.BinarySchemaNodeTypes nodeType)
		{
			m_NodeType = nodeType;
			m_ExportState = OpcConstants.ExportState.None;
			TagAttributes = new List<KeyValuePair<string, string>>();
		}
		#endregion Constructor

		#region Methods

		/// <summary>
        /// Exports the data of this node and his child nodes recursively into
        /// the correct output format.
        /// </summary>
		/// <param name="parentNode">node the exported element is added to</param>
		internal virtual void Export(XContainer parentNode)
		{
			// mark node final as exported
			ExportState = OpcConstants.ExportState.AlreadyExported;

			// 'node' must already have been created by the subclass override before this base
			// Export runs.
			ExportAttributes();

			ExportSubElements();

			// The element is attached to the parent only after its attributes and children are
			// filled.
			parentNode.Add(node);
		}

		/// <summary>
		/// add all the current available attributes as tags
		/// </summary>
		private void ExportAttributes()
		{
			foreach (var item in TagAttributes)
			{
				node.SetAttributeValue(item.Key, item.Value);	
			}
		}

	
		/// <summary>
		/// Exports the data of all the child nodes, contained in this node.
		/// </summary>
		protected abstract void ExportSubElements();
		#endregion Methods

		/// <summary>
		/// returns true if
		/// - ExportState of this node is ToBeExported
		/// </summary>
		protected virtual bool CanExport
		{
			// Only ToBeExported passes. A node that is still None, or already AlreadyExported, is
			// skipped, so a second Export call does nothing.
			get
			{
				if (ExportState == OpcConstants.ExportState.ToBeExported)
					return true;
				else
					return false;
			}
		}

		protected XElement node { get; set; }
	}
}
