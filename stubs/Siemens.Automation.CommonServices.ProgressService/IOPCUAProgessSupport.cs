// Stands in for the host framework's Siemens.Automation.CommonServices.ProgressService interface IOPCUAProgessSupport, as the PLC languages name it:
// a progress shown while the OPC UA export runs, which the user may cancel; disposed, it ends.
namespace Siemens.Automation.CommonServices.ProgressService
{
    public interface IOPCUAProgessSupport : System.IDisposable
    {
        /// <summary>Shows the progress.</summary>
        void BeginProgress();

        /// <summary>Whether the user asked to cancel.</summary>
        bool IsCancelRequested { get; }
    }
}
