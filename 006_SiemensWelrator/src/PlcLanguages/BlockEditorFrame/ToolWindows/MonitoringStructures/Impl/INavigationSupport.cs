namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    /// <summary>
    /// Interface of navigation support (navigation to language backend elements - block editor, DT editor, etc.)
    /// </summary>
    internal interface INavigationSupport
    {
        /// <summary>
        /// Identifies the target element by network id and unique id.
        /// </summary>
        INavigationAction CreateNavigationAction(int netId, int uId);
    }
}
