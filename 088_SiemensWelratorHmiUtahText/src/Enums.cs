using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Enums that are used for TextSnapIn
    /// </summary>
    public enum Action
    {
        /// <summary>
        /// No such action or user         
        /// </summary>
        None = 0,

        /// <summary>
        /// user added some messages
        /// </summary>
        Added,

        /// <summary>
        /// user removed some text(s)
        /// </summary>
        Removed,

        /// <summary>
        /// user switch editing language
        /// </summary>
        EditLanguage,

        /// <summary>
        /// user switch reference language
        /// </summary>
        ReferenceLanguage,
    }

    /// <summary>
    /// Enums that are used by the cell drawing
    /// </summary>
    [Serializable()]
    public enum CellDrawingState
    {
        /// <summary>
        /// Don't show a checkbox
        /// </summary>
        UnCheckedCheckBox = 0,

        /// <summary>
        /// Show a checkbox
        /// </summary>
        CheckedCheckBox,

        /// <summary>
        /// No checkbox
        /// </summary>
        Plain
    }
}
