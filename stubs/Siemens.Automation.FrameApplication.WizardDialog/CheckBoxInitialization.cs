// Stand-in for the host framework: the check box a wizard dialog shows below its pages (e.g. "do not show again"):
// its text, whether it is shown, and whether it starts checked.
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public class CheckBoxInitialization
    {
        public CheckBoxInitialization(MultilingualText text, bool isVisible, bool isChecked)
        {
            Text = text;
            IsVisible = isVisible;
            IsChecked = isChecked;
        }

        public MultilingualText Text { get; }

        public bool IsVisible { get; }

        public bool IsChecked { get; }
    }
}
