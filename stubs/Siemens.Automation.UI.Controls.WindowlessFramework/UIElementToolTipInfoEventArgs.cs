// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework class
// UIElementToolTipInfoEventArgs: asks the windowless element under the cursor for its tool tip text.
using System;
using Siemens.Automation.Basics;

namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class UIElementToolTipInfoEventArgs : EventArgs
    {
        public UIElementToolTipInfoEventArgs(UIElement uiElement)
        {
            UIElement = uiElement;
        }

        public UIElement UIElement { get; }

        public MultiLanguageString ToolTipText { get; set; }
    }
}
