namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Notification
{
    /// <summary>
    /// The supervision, as its users call it.
    /// </summary>
    public interface ISupervision
    {
        /// <summary>The supervision container that holds the supervision (a type, instance or global container).</summary>
        object ParentSupervisionContainer { get; }
    }
}
