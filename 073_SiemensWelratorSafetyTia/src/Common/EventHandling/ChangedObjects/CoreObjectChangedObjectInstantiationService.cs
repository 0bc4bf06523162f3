/*
 * Resolves changed-object ids back to core objects. It parses the id string as an ObjectId and
 * looks it up in the core context, and includes deleted objects only when loadDeletedObjects is
 * set.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
  using Siemens.Automation.ObjectFrame;

  internal class CoreObjectChangedObjectInstantiationService : IChangedObjectInstantiationService
  {
    private readonly ICoreContext m_CoreContext;

    public CoreObjectChangedObjectInstantiationService(ICoreContext coreContext) => this.m_CoreContext = coreContext;

    public object InstantiateObject(string id, bool loadDeletedObjects = false) => !loadDeletedObjects ? (object) this.m_CoreContext.LookupInstance(ObjectId.Parse(id)) : (object) this.m_CoreContext.LookupInstance(ObjectId.Parse(id), (ILoadParams) new LoadParams()
    {
      ReturnDeletedObjects = true
    });
  }
}
