// Stands in for the host framework's object frame: how the reader of a value query reads its rows (in batches,
// forward only, object by object, streamed ...); the stand-in's readers read the rows in memory whatever is asked.
namespace Siemens.Automation.ObjectFrame
{
    public enum ReaderBehavior
    {
        Default,
        Value,
        ForwardOnly,
        BatchReader,
        ObjectOriented,
        Streamed,
        UseConsistency,
        UnlockObjects,
        Buffered,
    }
}
