using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    #region class CommandObject
    /// <summary>
    /// A definition for a command object type
    /// </summary>
    [Serializable]
    public class CommandObject : ICollectionItem<CommandObjectType>
    {
        #region Construction

        /// <summary>
        /// Default ctor.
        /// </summary>
        public CommandObject()
        {
            // One <CommandObject> element. Defaults keep ToString and FullNames from seeing a null
            // list and lookups from seeing a null ServiceId.
            SubTypes = new List<string>();
            ServiceId = string.Empty;
            m_CommandDescriptionCollection = new CommandDescriptionCollection(this);
        }

        /// <summary>
        /// Standard ctor.
        /// </summary>
        /// <param name="subTypes"></param>
        /// <param name="serviceId"></param>
        /// <param name="collection"></param>
        public CommandObject(IList<string> subTypes, string serviceId, IList<CommandDescription> collection)
            : this()
        {
            // The list is copied, so later changes to the caller's list are not seen. A null list
            // throws.
            this.SubTypes = new List<string>(subTypes);
            this.ServiceId = serviceId;
            // Replaces the empty collection created by this().
            m_CommandDescriptionCollection = new CommandDescriptionCollection(this, collection);
        }
        #endregion

        #region ICollectionItem<CommandObjectType> Member

        private CommandObjectType m_Parent;
        /// <summary>
        /// Gets or sets the parent of this item.
        /// </summary>
        [XmlIgnore]
        public CommandObjectType Parent
        {
            get { return m_Parent; }
            private set { m_Parent = value; }
        }
        #endregion

        #region Properties

        private List<string> m_SubTypes;
        /// <summary>
        /// Gets the sub type of this command object as defined in technologicalService.xsd.
        /// </summary>
        /// <value>The subtypes.</value>
        [XmlElement("SubType")]
        public List<string> SubTypes
        {
            get { return m_SubTypes; }
            private set { m_SubTypes = value; }
        }
        /// <summary>
        /// Built on first access of FullNames and never rebuilt. SubTypes added or a Parent set
        /// afterwards are not reflected.
        /// </summary>
        private List<string> m_FullNames;

        private bool m_GlobalSearchSupport;
        /// <summary>
        /// Gets the integer value indicating support of this command object type for global search.
        /// 1 --> global search is supported.
        /// 0 --> global search is not supported.
        /// </summary>
        /// <value>A <c>bool</c>.</value>
        [XmlElement("GlobalSearchSupport")]
        public bool GlobalSearchSupport
        {
            get { return m_GlobalSearchSupport; }
            set { m_GlobalSearchSupport = value; }
        }

        /// <summary>
        /// Gets the command object type name.
        /// </summary>
        /// <value>The <c>TechnologicalObjectType</c> as defined in technologicalService.xsd.</value>
        [XmlIgnore]
        public string TypeName
        {
            // Parent is null until the object is added to a type, so reading this earlier throws.
            get { return Parent.Name; }
        }

        private string m_ServiceId;
        /// <summary>
        /// Gets the service id as defined in technologicalService.xsd.
        /// </summary>
        /// <value>The serviceId.</value>
        [XmlElement("ServiceId")]
        public string ServiceId
        {
            get { return m_ServiceId; }
            set { m_ServiceId = value; }
        }

        private string m_MultiInstanceSupport;
        /// <summary>
        /// Gets the integer value indicating whether a VAR is available in the object or not.
        /// 1 --> VAR is available.
        /// 0 --> VAR is not available.
        /// </summary>
        /// <value>A <c>string</c> as defined in technologicalService.xsd.</value>
        [XmlElement("MultiInstanceSupport")]
        public string MultiInstanceSupport
        {
            get { return m_MultiInstanceSupport; }
            set { m_MultiInstanceSupport = value; }
        }

        private CommandDescriptionCollection m_CommandDescriptionCollection;
        /// <summary>
        /// Gets a collection of command descriptions for one command object type.
        /// </summary>
        /// <value>A <c>CommandDescriptionCollection</c>.</value>
        [XmlElement("Command")]
        public CommandDescriptionCollection CommandObjects
        {
            get { return m_CommandDescriptionCollection; }
        }

        /// <summary>
        /// Gets the full names of all commandObjects contained in this list.
        /// </summary>
        [XmlIgnore]
        public IList<string> FullNames
        {
            get
            {
                if (m_FullNames == null)
                {
                    // A null or empty SubTypes list falls back to the bare type name.
                    if (m_SubTypes == null || m_SubTypes.Count == 0)
                    {
                        m_FullNames = new List<string>(1) { TypeName };
                    }
                    else
                    {
                        m_FullNames = new List<string>(this.m_SubTypes.Count);
                        foreach (string subType in m_SubTypes)
                        {
                            // Example: type "T" and subtype "V1" give "T.V1".
                            m_FullNames.Add(TypeName + "." + subType);
                        }
                    }
                }
                return m_FullNames;
            }
        }
        #endregion

        /// <summary>
        /// Returns the sub types of this command object separated by " | ".
        /// </summary>
        /// <returns>The sub types.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            foreach (string subType in SubTypes)
            {
                builder.Append(subType);
                builder.Append(" | ");
            }
            // Example: "V1 | V2 | " becomes "V1 | V2". Trailing spaces or '|' of the last subtype
            // are trimmed as well.
            return builder.ToString().TrimEnd(new char[] { ' ', '|' });
        }

        #region ICollectionItem<CommandObjectType> Member

        CommandObjectType ICollectionItem<CommandObjectType>.Parent
        {
            get { return this.Parent; }
            set { this.Parent = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Try to get the commandId of PortalView from the given coreObject type name.
        /// </summary>
        /// <param name="portalViewCommandId">The <c>commandId</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetPortalViewCommandId(out string portalViewCommandId)
        {
            return m_CommandDescriptionCollection.TryGetPortalViewCommandId(out portalViewCommandId);
        }

        /// <summary>
        /// Try to get the commandId editorFrameId pairs from the given core object type name.
        /// </summary>
        /// <param name="commandIdEditorFrameIdPairs">All CommandId EditorFrameId pairs of the given sub type.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetCommandIdEditorFrameIdPairs(out IDictionary<string, string> commandIdEditorFrameIdPairs)
        {
            return m_CommandDescriptionCollection.TryGetCommandIdEditorFrameIdPairs(out commandIdEditorFrameIdPairs);
        }
        #endregion
    }
    #endregion
}
