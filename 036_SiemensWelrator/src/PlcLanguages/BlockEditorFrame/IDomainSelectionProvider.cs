namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// The domain selection provider of the PLC languages (named by MonitoringStructuresSelectionProvider, PropertySelectionProvider, SelectionDistributor).
    /// </summary>
    public interface IDomainSelectionProvider
    {
    }
}
