namespace Siemens.Welrator.Lang.IPI.File.BL
{
    /// <summary>
    /// The ipi instance proxy, as its users call it.
    /// </summary>
    public interface IIpiInstanceProxy
    {
    }
}
