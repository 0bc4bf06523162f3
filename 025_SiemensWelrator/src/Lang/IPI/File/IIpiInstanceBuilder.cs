namespace Siemens.Welrator.Lang.IPI.File
{
    /// <summary>
    /// The ipi instance builder, as its users call it.
    /// </summary>
    public interface IIpiInstanceBuilder
    {
    }
}
