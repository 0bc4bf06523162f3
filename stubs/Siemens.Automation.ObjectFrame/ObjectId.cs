// Stands in for the host framework's Siemens.Automation.ObjectFrame.ObjectId: the id of an object in
// its context.
namespace Siemens.Automation.ObjectFrame
{
    public struct ObjectId
    {
        public ObjectId(long id) { Id = id; }
        public long Id { get; }
    }
}
