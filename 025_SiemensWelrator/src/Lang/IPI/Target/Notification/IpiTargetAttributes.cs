namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The ipi target attributes values its users tell apart.
    /// </summary>
    public enum IpiTargetAttributes
    {
    }
}
