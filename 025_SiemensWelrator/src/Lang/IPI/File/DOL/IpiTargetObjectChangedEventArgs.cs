namespace Siemens.Welrator.Lang.IPI.File.DOL
{
    /// <summary>
    /// The ipi target object changed event args, as its users build and read it.
    /// </summary>
    public class IpiTargetObjectChangedEventArgs
    {
    }
}
