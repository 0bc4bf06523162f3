// Stands in for the host framework's Siemens.Automation.CommonServices interface ISelectionProvider, as the PLC languages name it.
using System.Collections;
namespace Siemens.Automation.CommonServices
{
    public interface ISelectionProvider
    {
        void SetSelectedComponents(ICollection components);

        /// <summary>The selected component shown first (e.g. in the properties); null for none.</summary>
        object PrimarySelection { get; set; }
    }
}
