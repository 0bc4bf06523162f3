namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    /// <summary>
    /// Action navigating to a language backend element.
    /// </summary>
    internal interface INavigationAction
    {
        void Navigate();
    }
}
