// Stands in for the host framework's Siemens.Automation.UI.Controls.NumericUpDownIncrementDecrementCallback: gives the text of
// the value an up or down button of a NumericUpDown steps to.
namespace Siemens.Automation.UI.Controls
{
    public delegate string NumericUpDownIncrementDecrementCallback();
}
