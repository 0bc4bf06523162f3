/*
 * Holds the identity of an OPC UA node and writes it as XML. The constructor turns a namespace
 * index, an optional alternate index, a numeric id and a name into the NodeId, BrowseName and
 * DisplayName strings. The export overrides write these as attributes and elements, and pass
 * references and export state on to the OpcUAReferences object. ExportAlias writes an Alias
 * element that maps AliasNodeId to NodeId.
 */
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    abstract class AbstractOpcUANode : AbstractOpcUANodeBase
    {
        #region Identification and naming

        /// <summary>
        /// This is the browse name prefix: index "3" gives "3:", and an empty or null index gives
        /// no prefix.
        /// </summary>
        private string NameSpaceIndex
        {
            get
            {
                if (!string.IsNullOrEmpty(m_NameSpaceIndex))
                {
                    return m_NameSpaceIndex + ":";
                }
                return "";
            }
        }

        /// <summary>
        /// This is the NodeId prefix: index "3" gives "ns=3;", and an empty index gives none.
        /// </summary>
        public string NameSpaceFull
        {
            get
            {
                if (!string.IsNullOrEmpty(m_NameSpaceIndex))
                {
                    return "ns=" + m_NameSpaceIndex + ";";
                }
                return "";
            }
        }

        public string NodeId
        {
            get
            {
                // Numeric ids use the number and string ids use the name. Index "3" with id 5001
                // gives "ns=3;i=5001"; id 0 with name Foo gives "ns=3;s=Foo".
                return this.NameSpaceFull + m_NodeIdTypePrefix + "=" + (this.m_HasNumericNodeId ? this.NumericNodeIdLocal.ToString() : this.m_NodeIdLocal);
            }
        }

        public string BrowseName
        {
            get
            {
                // m_AlternateNameSpaceIndex already holds a finished prefix, so the branches
                // differ only in which prefix string is read. An alternate "0" yields the bare
                // display name. The original display name is used here, with its quotes kept.
                if (m_AlternateNameSpaceIndex != NameSpaceIndex) // if alternateNameSpaceIndex differs from nameSpaceIndex
                {
                    return m_AlternateNameSpaceIndex + this.m_DisplayNameOriginal;
                }
                else
                {
                    return this.NameSpaceIndex + this.m_DisplayNameOriginal;
                }
            }
        }

        /// <summary>
        /// Quotes are stripped from the display name, while BrowseName keeps them.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.m_DisplayNameUnQuoted;
            }
        }

        public string Description { get; private set; }

        /// <summary>
        /// provides the IdLocal
        /// </summary>
        public string NodeIdLocal
        {
            get { return m_NodeIdLocal; }
        }

        /// <summary>
        /// provides the NumericNodeIdLocal;
        /// </summary>
        public uint NumericNodeIdLocal { get; private set; }

        public bool HasAlias { get; protected set; }

        /// <summary>
        /// provides the AliasNodeId
        /// </summary>
        public string AliasNodeId
        {
            // Without an alias the full NodeId is used. With one, a non-standard node uses its
            // local name and a standard node uses its unquoted display name.
            get
            {
                if (!HasAlias)
                {
                    return this.NodeId;
                }
                if (!IsStandardNode)
                {
                    return this.NodeIdLocal;
                }
                return this.DisplayName;
            }
        }

        private string m_NameSpaceIndex;

        /// <summary>
        /// alternateNameSpaceIndex is used to behave the namespace index of the browse name like it was specified at design time.
        /// If not, the namespace index from namespaceindex is taken.
        /// </summary>
        private string m_AlternateNameSpaceIndex;

        private bool m_HasNumericNodeId;

        private string m_NodeIdLocal;

        private string m_NodeIdTypePrefix = "i";
        #endregion

        private string m_DisplayNameOriginal;
        private string m_DisplayNameUnQuoted;

        public OpcUAReferences References { get; private set; }

        protected AbstractOpcUANode(OpcConstants.OpcUANodeTypes opcNodeType, string name, string displayName, string nameSpaceIndex, string alternateNameSpaceIndex,
            uint numNodeId, string description, bool isStandardNode)
            : base(opcNodeType, isStandardNode, false)
        {
            m_DisplayNameOriginal = displayName;
            m_DisplayNameUnQuoted = displayName.RemoveQuotes();

            m_NameSpaceIndex = nameSpaceIndex;
            // The alternate index becomes a ready prefix. Null, empty or equal to the own index
            // gives the own prefix, "0" gives no prefix, and any other value such as "2" gives
            // "2:". This step reads NameSpaceIndex, so m_NameSpaceIndex must be set first.
            if (string.IsNullOrEmpty(alternateNameSpaceIndex) || alternateNameSpaceIndex == nameSpaceIndex) // => no alternateNameSpaceIndex
            {
                m_AlternateNameSpaceIndex = NameSpaceIndex;
            }
            else if (alternateNameSpaceIndex == 0.ToString())
            {
                m_AlternateNameSpaceIndex = "";
            }
            else
            {
                m_AlternateNameSpaceIndex = alternateNameSpaceIndex + ":";
            }

            Description = description;

            // Zero means no numeric id, so the node gets a string NodeId built from name with the
            // "s" type prefix.
            if (numNodeId != 0)
            {
                m_HasNumericNodeId = true;
                this.NumericNodeIdLocal = numNodeId;
                m_NodeIdLocal = name;
                m_NodeIdTypePrefix = "i";
            }
            else
            {
                m_HasNumericNodeId = false;
                m_NodeIdLocal = name;
                m_NodeIdTypePrefix = "s";
            }

            References = new OpcUAReferences();
        }

        public void ExportAlias(XmlWriter xmlWriter)
        {
            if (!HasAlias)
            {
                // no node alias defined
                return;
            }
            if (this.ExportState == OpcConstants.ExportState.NotToBeExported)
            {
                return;
            }

            // Standard nodes get their alias whenever this runs. Other nodes get one only if this
            // runs after their export state becomes AlreadyExported. Nodes marked NotToBeExported
            // never get one.
            if (this.IsStandardNode || this.ExportState == OpcConstants.ExportState.AlreadyExported)
            {
                xmlWriter.WriteStartElement("Alias");
                xmlWriter.WriteAttributeString("Alias", this.AliasNodeId);
                xmlWriter.WriteString(this.NodeId);
                xmlWriter.WriteEndElement();
            }
        }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            xmlWriter.WriteAttributeString("NodeId", this.NodeId);
            xmlWriter.WriteAttributeString("BrowseName", this.BrowseName);
        }

        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            // Related nodes here are those reached through the references; the instance node
            // subclass writes its parent first and then calls this.
            this.References.ExportRelatedNodes(xmlWriter);
        }

        protected override void ExportSubElements(XmlWriter xmlWriter)
        {
            // Empty display names and descriptions are left out, and the references come last
            // among the sub-elements.
            if (!string.IsNullOrEmpty(this.DisplayName))
				xmlWriter.WriteElementString("DisplayName", this.DisplayName);
			if (!string.IsNullOrEmpty(this.Description))
				xmlWriter.WriteElementString("Description", this.Description);
            this.References.Export(xmlWriter);
        }

        /// <summary>
        /// The export state is passed to the references, so related nodes follow this node's state.
        /// </summary>
        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            this.References.ExportState = newExportState;
        }
    }
}
