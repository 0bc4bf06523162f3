namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    /// <summary>
    /// A changed named value type, as NvtChangedObject gives it and the NVT changed event carries it.
    /// </summary>
    public interface INvtChangedObject : IChangedObject<Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects.INamedValueType>
    {
    }
}
