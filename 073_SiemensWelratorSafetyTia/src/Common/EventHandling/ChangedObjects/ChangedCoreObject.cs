/*
 * Wraps an ObjectFrame core object as a changed object keyed by its ObjectId string. The object is
 * either loaded later through an instantiation service or given directly. Name and description
 * come from the live object, and fall back to the id when it is absent or deleted.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Extensions;

  internal class ChangedCoreObject : ChangedObject<ICoreObject>
  {
    public ChangedCoreObject(ObjectId objectId, IChangedObjectInstantiationService changedObjectInstantiationService) : base(objectId.ToString(), changedObjectInstantiationService)
    {
    }

    public ChangedCoreObject(ObjectId objectId, ICoreObject rawObject, string relatedPlcId = null) : base(objectId.ToString(), rawObject, relatedPlcId)
    {
    }

    public override string Description => this.RawObject != null && !this.RawObject.IsDeleted ? string.Format("({0})-{1}", (object) this.RawObject.GetType(), (object) this.RawObject.GetName()) : this.Id ?? "";

    public override string Name => this.RawObject != null && !this.RawObject.IsDeleted ? this.RawObject.GetName() : this.Id ?? "";

    public override ChangedObjectType ObjectType => ChangedObjectType.CoreObject;
  }
}
