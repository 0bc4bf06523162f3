/*
 * Abstract base for OPC UA nodes that write themselves as XML elements. Export first checks
 * CanExport, then marks the node AlreadyExported. Unless the node is embedded, it then writes its
 * related nodes, and finally writes one element holding its attributes and sub-elements. The
 * ExportState setter passes each pending state on to related nodes through
 * SetExportStateOfRelatedNodes. Once a node reaches AlreadyExported, its state never changes
 * again. PerformExportStateCheck is static, so all instances share it.
 */
using System;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    using OpcConst = OpcConstants;

    /// <summary>
    /// Implements basic interface for OPC-UA Nodes
    /// </summary>
    internal abstract class AbstractOpcUAElement
    {
        protected abstract void ExportAttributes(XmlWriter xmlWriter);

        internal abstract void ExportRelatedNodes(XmlWriter xmlWriter);

        protected abstract void ExportSubElements(XmlWriter xmlWriter);

        protected abstract void SetExportStateOfRelatedNodes(OpcConst.ExportState newExportState);

        private bool IsEmbeddedNode
        {
            get;
            set;
        }

        protected OpcConst.OpcUANodeTypes OpcUANodeType
        {
            get;
            private set;
        }

        public bool IsStandardNode
        {
            get;
            private set;
        }

        protected static bool PerformExportStateCheck
        {
            get;
            set;
        }

        private OpcConst.ExportState m_ExportState;

        public OpcConst.ExportState ExportState
        {
            get { return m_ExportState; }
            set
            {
                // Assigning the current state does nothing, and AlreadyExported is final, so any
                // later assignment is silently ignored.
                if (m_ExportState == value || m_ExportState == OpcConst.ExportState.AlreadyExported)
                {
                    return;
                }

                if (value == OpcConst.ExportState.None)
                {
                    // Moving back to None throws, so a node that has been marked for export cannot
                    // be unmarked.
                    throw new Automation.Basics.RecoverableException("It is not allowed to reset ExportState: " + m_ExportState.ToString() + " -> " + value.ToString());
                }
                m_ExportState = value;
                // Only pending states are passed on to related nodes; AlreadyExported stays with
                // the node that wrote itself.
                if (value != OpcConst.ExportState.AlreadyExported)
                {
                    SetExportStateOfRelatedNodes(value);
                }
            }
        }

        internal abstract void CheckRelatedNodesExportState(XmlWriter xmlWriter);

        protected virtual bool CanExport
        {
            get
            {
                // Standard nodes are never exported, and neither are nodes whose state was never
                // set from None.
                if (IsStandardNode || ExportState == OpcConst.ExportState.AlreadyExported)
                {
                    return false;
                }
                if (ExportState == OpcConst.ExportState.None)
                {
                    return false;
                }
                return true;
            }
        }

        protected AbstractOpcUAElement(OpcConst.OpcUANodeTypes opcNodeType, bool isStandardNode = false, bool isEmbeddedNode = false)
        {
            OpcUANodeType = opcNodeType;
            IsStandardNode = isStandardNode;
            IsEmbeddedNode = isEmbeddedNode;
            m_ExportState = OpcConst.ExportState.None;
            // The property is static, so constructing any element resets it to false for every
            // instance.
            PerformExportStateCheck = false;
        }

        /// <summary>
        /// Exports the specified XML writer.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        internal virtual void Export(XmlWriter xmlWriter)
        {
            if (!CanExport)
            {
                LogExportFailedErrorIfNeeded(xmlWriter);
                return;
            }

            // The state is set before related nodes are written, so a related node that leads back
            // here finds CanExport false in the base implementation and does not write this node
            // twice.
            ExportState = OpcConst.ExportState.AlreadyExported;

            if (!IsEmbeddedNode)
            {
                // Related nodes are written as elements before this node's start tag; embedded
                // nodes skip this step.
                ExportRelatedNodes(xmlWriter);
            }
            // The element name is the enum member name of the node type.
            xmlWriter.WriteStartElement(OpcUANodeType.ToString());
            ExportAttributes(xmlWriter);
            ExportSubElements(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Logs an error message when export fails.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        protected virtual void LogExportFailedErrorIfNeeded(XmlWriter xmlWriter)
        {
            // do nothing
        }

        /// <summary>
        /// Writes an error tag to the xml and adds the error to the error collector.
        /// </summary>
        /// <param name="xmlWriter">The xml writer.</param>
        /// <param name="errorType">Type of the error.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="logError">if set to <c>true</c> [log error].</param>
        public static void WriteCommentForMessages(XmlWriter xmlWriter, string errorType, string errorMsg, bool logError = true)
        {
            // The comment is always written to the XML; only the entry in the error collector
            // depends on logError.
            xmlWriter.WriteComment(errorType + ": " + errorMsg);
            if (logError)
            {
                OpcXmlExporterErrorCollector.LogError(errorType, errorMsg);
            }
        }
    }
}
