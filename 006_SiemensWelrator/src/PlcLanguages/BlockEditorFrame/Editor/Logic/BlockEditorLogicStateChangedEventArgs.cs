using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// Provides information for <see cref="BlockEditorLogic.OnLogicStateChanged">
    /// BlockEditorLogic.OnLogicStateChanged</see> event
    /// </summary>
    public class BlockEditorLogicStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Both states are kept as passed, so handlers can compare OldState with NewState to see
        /// which transition happened.
        /// </summary>
        private readonly BlockEditorLogicState m_OldState;
        private readonly BlockEditorLogicState m_NewState;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockEditorLogicStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="oldState">The old state.</param>
        /// <param name="newState">The new state.</param>
        public BlockEditorLogicStateChangedEventArgs(BlockEditorLogicState oldState, BlockEditorLogicState newState)
        {
            // Nothing checks that the two states differ, so a raise with equal states reaches
            // handlers unchanged.
            m_OldState = oldState;
            m_NewState = newState;
        }

        /// <summary>
        /// Gets the old state.
        /// </summary>
        /// <value>the old state</value>
        public BlockEditorLogicState OldState
        {
            get { return m_OldState; }
        }

        /// <summary>
        /// Gets the new state.
        /// </summary>
        /// <value>the new state</value>
        public BlockEditorLogicState NewState
        {
            get { return m_NewState; }
        }
    }
}
