namespace Siemens.Welrator.HwConfiguration.Basics.CSharpUtilities
{
    /// <summary>
    /// Notifies the hardware configuration's observers of changes to the project.
    /// </summary>
    public interface IHwProjectNotificationService
    {
    }
}
