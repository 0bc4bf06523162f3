namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    /// <summary>
    /// Tells its observers about changes of compile units (networks).
    /// </summary>
    public interface ICompileUnitObservationService
    {
    }
}
