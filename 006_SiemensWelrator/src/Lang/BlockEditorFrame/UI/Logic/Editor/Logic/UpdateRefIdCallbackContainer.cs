using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic
{
    /// <summary>
    /// Keeps the ref id updates queued while merged idents are processed, to run them all at once afterwards.
    /// </summary>
    internal sealed class UpdateRefIdCallbackContainer : IUpdateRefIdCallbackContainer
    {
        private readonly List<Action> m_Callbacks = new List<Action>();

        public void AddCallback(Action callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }
            m_Callbacks.Add(callback);
        }

        /// <summary>
        /// Runs the queued callbacks in the order they were added.
        /// </summary>
        public void InvokeCallbacks()
        {
            foreach (Action callback in m_Callbacks.ToArray())
            {
                callback();
            }
        }

        public void ClearCallbacks()
        {
            m_Callbacks.Clear();
        }
    }
}
