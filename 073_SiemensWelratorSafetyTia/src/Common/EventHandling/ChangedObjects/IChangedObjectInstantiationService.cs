/*
 * Turns a string id into an object, optionally also looking at deleted objects.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    internal interface IChangedObjectInstantiationService
    {
        object InstantiateObject(string id, bool loadDeletedObjects = false);
    }
}
