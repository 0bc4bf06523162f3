namespace Siemens.Welrator.Lang.IPI.Utilities.DeviceModelView
{
    /// <summary>
    /// A proxy of an IPI object of a target (device model view).
    /// </summary>
    public interface IIpiTargetObjectProxy
    {
    }
}
