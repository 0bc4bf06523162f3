// Stand-in for the host framework: creates the pages of a wizard dialog.
namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public interface IWizardFactory
    {
        /// <summary>A wizard dialog of the context's header, pages and check box.</summary>
        IWizard Create(WizardInitializationContext context);
    }
}
