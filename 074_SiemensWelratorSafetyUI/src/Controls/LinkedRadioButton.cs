using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// This class represents a radio button control that is connected with a numeric up/down control
    /// </summary>
    internal class LinkedRadioButton : RadioButton
    {
        /// <summary>
        /// This property gets or sets the linked numeric up/down control
        /// </summary>
        public LinkedNumericUpDown LinkedNumericUpDown { get; set; }

        /// <summary>
        /// This property gets or sets the radio button type
        /// </summary>
        public RadioButtonType RadioButtonType { get; set; }
    }
}
