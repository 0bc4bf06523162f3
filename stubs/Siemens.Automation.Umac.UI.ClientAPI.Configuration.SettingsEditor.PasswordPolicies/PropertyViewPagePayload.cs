// Stand-in for the host framework: what a settings page extender hands the property view.
namespace Siemens.Automation.Umac.UI.ClientAPI.Configuration.SettingsEditor.PasswordPolicies
{
    public class PropertyViewPagePayload
    {
        public PropertyViewPagePayload(System.IO.Stream pageDescription, Siemens.Automation.Basics.DataBinding.IPropertyContainer propertyContainer)
        {
            PageDescription = pageDescription;
            PropertyContainer = propertyContainer;
        }

        /// <summary>The description of the page the property view shows.</summary>
        public System.IO.Stream PageDescription { get; }

        /// <summary>The properties the page shows.</summary>
        public Siemens.Automation.Basics.DataBinding.IPropertyContainer PropertyContainer { get; }


    }
}
