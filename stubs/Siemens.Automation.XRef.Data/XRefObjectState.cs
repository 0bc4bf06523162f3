// Stands in for the host framework's Siemens.Automation.XRef.Data enum XRefObjectState: the state a cross-reference
// shows an object in.
namespace Siemens.Automation.XRef.Data
{
    public enum XRefObjectState
    {
        Normal = 0,
        Active = 1,
        Deleted = 2
    }
}
