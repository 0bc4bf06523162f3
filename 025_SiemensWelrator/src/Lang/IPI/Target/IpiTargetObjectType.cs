namespace Siemens.Welrator.Lang.IPI.Target
{
    /// <summary>
    /// What the target object builder creates for an IPI object: an instance or a type.
    /// </summary>
    public enum IpiTargetObjectType
    {
        Instance,
        Type
    }
}
