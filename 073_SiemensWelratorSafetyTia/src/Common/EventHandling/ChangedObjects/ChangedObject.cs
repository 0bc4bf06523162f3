/*
 * Generic base for changed objects. It holds a string id and a raw object of type T, which is
 * either supplied up front or fetched on first access from the instantiation service. A found
 * object is cached, and a failed lookup leaves it null, so later reads try again.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
  using System;

  internal abstract class ChangedObject<T> : IChangedObject<T>, IChangedObject where T : class
  {
    private readonly IChangedObjectInstantiationService m_ChangedObjectInstantiationService;
    private T m_RawObject;

    protected ChangedObject(string objectId, IChangedObjectInstantiationService changedObjectInstantiationService)
    {
      this.Id = objectId ?? throw new ArgumentNullException(nameof (objectId));
      this.m_ChangedObjectInstantiationService = changedObjectInstantiationService ?? throw new ArgumentNullException(nameof (changedObjectInstantiationService));
    }

    protected ChangedObject(string objectId, T rawObject, string relatedPlcId = null)
    {
      this.Id = objectId ?? throw new ArgumentNullException(nameof (objectId));
      this.m_RawObject = rawObject ?? throw new ArgumentNullException(nameof (rawObject));
      this.RelatedPlcId = relatedPlcId;
    }

    public abstract ChangedObjectType ObjectType { get; }

    public abstract string Description { get; }

    public abstract string Name { get; }

    public string Id { get; }

    /// <summary>
    /// Reading RawObject here may trigger the lookup.
    /// </summary>
    public bool HasValidCausingObject => (object) this.RawObject != null;

    public object CausingObject => (object) this.RawObject;

    public bool HasRelatedPlcId => !string.IsNullOrEmpty(this.RelatedPlcId);

    public string RelatedPlcId { get; }

    /// <summary>
    /// With the second constructor the service is null, but the raw object is then never null, so
    /// the lookup is never reached.
    /// </summary>
    public T RawObject
    {
      get
      {
        if ((object) this.m_RawObject == null)
          this.InitCausingObject();
        return this.m_RawObject;
      }
    }

    public bool InitCausingObject(bool loadDeletedObjects = false)
    {
      if ((object) this.m_RawObject == null)
        this.m_RawObject = this.m_ChangedObjectInstantiationService.InstantiateObject(this.Id, loadDeletedObjects) as T;
      return (object) this.m_RawObject != null;
    }
  }
}
