// Stands in for the host framework's Siemens.Automation.CommonServices.ProgressService interface IProgress, as the PLC
// languages name it: a progress shown to the user, ended by disposing it.
namespace Siemens.Automation.CommonServices.ProgressService
{
    public interface IProgress : System.IDisposable
    {
        /// <summary>Whether the user asked to cancel.</summary>
        bool IsCancelRequested { get; }

        /// <summary>Shows the texts and step given.</summary>
        void Update(UpdateParameters parameters);
    }
}
