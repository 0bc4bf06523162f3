namespace Siemens.Welrator.Lang.IPI.File.BL
{
    /// <summary>
    /// The ipi file access service, as its users call it.
    /// </summary>
    public interface IIpiFileAccessService
    {
    }
}
