using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Specifies the possible types of clipboard content.
    /// </summary>
    public enum ClipboardContentType
    {      
        /// <summary>
        /// Indicates undefined state
        /// </summary>
        Undef = 0,

        /// <summary>
        /// Indicates textual content 
        /// </summary>
        Text = 1,

        /// <summary>
        /// Indicate internal representation of text. Allows paste with retention of a priority attribute for example.
        /// </summary>
        InternalData = 2,

        /// <summary>
        /// Indicates an unknown content.
        /// </summary>
        Unknown = Int32.MaxValue,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Full = 3,
    }


    /// <summary>
    /// Defines the action behaviour
    /// </summary>
    public enum ActionBehaviour
    {
        /// <summary>
        /// Plain search, started directly by the user.
        /// </summary>
        Normal,
        /// <summary>
        /// Search run as the first step of a replace, so the replace logic can tell it apart from a
        /// plain search.
        /// </summary>
        SearchTriggeredByReplace,
        FindNext,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NextAction = 3,
        None = 4,
        Replace = 5,
    }

    /// <summary>
    /// The different enum values for autocompletion display mode
    /// </summary>
    public enum AutoCompletionDisplayMode
    {
        /// <summary>
        /// Indicates Name display mode
        /// </summary>
        Name,

        /// <summary>
        /// Indicates Address display mode
        /// </summary>
        Address
    }
}
