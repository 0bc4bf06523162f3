namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData.Interface
{
    /// <summary>
    /// The parent of the OPC UA client rows of the dynamic certificate grid.
    /// </summary>
    internal class OpcUaClientParentBrowsable
    {
    }
}
