namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The edit modes (<see cref="IEditActionData.EditMode"/>) in which a property view asks for property adapters.</summary>
    public static class EditModeValue
    {
        public const string PropertyPage = "PropertyPage";

        public const string EmbeddedPropertyPage = "EmbeddedPropertyPage";

        public const string PropertiesForTable = "PropertiesForTable";

        public const string RequestPropertyPageContent = "RequestPropertyPageContent";

        public const string AccessRestrictedProperties = "AccessRestrictedProperties";
    }
}
