// Stands in for the host framework's Siemens.Automation.DomainServices.DomainGrid interface IDomainGrid, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.DomainGrid
{
    /// <remarks>A domain grid is the target of its own commands (e.g. scrolling to a row).</remarks>
    public interface IDomainGrid : Siemens.Automation.CommonServices.ICommandTarget
    {
        /// <summary>Reads the rows anew from the grid's collection (the attribute of the given id, or all where it is empty).</summary>
        void RefreshData(string attributeId);

        /// <summary>The control the grid is shown in; null while it is not shown.</summary>
        System.Windows.Forms.Control GetBaseControl();
    }
}
