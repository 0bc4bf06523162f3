// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel.PublicationLevel: to whom the
// automation interface shows an attribute.
namespace Siemens.Automation.Openness.ObjectModel
{
    public enum PublicationLevel
    {
        Private,
        Public,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        SYSTEM = 2,
        None = 3,
        Published = 4,
        System = 5,
        Internal = 6,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        PublishedTypeDefinition = 7,
    }
}
