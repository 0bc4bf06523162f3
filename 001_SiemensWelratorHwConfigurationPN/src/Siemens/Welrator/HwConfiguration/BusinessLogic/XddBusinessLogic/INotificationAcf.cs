namespace Siemens.Welrator.HwConfiguration.BusinessLogic.XddBusinessLogic
{
    /// <summary>
    /// An ACF that is notified of changes to the objects it works on.
    /// </summary>
    public interface INotificationAcf
    {
    }
}
