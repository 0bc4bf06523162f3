using System;
using Start;
using Xunit;

namespace Tests
{
    // The views are made on a PLC of the start's one project, which the software target service lists whole.
    [Collection("Controller targets")]
    public class LangWindowsOthersTests
    {
        [Fact]
        public void TypeDetailsOfADisabledTechnologyObjectShowItsTextWithTheNumberChoiceDisabled()
        {
            string[] shown = Host.Run("lang-window", "to-type-details").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog.TypeDetailsTO: 'TypeDetailsTO' 250x420", shown[0]);
            Assert.Contains("  TextBox richTextBoxContent 'MsgToDesabled'", shown);
            Assert.Contains("  RadioButton radioButtonAutomatic 'radioButtonAutomatic.Text' disabled", shown);
            Assert.Contains("  NumericUpDown numericUpDownNumber '0' disabled", shown);
        }
    }
}
