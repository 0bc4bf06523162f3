// Stand-in for the host framework: the wizard factory the working context serves; it makes a Windows Forms wizard dialog.
namespace Siemens.Automation.FrameApplication.WizardDialog
{
    public class WizardFactory : IWizardFactory
    {
        public IWizard Create(WizardInitializationContext context)
        {
            return new WizardForm(context);
        }
    }
}
