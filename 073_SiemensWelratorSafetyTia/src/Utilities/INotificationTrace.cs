using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Tia.Utilities
{
    /// <summary>
    /// This interface serves to isolate automation code from amc traces <br/>
    /// The amc service Trace is used to allow trace messages per command (HW, SL, SCENARIO, ETS, ...)<br/>
    /// JUST FOR TIA: casting IAutoamtionTrace to IAutomationTechDomainTrace gives access to domain specific trace functions
    /// </summary>
    internal interface INotificationTrace
    {
        /// <summary>
        /// Must be called before commands are traced.
        /// </summary>
        void StartTrace();
        void StartCommand(ICommand command);
        /// <summary>
        /// Set remove to true to drop the command trace when the command ends.
        /// </summary>
        void EndCommand(ICommand command, bool remove = false);
        /// <summary>
        /// Tells whether tracing is currently running.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Called when a multi-user project is closed, so the trace can follow the project state.
        /// </summary>
        void MultiUserProjectClosed();
        void MultiUserProjectOpened();
    }
}
