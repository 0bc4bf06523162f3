/*
 * Changed object for a named value type. It passes the base a key built as Namespace.Name, or just
 * Name when the namespace is empty (namespace A, name B gives A.B), then the name twice and the
 * PLC id.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
  using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

  internal class NvtChangedObject : ChangedBlObject, INvtChangedObject, IChangedObject<INamedValueType>, IChangedObject
  {
    public NvtChangedObject(INamedValueType blObject, string relatedPlcId) : base(string.IsNullOrEmpty(blObject.Namespace) ? blObject.Name : blObject.Namespace + "." + blObject.Name, blObject.Name, blObject.Name, relatedPlcId) => this.RawObject = blObject;

    public INamedValueType RawObject { get; }
  }
}
