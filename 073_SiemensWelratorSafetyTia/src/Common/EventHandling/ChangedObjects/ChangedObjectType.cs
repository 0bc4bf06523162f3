namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    /// <summary>
    /// Type of object a change refers to.
    /// </summary>
    public enum ChangedObjectType
    {
        CoreObject,
        BlObject,
    }
}
