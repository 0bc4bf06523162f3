namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    /// <summary>
    /// Type of object a change refers to.
    /// </summary>
    public enum ChangedObjectType
    {
        CoreObject,
        BlObject,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Bl = 2,
        Plc = 3,
    }
}
