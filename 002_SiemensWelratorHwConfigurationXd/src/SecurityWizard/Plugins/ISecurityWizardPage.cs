using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins
{
    /// <summary>
    /// A page of the security wizard: its place among the pages, title, hint, content and whether its
    /// input is valid.
    /// </summary>
    internal interface ISecurityWizardPage : Siemens.Automation.FrameApplication.WizardDialog.IWizardPage
    {
        uint Position { get; }

        MultilingualText Title { get; }

        MultilingualText Hint { get; }

        Control ContentControl { get; }

        bool IsValid { get; }

        event EventHandler<EventArgs> IsValidChanged;
    }
}
