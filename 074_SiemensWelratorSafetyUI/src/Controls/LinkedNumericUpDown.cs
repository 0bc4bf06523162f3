using System.Collections.Generic;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;

namespace Siemens.Welrator.Safety.UI.Controls
{
    /// <summary>
    /// This class represents a numeric up/down control that is connected with radio buttons
    /// </summary>
    internal class LinkedNumericUpDown : NumericUpDown
    {
        private readonly List<LinkedRadioButton> m_LinkedRadioButtonList;

        /// <summary>
        /// Constructor
        /// </summary>
        public LinkedNumericUpDown()
        {
            SuspendLayout();

            this.m_LinkedRadioButtonList = new List<LinkedRadioButton>();

            // Handle system DPI changes
            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);

            ResumeLayout(false);
        }

        /// <summary>
        /// This method adds a radio button to the connected radio buttons set
        /// </summary>
        /// <param name="radioButton">the linked radio button to add</param>
        public void AddRadioButton(LinkedRadioButton radioButton)
        {
            // Duplicates are not checked; adding the same button twice keeps two entries.
            this.m_LinkedRadioButtonList.Add(radioButton);
        }

        /// <summary>
        /// Gets a connected radio button with a certain radio button type
        /// </summary>
        /// <param name="type">the radio button type that is searched</param>
        /// <returns>the radio button control if found, otherwise null</returns>
        public RadioButton GetRadioButton(RadioButtonType type)
        {
            // When several buttons share the same type, the first one added wins.
            foreach (LinkedRadioButton rb in m_LinkedRadioButtonList)
            {
                if (rb.RadioButtonType == type)
                {
                    return rb;
                }
            }

            // Callers must handle null when no linked button has the requested type.
            return null;
        }
    }
}
