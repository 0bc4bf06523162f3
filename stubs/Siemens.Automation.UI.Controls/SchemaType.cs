// Stands in for the host framework's Siemens.Automation.UI.Controls enum SchemaType, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public enum SchemaType
    {
        None,
        Normal,
        // Members the S7-1500 trace (076) names.
        Automatic,
        LabelSchemaTypeSubSubheading,
        // The member the block editor's waiting indicator (006) names.
        AllText,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        LabelSchemaTypeDefault,
        // Members the safety parts name (Auto is their spelling of Automatic; values after the highest):
        Auto = Automatic,
        Body = 6,
        WindowBackground = 7,
    }
}
