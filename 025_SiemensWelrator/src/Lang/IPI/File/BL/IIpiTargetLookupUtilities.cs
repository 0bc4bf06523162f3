namespace Siemens.Welrator.Lang.IPI.File.BL
{
    /// <summary>
    /// The ipi target lookup utilities, as its users call it.
    /// </summary>
    public interface IIpiTargetLookupUtilities
    {
    }
}
