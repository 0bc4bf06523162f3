// Stands in for the host framework's object frame: the context (project store) that creates and holds
// the model's objects.
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreContext
    {
        ICoreObject CreateObject(TypeId typeId, ICoreObject parent, ICreateParams createParams);

        /// <summary>The object of the id, or null when the context holds none (or it was deleted).</summary>
        ICoreObject LookupInstance(ObjectId id);

        ICoreObject LookupInstance(ObjectId id, ILoadParams loadParams);
    }
}
