using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    #region class CommandDescription

    /// <summary>
    /// Describes one command of a command object.
    /// </summary>
    [Serializable]
    public class CommandDescription : ICollectionItem<CommandObject>
    {
        #region Construction

        /// <summary>
        /// Default ctor.
        /// </summary>
        public CommandDescription()
        {
            // Non-null defaults, so a missing element reads as empty.
            CommandId = string.Empty;
            EditorFrameId = string.Empty;
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="commandId"></param>
        /// <param name="editorFrameId"></param>
        public CommandDescription(string commandId, string editorFrameId)
            : this()
        {
            CommandId = commandId;
            EditorFrameId = editorFrameId;            
        }
        #endregion

        #region ICollectionItem<CommandObject> Member

        private CommandObject m_Parent;
        /// <summary>
        /// The parent collection.
        /// </summary>
        [XmlIgnore]
        public CommandObject Parent
        {
            get { return m_Parent; }
            private set { m_Parent = value; }
        }

        /// <summary>
        /// This is a mandatory property. It should always return false.
        /// </summary>
        [XmlIgnore]
        public bool PortalViewSpecified
        {
            // Under the XmlSerializer Specified convention, false makes serialization omit the
            // portalView attribute.
            get { return false; }
        }
        #endregion

        #region Properties

        /// <summary>
        /// False when the attribute is absent.
        /// </summary>
        private bool m_PortalView;
        /// <summary>
        /// Gets or sets whether it is a PortalView command.
        /// </summary>
        [XmlAttribute("portalView")]
        public bool PortalView
        {
            get { return m_PortalView; }
            set { m_PortalView = value; }
        }

        /// <summary>
        /// This is a mandatory property. It should always return false.
        /// </summary>
        [XmlIgnore]
        public bool AllowReplaceEditorSpecified
        {
            // Same convention: serialization omits allowReplaceEditor.
            get { return false; }
        }

        private bool m_AllowReplaceEditor;
        /// <summary>
        /// Gets or sets whether it is allowed to replace the editor from the EditorContainer
        /// with the given EditorFrameId.
        /// </summary>
        [XmlAttribute("allowReplaceEditor")]
        public bool AllowReplaceEditor
        {
            get { return m_AllowReplaceEditor; }
            set { m_AllowReplaceEditor = value; }
        }

        private string m_CommandId;
        /// <summary>
        /// Gets the command id as defined in technologicalService.xsd.
        /// </summary>
        [XmlElement("CommandId")]
        public string CommandId
        {
            get { return m_CommandId; }
            set { m_CommandId = value; }
        }

        private string m_EditorFrameId;
        /// <summary>
        /// Gets the editor frame id as defined in technologicalService.xsd.
        /// </summary>
        [XmlElement("EditorFrameId")]
        public string EditorFrameId
        {
            get { return m_EditorFrameId; }
            set { m_EditorFrameId = value; }
        }

        /// <summary>
        /// Gets a KeyValuePair<string, string> of which the key is the commandId
        /// and the value the editor frame id.
        /// </summary>
        [XmlIgnore]
        public KeyValuePair<string, string> CommandIdEditorFrameIdPair
        {
            get
            {
                // Both ids are needed. Otherwise an empty pair is returned, which the collection
                // skips.
                if (string.IsNullOrEmpty(CommandId) || string.IsNullOrEmpty(EditorFrameId))
                {
                    return new KeyValuePair<string, string>(string.Empty, string.Empty);
                }
                else
                {
                    return new KeyValuePair<string, string>(CommandId, EditorFrameId);
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns the PortalView flag and the command id of this description.
        /// </summary>
        /// <returns>A readable description.</returns>
        public override string ToString()
        {
            // Example: PortalView = "True" | CommandId = "x".
            return "PortalView = \"" + PortalView.ToString() + "\" | CommandId = \"" + CommandId + "\"";
        }

        #region ICollectionItem<CommandObject> Member

        CommandObject ICollectionItem<CommandObject>.Parent
        {
            get { return this.Parent; }
            set { this.Parent = value; }
        }
        #endregion
    }
    #endregion
}
