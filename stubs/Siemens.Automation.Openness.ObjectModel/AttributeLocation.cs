// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel.AttributeLocation: where the
// automation interface lists an attribute of an object.
namespace Siemens.Automation.Openness.ObjectModel
{
    public enum AttributeLocation
    {
        Top,
        Nested
    }
}
