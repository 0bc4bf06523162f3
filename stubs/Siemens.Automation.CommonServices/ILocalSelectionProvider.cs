// Stands in for the host framework's Siemens.Automation.CommonServices interface ILocalSelectionProvider, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public interface ILocalSelectionProvider : IDomainSelectionProvider, ISelectionProvider
    {
        event System.EventHandler SelectionChanged;

        /// <summary>The primary selection of both the domain's and the local view of the selection.</summary>
        new object PrimarySelection { get; set; }
    }
}
