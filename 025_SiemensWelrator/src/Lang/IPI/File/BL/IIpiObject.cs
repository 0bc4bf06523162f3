namespace Siemens.Welrator.Lang.IPI.File.BL
{
    /// <summary>
    /// The ipi object, as its users call it.
    /// </summary>
    public interface IIpiObject
    {
    }
}
