namespace Siemens.Welrator.Lang.IPI.File
{
    /// <summary>
    /// The ipi type builder, as its users call it.
    /// </summary>
    public interface IIpiTypeBuilder
    {
    }
}
