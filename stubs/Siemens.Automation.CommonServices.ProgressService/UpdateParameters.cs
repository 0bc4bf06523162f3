// Stand-in for the host framework: Siemens.Automation.CommonServices.ProgressService class UpdateParameters,
// the new texts and step of an open progress display.
namespace Siemens.Automation.CommonServices.ProgressService
{
    public class UpdateParameters
    {
        public string Text { get; set; }

        public string DetailedText { get; set; }

        /// <summary>The step reached of a finite progress.</summary>
        public int Step { get; set; }
    }
}
