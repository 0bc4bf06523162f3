// Stand-in for the host framework: adds a device family's part to the password policies page of
// the security settings.
namespace Siemens.Automation.Umac.UI.ClientAPI.Configuration.SettingsEditor.PasswordPolicies
{
    public interface IPasswordPoliciesSettingsEditorPageExtender
    {
        int PagePosition { get; }

        PropertyViewPagePayload CreatePropertyViewPagePayload();
    }
}
