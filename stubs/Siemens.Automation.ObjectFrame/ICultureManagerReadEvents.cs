// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICultureManagerReadEvents, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICultureManagerReadEvents
    {
        /// <summary>Raised when the culture texts are edited in changes.</summary>
        event System.EventHandler<System.EventArgs> EditingCultureChangedEvent;
    }
}
