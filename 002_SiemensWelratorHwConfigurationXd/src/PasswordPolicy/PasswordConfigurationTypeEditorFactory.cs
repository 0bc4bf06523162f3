using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator
{
    /// <summary>
    /// Creates the password configuration type editors of the working context it is attached to; the
    /// editor opens the modules framework's password configuration control.
    /// </summary>
    internal class PasswordConfigurationTypeEditorFactory : IAttachable, IPasswordConfigurationTypeEditorFactory
    {
        private IWorkingContext m_WorkingContext;

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            this.m_WorkingContext = workingContext ?? throw new global::System.ArgumentNullException(nameof(workingContext));
            return true;
        }

        void IAttachable.PostAttach()
        {
        }

        UITypeEditorBase IPasswordConfigurationTypeEditorFactory.CreateTypeEditor(PasswordPolicyType passwordPolicyType)
        {
            return new PasswordConfigurationTypeEditor(this.m_WorkingContext);
        }
    }
}
