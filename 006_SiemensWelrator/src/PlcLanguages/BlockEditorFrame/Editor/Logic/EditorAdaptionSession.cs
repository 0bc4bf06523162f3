/*
 * Tracks whether an adaption is in progress: Start sets the flag and returns a disposable that
 * clears it, so a using block bounds the adaption.
 */
using System;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    internal class EditorAdaptionSession : IEditorAdaptionSession
    {
        private bool m_DuringAdaption;

        public bool DuringAdaption
        {
            get
            {
                return m_DuringAdaption;
            }
        }

        public IDisposable Start()
        {
            m_DuringAdaption = true;
            return OnDispose.Invoke(() => m_DuringAdaption = false);
        }
    }
}
