// Stand-in for the host framework: Siemens.Automation.CommonServices.ProgressService class BeginProgressParameters,
// what a caller hands IProgressService to open a progress display.
namespace Siemens.Automation.CommonServices.ProgressService
{
    public class BeginProgressParameters
    {
        public ProgressType ProgressType { get; set; }

        /// <summary>The number of steps of a finite progress.</summary>
        public int Steps { get; set; }

        public bool Cancelable { get; set; }

        public string Caption { get; set; }

        public string Text { get; set; }

        public string DetailedText { get; set; }
    }
}
