// Stand-in for the host framework: a page of a wizard dialog: what the dialog shows of it (title, hint, content) and
// whether its input lets the dialog go on.
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public interface IWizardPage
    {
        MultilingualText Title { get; }

        MultilingualText Hint { get; }

        Control ContentControl { get; }

        /// <summary>Whether the page's input is complete: the dialog goes on from the page only then.</summary>
        bool IsValid { get; }

        event EventHandler<EventArgs> IsValidChanged;
    }
}
