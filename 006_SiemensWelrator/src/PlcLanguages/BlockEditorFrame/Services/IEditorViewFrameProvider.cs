using System;
using System.Collections.Generic;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    /// <summary>An editor as its view frames show it: the main frame, all frames, and closing it.</summary>
    public interface IEditorViewFrameProvider
    {
        IViewFrame MainViewFrame { get; }

        IList<IViewFrame> ViewFrames { get; }

        bool IsClosed { get; }

        /// <summary>Raised before the main view frame closes.</summary>
        event EventHandler<EditorEventArgs> MainViewFrameClosing;

        void Close();
    }
}
