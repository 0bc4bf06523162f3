namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    /// <summary>
    /// Selects which property of a changed entity a filter criterion compares.
    /// </summary>
    public enum EventObjectProperty
    {
        AttributeName,
        AttributeNameFull,
        RelationId,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Attribute = 3,
        InterfaceAttribute = 4,
        Name = 5,
        ProxyAttribute = 6,
        Relation = 7,
    }
}
