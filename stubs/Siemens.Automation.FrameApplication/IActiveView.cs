// Stands in for the host framework's Siemens.Automation.FrameApplication interface IActiveView, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public interface IActiveView
    {
        /// <summary>The view that is active.</summary>
        IView ActiveView { get; }

        /// <summary>Raised when another view became the active one.</summary>
        event ActiveViewChangedEventHandler ActiveViewChanged;
    }
}
