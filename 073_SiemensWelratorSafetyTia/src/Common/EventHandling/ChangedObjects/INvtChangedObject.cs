namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    public interface INvtChangedObject
    {
    }
}
