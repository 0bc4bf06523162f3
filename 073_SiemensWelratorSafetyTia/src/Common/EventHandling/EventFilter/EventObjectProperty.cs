namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    /// <summary>
    /// Selects which property of a changed entity a filter criterion compares.
    /// </summary>
    public enum EventObjectProperty
    {
        AttributeName,
        AttributeNameFull,
        RelationId
    }
}
