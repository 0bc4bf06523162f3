namespace Siemens.Welrator.Lang.IPI.Utilities.DeviceModelView
{
    /// <summary>
    /// A proxy of an IPI object of a target that offers only the limited view.
    /// </summary>
    public interface ILimitedIpiTargetObjectProxy
    {
    }
}
