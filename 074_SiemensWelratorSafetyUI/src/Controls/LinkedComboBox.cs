using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// This class represents a combo box control that is connected with numeric up/down control and radio buttons
    /// </summary>
    internal class LinkedComboBox : ComboBox
    {
        /// <summary>
        /// This property gets or sets the connected numeric up down control
        /// </summary>
        public LinkedNumericUpDown NumericUpDown { get; set; }
    }
}
