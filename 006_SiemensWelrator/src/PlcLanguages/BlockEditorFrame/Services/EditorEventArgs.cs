/*
 * Carries the editor an event concerns: the constructor stores it once, without a null check, and
 * the Editor property exposes it read-only.
 */
using System;

using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    public class EditorEventArgs : EventArgs
    {
        #region Properties

        private readonly IEditor m_Editor;

        public IEditor Editor
        {
            get { return m_Editor; }
        }
        #endregion // Properties
        
        #region Construction

        public EditorEventArgs(IEditor editor)
        {
            m_Editor = editor;
        }

        #endregion // Construction

    }
}
