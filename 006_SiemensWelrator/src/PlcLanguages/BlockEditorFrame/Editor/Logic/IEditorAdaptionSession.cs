using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// The editor adaption session of the PLC languages (implemented by EditorAdaptionSession).
    /// </summary>
    public interface IEditorAdaptionSession
    {
        IDisposable Start();

        bool DuringAdaption { get; }
    }
}
