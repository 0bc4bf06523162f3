// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICultureManagerReadEvents, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICultureManagerReadEvents
    {
        /// <summary>Raised when the culture texts are edited in changes.</summary>
        event System.EventHandler<System.EventArgs> EditingCultureChangedEvent;

        /// <summary>Raised when a culture is added to the project (064's block culture cache drops its entries).</summary>
        event System.EventHandler<CultureEventArgs> CultureAddedEvent;

        /// <summary>Raised when a culture is removed from the project.</summary>
        event System.EventHandler<CultureEventArgs> CultureRemovedEvent;
    }
}
