using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    #region class CommandObjectTypeCollection

    /// <summary>
    /// A collection of definitions for command objects
    /// </summary>
    [Serializable]
    public class CommandObjectTypeCollection : ItemCollection<TechnologicalServiceMeta, CommandObjectType>
    {
        #region Construction

        /// <summary>
        /// Default ctor for serialization. Don't use if you
        /// are not the XmlSerializer!
        /// </summary>
        public CommandObjectTypeCollection():base(){}

        /// <summary>
        /// Standard ctor.
        /// </summary>
        /// <param name="parent">The parent <c>TechnologicalServiceMeta</c>.</param>
        public CommandObjectTypeCollection(TechnologicalServiceMeta parent)
            :base(parent){}

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="parent">The parent <c>TechnologicalServiceMeta</c>.</param>
        /// <param name="commandObjectTypes"></param>
        public CommandObjectTypeCollection(TechnologicalServiceMeta parent, IList<CommandObjectType> commandObjectTypes)
            :base(parent, commandObjectTypes){}
        #endregion

        #region Overridden Methods.

        /// <summary>
        /// The given object is added to the end of this collection. An <c>XmlException</c> is thrown
        /// if the entry is already contained within this collection.
        /// </summary>
        /// <param name="item">The object to add to this collection.</param>
        protected override void AddItem(CommandObjectType item)
        {
            // Top-level list of command object types; parent is the TechnologicalServiceMeta.
            // Lookups ask each type in order and return the first success. Duplicates are rejected
            // across all types, not only within one type.
            string name;
            if (IsContained(item, out name))
            {
                throw new XmlException(string.Format("Duplicate CommandObjectType: \"{0}\" in \"{1}\".", name ?? string.Empty, TechnologicalServiceMeta.CurrentFileName ?? string.Empty));
            }
            base.AddItem(item);
        }

        /// <summary>
        /// The collection items.
        /// </summary>
        protected override IList<CommandObjectType> CollectionItems
        {
            get
            {
                // On de-/serialization IEnumerator<TechnologicalObjectType> is not supported.
                return base.CollectionItems as IList<CommandObjectType>;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Determines whether a given <c>CommandObjectType</c> is contained in this collection.
        /// </summary>
        /// <param name="commandObjectType">The <c>CommandObjectType</c> to check for containment.</param>
        /// <param name="name">If true: The duplicate name, otherwise null.</param>
        /// <returns>True, if the given <c>CommandObjectType</c> is contained in this collection, otherwise false.</returns>
        public bool IsContained(CommandObjectType commandObjectType, out string name)
        {
            // Compares full names ("TypeName.SubType"), so "X.V1" and "Y.V1" can coexist, while a
            // second "X.V1" in any type is a duplicate.
            if (commandObjectType == null)
            {
                throw new ArgumentNullException("commandObjectType");
            }

            name = null;
            foreach (CommandObject commandObject in commandObjectType.CommandObjects)
            {
                foreach (string number in commandObject.FullNames)
                {
                    // Nested scan over every full name of every held command object; cost grows
                    // with both sizes.
                    foreach (CommandObjectType commandObjType in this)
                    {
                        foreach (CommandObject commandObj in commandObjType.CommandObjects)
                        {
                            if (commandObj.FullNames.Contains(number))
                            {
                                name = number;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Try to get the commandId of PortalView from the given coreObject type name.
        /// </summary>
        /// <param name="coreObject">A <c>ICoreObject</c>.</param>
        /// <param name="commandId">The <c>commandId</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetPortalViewCommandId(Siemens.Automation.ObjectFrame.ICoreObject coreObject, out string commandId)
        {
            // Stays empty when no type matches.
            commandId = string.Empty;
            string commandIdReturn;
            bool succeeded = false;
            foreach (CommandObjectType commandObjectType in this)
            {
                // Reassigned for each type, so it is false after the loop only if no type matched.
                succeeded = commandObjectType.TryGetPortalViewCommandId(coreObject, out commandIdReturn);
                if (succeeded)
                {
                    commandId = commandIdReturn;
                    break;
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Trys to get the service id from the given object type name.
        /// </summary>
        /// <param name="object">A <c>ICoreObject</c> or <c>string</c>.</param>
        /// <param name="serviceId">The <c>serviceId</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetServiceId(object @object, out string serviceId)
        {
            // Stays empty when no type has a non-empty ServiceId for the object.
            serviceId = string.Empty;
            string serviceIdReturn;
            bool succeeded = false;
            foreach (CommandObjectType commandObjectType in this)
            {
                succeeded = commandObjectType.TryGetServiceId(@object, out serviceIdReturn);
                if (succeeded)
                {
                    serviceId = serviceIdReturn;
                    break;
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Gets a collection of subtypes which allow global search of all available CommandObjectTypes
        /// </summary>
        /// <returns>Enumeration of subtypes</returns>
        public IEnumerable<string> GetGlobalSearchSupportingSubTypes()
        {
            // Lazy: evaluated on enumeration, so it reflects the collection at that time. Equal
            // subtypes under different type names appear once per type.
            return this.SelectMany(x => x.GetGlobalSearchableSupportingSubTypes());
        }

        /// <summary>
        /// Try to get whether the type name shall have multi instance support from the given object type name.
        /// </summary>
        /// <param name="subType">A type.</param>
        /// <param name="hasMultiInstanceSupport">The <c>hasMultiInstanceSupport</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetHasMultiInstanceSupport(string subType, out bool hasMultiInstanceSupport)
        {
            // Also false when the value cannot be parsed as a bool.
            hasMultiInstanceSupport = false;
            bool returnVal;
            bool succeeded = false;
            foreach (CommandObjectType commandObjectType in this)
            {
                succeeded = commandObjectType.TryGetHasMultiInstanceSupport(subType, out returnVal);
                if (succeeded)
                {
                    hasMultiInstanceSupport = returnVal;
                    break;
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Try to get the replace editor support defition from the given core object type name and editor frame id.
        /// </summary>
        /// <param name="subType">The sub type of a CommandObject. For example the sub type of DataBlock is RT.</param>
        /// <param name="editorFrameId">The editor frame id.</param>
        /// <param name="allowReplaceEditor">The <c>allowReplaceEditor</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetAllowReplaceEditor(string subType, string editorFrameId, out bool allowReplaceEditor)
        {
            allowReplaceEditor = false;
            bool returnVal;
            bool succeeded = false;
            foreach (CommandObjectType commandObjectType in this)
            {
                succeeded = commandObjectType.TryGetAllowReplaceEditor(subType, editorFrameId, out returnVal);
                if (succeeded)
                {
                    allowReplaceEditor = returnVal;
                    break;
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Try to get the commandId editorFrameId pairs from the given core object type name.
        /// </summary>
        /// <param name="coreObject">A <c>ICoreObject</c>.</param>
        /// <param name="commandIdEditorFrameIdPairs">All CommandId EditorFrameId pairs of the given sub type.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetCommandIdEditorFrameIdPairs(object coreObject, out IDictionary<string, string> commandIdEditorFrameIdPairs)
        {
            // Remains null when nothing matches or when the match has no usable pairs.
            commandIdEditorFrameIdPairs = null;
            IDictionary<string, string> editorFrameIdReturn = null;
            bool succeeded = false;
            foreach (CommandObjectType commandObjectType in this)
            {
                succeeded = commandObjectType.TryGetCommandIdEditorFramePairs(coreObject, out editorFrameIdReturn);
                if (succeeded)
                {
                    commandIdEditorFrameIdPairs = editorFrameIdReturn;
                    break;
                }
            }
            return succeeded;
        }
        #endregion
    }
    #endregion
}
