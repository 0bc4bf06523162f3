namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Provides public functionality for a breakpoint view intead of direct access to impl dll.
    /// </summary>
    public interface IBreakpointView
    {
        /// <summary>
        /// Refreshes the toolbar of the breakpoint view.
        /// </summary>
        void UpdateToolbar();
        void HandleProgramStatusChanged();
    }
}
