using System;
using Start;
using Xunit;

namespace Tests
{
    // The views are made for a controller target of the start's one project, which the software target service lists whole.
    [Collection("Controller targets")]
    public class LangWindowsCrossReferenceTests
    {
        [Fact]
        public void AssignmentListShowsTheGridsOfInputsOutputsAndMemoryForAPlc()
        {
            string[] shown = Host.Run("lang-window", "xref-assignment-list").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.StartsWith("Siemens.Welrator.PlcLanguages.PLCrossRef.XRefAssignmentControl:", shown[0]);
            Assert.Contains("  Panel m_GridPanel", shown);
            Assert.Contains("    Grid -IQ", shown);
            Assert.Contains("    Grid -Memory", shown);
        }
    }
}
