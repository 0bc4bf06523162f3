namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    /// <summary>
    /// The ipi target type proxy, as its users call it.
    /// </summary>
    public interface IIpiTargetTypeProxy
    {
    }
}
