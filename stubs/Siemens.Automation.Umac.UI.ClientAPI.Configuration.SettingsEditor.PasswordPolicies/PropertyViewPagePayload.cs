// Stand-in for the host framework: what a settings page extender hands the property view.
namespace Siemens.Automation.Umac.UI.ClientAPI.Configuration.SettingsEditor.PasswordPolicies
{
    public class PropertyViewPagePayload
    {
    }
}
