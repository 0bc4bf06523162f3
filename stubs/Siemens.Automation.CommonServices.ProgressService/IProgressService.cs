// Stands in for the host framework's Siemens.Automation.CommonServices.ProgressService interface IProgressService, as the
// PLC languages name it.
namespace Siemens.Automation.CommonServices.ProgressService
{
    public interface IProgressService
    {
        /// <summary>Begins a progress with the parameters given.</summary>
        IProgress BeginProgress(BeginProgressParameters parameters);
    }
}
