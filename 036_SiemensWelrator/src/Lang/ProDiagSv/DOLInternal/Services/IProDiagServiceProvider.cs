namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services
{
    /// <summary>
    /// The services of the supervision manager beside its own members.
    /// </summary>
    public interface IProDiagServiceProvider
    {
        ISupervisionContainerProvider SupervisionContainerProvider { get; }
    }
}
