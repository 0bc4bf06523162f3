/*
 * Describes one change as plain strings: a category, five identifier slots, the previous value and
 * a readable text; IFailsafeObjectChangedEventTraceInfo keeps such descriptions per trace record.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    public interface IChangeDescription
    {
        string ChangedCategory { get; }
        string Identifier1 { get; }
        string Identifier2 { get; }
        string Identifier3 { get; }
        string Identifier4 { get; }
        string Identifier5 { get; }
        string OldValue { get; }
        string DescriptionText { get; }
    }
}
