using Start;
using Xunit;

namespace Tests
{
    public class LangWindowsEditorsTests
    {
        [Fact]
        public void LangWindowShowsTheBreakpointTaskCardWithItsListAndTheOutputCheckBoxDisabledOffline()
        {
            string shown = Host.Run("lang-window", "breakpoints");
            Assert.StartsWith("Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging.BreakpointControl: ", shown);
            Assert.Contains("  CheckBox m_EnableOutputInRun 'EnableOutputInRunCheckBoxText' disabled", shown);
            Assert.Contains("  BreakpointListControl BreakpointList", shown);
        }
    }
}
