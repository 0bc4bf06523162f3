using System;
using Start;
using Xunit;

namespace Tests
{
    // Its view makes a controller target in the start's one project, which the software target service lists whole.
    [Collection("Controller targets")]
    public class LangWindowsBlocksTests
    {
        [Fact]
        public void TriggerViewOpensOnTheHardwareInterruptOBsPropertyPage()
        {
            string[] shown = Host.Run("lang-window", "ob-trigger").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("System.Windows.Forms.Panel: 'Panel' 200x100", shown[0]);
            Assert.Equal("  TriggerControl ", shown[1]);
            Assert.Contains("    GridColumnHeader ", shown);
        }
    }
}
