using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// Provides information of <see cref="BlockEditorView2.LastActiveUIControlChanged">
    /// BlockEditorView2.LastActiveUIControlChanged</see> event
    /// </summary>
    public class LastActiveUIControlChangedArgs : EventArgs
    {
        /// <summary>
        /// Both controls are stored as passed, with no null check, so handlers must allow either
        /// one to be null.
        /// </summary>
        private readonly IUIControl m_OldControl;
        private readonly IUIControl m_NewControl;

        /// <summary>
        /// Initializes a new instance of the <see cref="LastActiveUIControlChangedArgs"/> class.
        /// </summary>
        /// <param name="oldControl">The old control.</param>
        /// <param name="newControl">The new control.</param>
        public LastActiveUIControlChangedArgs(IUIControl oldControl, IUIControl newControl)
        {
            // No comparison is made, so the old and new control may be the same instance.
            m_OldControl = oldControl;
            m_NewControl = newControl;
        }

        /// <summary>
        /// Gets the old control.
        /// </summary>
        /// <value>The old control.</value>
        public IUIControl OldControl
        {
            get { return m_OldControl; }
        }

        /// <summary>
        /// Gets the new control.
        /// </summary>
        /// <value>The new control.</value>
        public IUIControl NewControl
        {
            get { return m_NewControl; }
        }
    }
}
