using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    #region class CommandObjectType

    /// <summary>
    /// Bundles all PortalView commands of one CommandObjectType
    /// </summary>
    [Serializable]
    public class CommandObjectType : ICollectionItem<TechnologicalServiceMeta>
    {
        #region Construction

        /// <summary>
        /// Default ctor.
        /// </summary>
        public CommandObjectType()
        {
            // One <CommandObjectType name="..."> element. Its Name is the prefix of every full
            // name of its command objects.
            m_CommandObjects = new CommandObjectCollection(this);
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="commandObjects"></param>
        public CommandObjectType(IList<CommandObject> commandObjects)
        {
            // The collection gets this type as its parent.
            m_CommandObjects = new CommandObjectCollection(this, commandObjects);
        }
        #endregion

        #region ICollectionItem<TechnologicalServiceMeta> Member

        private TechnologicalServiceMeta m_Parent;
        /// <summary>
        /// The parent collection.
        /// </summary>
        [XmlIgnore]
        public TechnologicalServiceMeta Parent
        {
            get { return m_Parent; }
            private set { m_Parent = value; }
        }

        /// <summary>
        /// This is a mandatory property. It should always return true.
        /// </summary>
        [XmlIgnore]
        public bool ObjectTypeSpecified
        {
            get { return true; }
        }
        #endregion

        #region Properties

        private string m_Name;
        /// <summary>
        /// Gets the name of the command object.
        /// </summary>
        /// <value>The name of the <c>CommandObjectType</c> as defined in technologicalService.xsd.</value>
        [XmlAttribute("name")]
        public string Name
        {
            // Used as the merge key across files (exact, case-sensitive) and as the prefix in
            // CommandObject.FullNames. It must equal the object type's FullName for core object
            // lookups to match.
            get { return m_Name; }
            set { m_Name = value; }
        }

        private CommandObjectCollection m_CommandObjects;
        /// <summary>
        /// Gets a collection of all command objects of one type.
        /// </summary>
        /// <value>A <c>CommandObjectCollection</c>.</value>
        [XmlElement("CommandObject")]
        public CommandObjectCollection CommandObjects
        {
            // Filled through the getter during deserialization, since there is no setter.
            get { return m_CommandObjects; }
        }
        #endregion

        /// <summary>
        /// Returns the name of this command object type.
        /// </summary>
        /// <returns>The name.</returns>
        public override string ToString()
        {
            // Null when the name attribute is missing.
            return Name;
        }

        #region ICollectionItem<TechnologicalServiceMeta> Member

        TechnologicalServiceMeta ICollectionItem<TechnologicalServiceMeta>.Parent
        {
            get { return this.Parent; }
            // The explicit interface setter lets the owning collection assign the parent while the
            // public setter stays private.
            set { this.Parent = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Trys to get the portalView command id from the given object type name.
        /// </summary>
        /// <param name="coreObject">A <c>ICoreObject</c>.</param>
        /// <param name="commandId">The <c>commandId</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetPortalViewCommandId(ICoreObject coreObject, out string commandId)
        {
            // Only command objects of this type are searched; full names include this type's Name.
            return m_CommandObjects.TryGetPortalViewCommandId(coreObject, out commandId);
        }

        /// <summary>
        /// Trys to get the service id from the given object type name.
        /// </summary>
        /// <param name="object">A <c>ICoreObject</c> or <c>string</c>.</param>
        /// <param name="serviceId">The <c>serviceId</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetServiceId(object @object, out string serviceId)
        {
            return m_CommandObjects.TryGetServiceId(@object, out serviceId);
        }

        /// <summary>
        /// Gets a collection of subtypes which allow global search
        /// </summary>
        /// <returns>Enumeration of subtypes</returns>
        public IEnumerable<string> GetGlobalSearchableSupportingSubTypes()
        {
            //Filter al types for which GlobalSearchSupport is true and get all their SubTypes.
            return from x in m_CommandObjects where x.GlobalSearchSupport from subType in x.SubTypes select subType;
        }
       
        /// <summary>
        /// Trys to get whether the type name shall have multi instance support from the given object type name.
        /// </summary>
        /// <param name="subType">A type.</param>
        /// <param name="hasMultiInstanceSupport">The <c>hasMultiInstanceSupport</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetHasMultiInstanceSupport(string subType, out bool hasMultiInstanceSupport)
        {
            // Matched by plain type name string, which must be a complete full name or fit a
            // wildcard entry.
            return m_CommandObjects.TryGetHasMultiInstanceSupport(subType, out hasMultiInstanceSupport);
        }

        /// <summary>
        /// Try to get the replace editor support defition from the given core object type name and editor frame id.
        /// </summary>
        /// <param name="subType">A sub type.</param>
        /// <param name="editorFrameId">The editor frame id.</param>
        /// <param name="hasReplaceEditorSupport">The <c>hasReplaceEditorSupport</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetAllowReplaceEditor(string subType, string editorFrameId, out bool hasReplaceEditorSupport)
        {
            return m_CommandObjects.TryGetAllowReplaceEditor(subType, editorFrameId, out hasReplaceEditorSupport);
        }

        /// <summary>
        /// Try to get the commandId editorFrameId pairs from the given core object type name.
        /// </summary>
        /// <param name="coreObject">A <c>ICoreObject</c>.</param>
        /// <param name="pairs">All CommandId EditorFrameId pairs of the given sub type.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetCommandIdEditorFramePairs(object coreObject, out IDictionary<string, string> pairs)
        {
            return m_CommandObjects.TryGetCommandIdEditorFrameIdPairs(coreObject, out pairs);
        }
        #endregion
    }
    #endregion
}
