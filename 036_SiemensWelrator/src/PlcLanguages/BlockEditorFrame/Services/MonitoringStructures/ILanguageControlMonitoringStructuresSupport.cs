namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures
{
    /// <summary>
    /// Defines the members for the ILanguageControlMonitoringStructuresSupport
    /// </summary>
    public interface ILanguageControlMonitoringStructuresSupport
    {
        /// <summary>
        /// An interface method to scroll to the element given
        /// </summary>
        /// <param name="uId">A UID of eg. Network</param>
        bool ScrollToElement(int uId);

        /// <summary>
        /// Takes the same uId as ScrollToElement.
        /// </summary>
        bool IsElementInsideLoop(int uId);
    }
}
