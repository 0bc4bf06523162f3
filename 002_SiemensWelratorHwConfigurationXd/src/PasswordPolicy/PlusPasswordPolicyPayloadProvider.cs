/*
 * Adds the Plus PLC password policy page to the password policies settings editor. Attach must run
 * before the page is created, because it stores the working context and builds the Plus PLC policy
 * role. CreatePropertyViewPagePayload then combines the embedded page layout stream with a single
 * boolean adapter that uses that role to enable the policy.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.UI.ClientAPI.Configuration.SettingsEditor.PasswordPolicies;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    /// <summary>
    /// Class represents an implementation of password policy.
    /// </summary>
    internal class PlusPasswordPolicyPayloadProvider : IPasswordPoliciesSettingsEditorPageExtender, IAttachable
    {
        private readonly IHwcnEmbeddedResourceFile m_HwcnEmbeddedResourceFile;
        private IWorkingContext m_WorkingContext;
        private IPasswordPolicyRole m_PlusPlcPasswordPolicyRole;

        internal PlusPasswordPolicyPayloadProvider()
        {
            m_HwcnEmbeddedResourceFile = new PlusPasswordPolicySettingFile();
        }

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            // The factory can return null when no hardware project is reachable; Attach still
            // reports success, and the adapter then receives a null role.
            m_PlusPlcPasswordPolicyRole = new PasswordPolicyFactory(m_WorkingContext).CreatePasswordPolicyRole(PasswordPolicyType.PlusPLC);
            return true;
        }

        void IAttachable.PostAttach()
        {
        }

        private const int PagePosition = 1;
        int IPasswordPoliciesSettingsEditorPageExtender.PagePosition
        {
            get { return PagePosition; }
        }

        PropertyViewPagePayload IPasswordPoliciesSettingsEditorPageExtender.CreatePropertyViewPagePayload()
        {
            // Each call opens a new resource stream and builds a new container, so pages never
            // share an adapter.
            return new PropertyViewPagePayload(m_HwcnEmbeddedResourceFile.CreateResourceStream(), CreatePropertyContainer());
        }

        private IPropertyContainer CreatePropertyContainer()
        {
            IPropertyAdapter eanbledPlusPlcPasswordPolicy = new PlusPasswordPolicyPropertyAdapter("IsPlusPlcPasswordPolicyEnable", typeof(bool), m_WorkingContext, m_PlusPlcPasswordPolicyRole);

            return new PasswordContainer(new[] { eanbledPlusPlcPasswordPolicy });
        }
    }
}
