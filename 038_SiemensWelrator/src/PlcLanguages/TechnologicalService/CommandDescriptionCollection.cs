using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    #region class CommandDescriptionCollection

    /// <summary>
    /// A collection of command descriptions.
    /// </summary>
    [Serializable]
    public class CommandDescriptionCollection : ItemCollection<CommandObject, CommandDescription>
    {
        #region Construction

        /// <summary>
        /// Default ctor for serialization. Don't use if you
        /// are not the XmlSerializer!
        /// </summary>
        public CommandDescriptionCollection() :base(){}

        /// <summary>
        /// Standard ctor.
        /// </summary>
        /// <param name="parent">The parent <c>CommandObject</c>.</param>
        public CommandDescriptionCollection(CommandObject parent)
            :base(parent){}

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="parent">The parent <c>CommandObject</c>.</param>
        /// <param name="collection"></param>
        public CommandDescriptionCollection(CommandObject parent, IList<CommandDescription> collection)
            :base(parent, collection){}
        #endregion

        #region Overridden Methods

        /// <summary>
        /// The collection items.
        /// </summary>
        protected override IList<CommandDescription> CollectionItems
        {
            // Commands of one command object, in file order.
            get
            {
                // On de-/serialization IEnumerator<CommandDescription> is not supported.
                return base.CollectionItems as IList<CommandDescription>;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Try to get the commandId of PortalView from the given coreObject type name.
        /// </summary>
        /// <param name="commandId">The <c>commandId</c>.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetPortalViewCommandId(out string commandId)
        {
            commandId = string.Empty;
            bool succeeded = false;

            // The first command with portalView="true" wins, even when its CommandId is empty.
            foreach (CommandDescription desc in this)
            {
                succeeded = desc.PortalView;
                if (succeeded)
                {
                    commandId = desc.CommandId;
                    break;
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Try to get the commandId editorFrameId pairs from the given core object type name.
        /// </summary>
        /// <param name="commandIdEditorFrameIdPairs">All CommandId EditorFrameId pairs of the given sub type.</param>
        /// <returns>Whether the operation succeeded.</returns>
        public bool TryGetCommandIdEditorFrameIdPairs(out IDictionary<string, string> commandIdEditorFrameIdPairs)
        {
            commandIdEditorFrameIdPairs = null;
            IDictionary<string, string> commandIdEditorFrameIdPairsReturn = new Dictionary<string, string>();
            bool success = false;

            foreach (CommandDescription desc in this)
            {
                KeyValuePair<string, string> pair = desc.CommandIdEditorFrameIdPair;
                // Commands missing a CommandId or EditorFrameId give an empty key and are skipped.
                if (!string.IsNullOrEmpty(pair.Key))
                {
                    // For a repeated CommandId the first editor frame is kept.
                    if (!commandIdEditorFrameIdPairsReturn.ContainsKey(pair.Key))
                    {
                        commandIdEditorFrameIdPairsReturn.Add(desc.CommandIdEditorFrameIdPair);
                    }
                }
            }

            // No usable pair returns false and null, never an empty dictionary.
            if (commandIdEditorFrameIdPairsReturn.Count > 0)
            {
                commandIdEditorFrameIdPairs = commandIdEditorFrameIdPairsReturn;
                success = true;
            }

            return success;
        }
        #endregion
    }
    #endregion
}
