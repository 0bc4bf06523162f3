namespace Siemens.Welrator.Lang.IPI.File.BL
{
    /// <summary>
    /// The ipi type proxy, as its users call it.
    /// </summary>
    public interface IIpiTypeProxy
    {
    }
}
