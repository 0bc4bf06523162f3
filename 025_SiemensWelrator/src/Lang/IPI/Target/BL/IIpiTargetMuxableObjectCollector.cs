namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    /// <summary>
    /// The ipi target muxable object collector, as its users call it.
    /// </summary>
    public interface IIpiTargetMuxableObjectCollector
    {
    }
}
