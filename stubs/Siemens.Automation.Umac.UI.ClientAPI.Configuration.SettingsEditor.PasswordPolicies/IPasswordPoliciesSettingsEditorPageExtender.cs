// Stand-in for the host framework: adds a device family's part to the password policies page of
namespace Siemens.Automation.Umac.UI.ClientAPI.Configuration.SettingsEditor.PasswordPolicies
{
    // the security settings.
    public interface IPasswordPoliciesSettingsEditorPageExtender
    {
    }
}
