using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    // Provides detours for Console based commands which means they have to run over an active ViewFrame 
    // to mimic the call from the ribbon bar
    public interface IActiveViewFrameDetourFactory
    {
        /// <summary>
        /// Returns a scope object. While it is alive, commands behave as if they had been called
        /// from an active view frame, and disposing it ends the detour.
        /// </summary>
        IDisposable Create();
    }
}
