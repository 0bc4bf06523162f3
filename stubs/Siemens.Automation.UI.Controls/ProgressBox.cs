// Stands in for the host framework's Siemens.Automation.UI.Controls class ProgressBox: a window that shows a caption and texts while
// work goes on, with a cancel button.
using Siemens.Automation.Basics;

namespace Siemens.Automation.UI.Controls
{
    public class ProgressBox : System.Windows.Forms.Form
    {
        public MultiLanguageString MultiLanguageCaption { get; set; }
        public MultiLanguageString MultiLanguageProgressCoreText { get; set; }
        public MultiLanguageString MultiLanguageProgressText { get; set; }
        public ProgressBoxProgressType Type { get; set; }
    }
}
