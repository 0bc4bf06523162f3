using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Tech.MultiInstanceSupport.DOL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    #region class CommandObjectCollection

    /// <summary>
    /// A collection of definitions for command objects.
    /// </summary>
    [Serializable]
    public class CommandObjectCollection : ItemCollection<CommandObjectType, CommandObject>
    {
        #region Construction

        /// <summary>
        /// Default ctor for serialization. Don't use if you
        /// are not the XmlSerializer!
        /// </summary>
        public CommandObjectCollection():base(){}

        /// <summary>
        /// Standard ctor.
        /// </summary>
        /// <param name="parent">The parent <c>CommandObjectType</c>.</param>
        public CommandObjectCollection(CommandObjectType parent)
            :base(parent){}

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="parent">The parent <c>TechnologicalServiceType</c>.</param>
        /// <param name="commandObjects"></param>
        public CommandObjectCollection(CommandObjectType parent, IList<CommandObject> commandObjects)
            :base(parent, commandObjects){}
        #endregion

        #region Overridden Methods

        /// <summary>
        /// The given object is added to the end of this collection. An <c>XmlException</c> is thrown
        /// if the entry is already contained within this collection.
        /// </summary>
        /// <param name="item">The object to add to this collection.</param>
        protected override void AddItem(CommandObject item)
        {
            // Rejects an object if any raw SubType is already used in this type. Full names are
            // compared one level up.
            string name;
            if (IsContained(item, out name))
            {
                throw new XmlException(string.Format("Duplicate SubType: \"{0}\" in \"{1}\".", name ?? string.Empty, TechnologicalServiceMeta.CurrentFileName ?? string.Empty));
            }
            base.AddItem(item);
        }

        /// <summary>
        /// The collection items.
        /// </summary>
        protected override IList<CommandObject> CollectionItems
        {
            get
            {
                // On de-/serialization IEnumerator<CommandObject> cannot be used
                return base.CollectionItems as IList<CommandObject>;
            }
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
            commandId = string.Empty;
            bool succeeded = false;

            // Returns false when no entry matches or the matching entry has no portalView command.
            CommandObject commandObject = GetCommandObject(coreObject);
            if (commandObject != null)
            {
                string commandIdReturn;
                succeeded = commandObject.TryGetPortalViewCommandId(out commandIdReturn);
                if (succeeded)
                {
                    commandId = commandIdReturn;
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Indicates whether the object supports global search
        /// </summary>
        /// <param name="object">An <c>ICoreObject</c> or a <c>string</c></param>
        /// <returns>True if this object type supports GlobalSearch, otherwise false.</returns>
        public bool GetGlobalSearchSupport(object @object)
        {
            CommandObject commandObject = GetCommandObject(@object);
            return commandObject != null && commandObject.GlobalSearchSupport;
        }

        /// <summary>
        /// Trys to get the service id from the given object type name.
        /// </summary>
        /// <param name="object">A <c>ICoreObject</c> or <c>string</c>.</param>
        /// <param name="serviceId">The <c>serviceId</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetServiceId(object @object, out string serviceId)
        {
            serviceId = string.Empty;
            bool succeeded = false;

            CommandObject commandObject = GetCommandObject(@object);
            if (commandObject != null)
            {
                // An empty ServiceId counts as not found. The default constructor sets it to
                // empty.
                succeeded = !string.IsNullOrEmpty(commandObject.ServiceId);
                if (succeeded)
                {
                    serviceId = commandObject.ServiceId;
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Trys to get whether the type name shall have multi instance support from the given object type name.
        /// </summary>
        /// <param name="subType">A type.</param>
        /// <param name="hasMultiInstanceSupport">The <c>hasMultiInstanceSupport</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetHasMultiInstanceSupport(string subType, out bool hasMultiInstanceSupport)
        {
            hasMultiInstanceSupport = false;
            bool succeeded = false;

            CommandObject commandObject = GetCommandObject(subType);
            // bool.TryParse accepts only "true"/"false" in any case. Any other text, such as "1",
            // returns false.
            if (commandObject != null && !string.IsNullOrEmpty(commandObject.MultiInstanceSupport))
            {
                succeeded = bool.TryParse(commandObject.MultiInstanceSupport, out hasMultiInstanceSupport);
            }
            return succeeded;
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
            hasReplaceEditorSupport = false;
            bool succeeded = false;

            CommandObject commandObject = GetCommandObject(subType);
            if (commandObject != null)
            {
                // The first command whose EditorFrameId equals the given one (ordinal) decides. No
                // matching command returns false.
                foreach (CommandDescription commandDescription in commandObject.CommandObjects)
                {
                    if (commandDescription.EditorFrameId == editorFrameId)
                    {
                        hasReplaceEditorSupport = commandDescription.AllowReplaceEditor;
                        succeeded = true;
                        break;
                    }
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Try to get the commandId editorFrameId pairs from the given core object type name.
        /// </summary>
        /// <param name="coreObject">A <c>ICoreObject</c>.</param>
        /// <param name="commandIdEditorFramePairs">All CommandId EditorFrameId pairs of the given sub type.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetCommandIdEditorFrameIdPairs(object coreObject, out IDictionary<string, string> commandIdEditorFramePairs)
        {
            commandIdEditorFramePairs = null;
            IDictionary<string, string> editorFramePairsReturn = null;
            bool succeeded = false;

            CommandObject item = GetCommandObject(coreObject);
            if (item != null)
            {
                succeeded = item.TryGetCommandIdEditorFrameIdPairs(out editorFramePairsReturn);
                if (succeeded)
                {
                    commandIdEditorFramePairs = editorFramePairsReturn;
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Determines whether a given <c>CommandObject</c> is contained in this collection.
        /// </summary>
        /// <param name="commandObject">The <c>CommandObject</c> to check for containment.</param>
        /// <param name="name">If true: The duplicate name, otherwise null.</param>
        /// <returns>True, if the given <c>CommandObject</c> is contained in this collection, otherwise false.</returns>
        public bool IsContained(CommandObject commandObject, out string name)
        {
            if (commandObject == null)
            {
                throw new ArgumentNullException("commandObject");
            }

            name = null;
            // Compares raw SubTypes without the type name.
            foreach (string number in commandObject.SubTypes)
            {
                foreach (CommandObject obj in this)
                {
                    if (obj.SubTypes.Contains(number))
                    {
                        name = number;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Try to get the type name of the given core object.
        /// </summary>
        /// <param name="coreObject">A <c>ICoreObject</c>.</param>
        /// <returns>The core object type name.</returns>
        private string GetTypeName(ICoreObject coreObject)
        {
            // Requires ICoreAttributes even though only the type info is used; without it the
            // lookup fails.
            ICoreAttributes attributes = coreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
            IObjectTypeInfo typeInfo = coreObject.GetObjectType();

            if (attributes != null && typeInfo != null)
            {
                return typeInfo.Name;
            }

            return null;
        }

        /// <summary>
        /// Try to get the complete type name (with subtype) of the given core object.
        /// </summary>
        /// <param name="coreObject">A <c>ICoreObject</c>.</param>
        /// <returns>The complete type name (with subtype).</returns>
        private string GetCompleteTypeName(ICoreObject coreObject)
        {
            ICoreAttributes attributes = coreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
            IObjectTypeInfo typeInfo = coreObject.GetObjectType();

            if (attributes != null && typeInfo != null)
            {
                // Example: FullName "A.B" and subtype "V1" give "A.B.V1".
                return typeInfo.FullName + "." + attributes.Subtype;
            }

            return null;
        }

        /// <summary>
        /// Try to get the command object from a given object.
        /// </summary>
        /// <param name="object">A <c>ICoreObject</c> or a <c>string</c></param>
        /// <returns>The commandObject.</returns>
        private CommandObject GetCommandObject(object @object)
        {
            string typeName;
            ICoreObject coreObject = @object as ICoreObject;
            if (coreObject != null)
            {
                string currentCoreObjectTypename = GetTypeName(coreObject);
                // Branches on the short type Name, while the key uses FullName.
                if (currentCoreObjectTypename == "DeviceItemData")
                {
                    typeName = GetCompleteTypeName(coreObject);
                    // subtype of a DeviceItemData is something like V1 | V2 | V3...
                    IDeviceItemData itemData = coreObject.GetAttributeSet(typeof(IDeviceItemData)) as IDeviceItemData;
                    if (itemData != null)
                    {
                        // Example: "A.B.V1" plus invariant type name "T" gives "A.B.V1.T". Without
                        // IDeviceItemData the key stays "A.B.V1".
                        typeName += "." + itemData.InvariantTypeName;
                    }
                }
                else if (currentCoreObjectTypename == "TechnologicalDataBlockProxyData")
                {
                    // A missing proxy gives null, so nothing matches.
                    typeName = coreObject.GetTOProxyDOL()?.SITypeName;
                    //o.k. hack: TechnologicalDataBlockProxyData internally uses a "fb" as SIType, which is not compatible with
                    // what we later use to ask the editor registry. The editor registry knows "DB.DataBlock".
                    if (typeName != null && typeName.Contains(".FB."))
                    {
                        // Every ".FB." segment is replaced, e.g. "a.FB.b" becomes "a.DB.b".
                        typeName = typeName.Replace(".FB.", ".DB.");
                    }
                }
                else
                {
                    typeName = GetCompleteTypeName(coreObject);
                }
            }
            else
            {
                // Neither an ICoreObject nor a string gives null, so no entry matches.
                typeName = @object as string;
            }

            if (typeName == null)
            {
                return null;
            }

            // An entry ending in "*" matches by prefix after trailing '*' is trimmed.
            // "T.V*" matches "T.V1" and "T.V2.x". "T.*" becomes "T." and does not match "TB.x".
            // StartsWith here is culture-sensitive; Equals is ordinal.
            char[] charToTrim = new char[] { '*' };
            // The first hit in collection order wins, so an earlier wildcard beats a later exact
            // entry.
            foreach (CommandObject commandObject in this)
            {
                foreach (string fullName in commandObject.FullNames)
                {
                    if (fullName.EndsWith("*"))
                    {
                        if (typeName.StartsWith(fullName.TrimEnd(charToTrim)))
                        {
                            return commandObject;
                        }
                    }
                    else if (typeName.Equals(fullName))
                    {
                        return commandObject;
                    }
                }
            }
            return null;
        }
        #endregion
    }
    #endregion
}
