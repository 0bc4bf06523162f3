namespace Siemens.Welrator.Lang.IPI.Common._BlockInterface.UnifiedStructureProvider
{
    /// <summary>
    /// The target mux plc service, as its users call it.
    /// </summary>
    public interface ITargetMuxPlcService
    {
    }
}
