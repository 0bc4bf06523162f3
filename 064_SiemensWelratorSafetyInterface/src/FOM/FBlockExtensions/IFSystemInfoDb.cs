namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
  /// <summary>
  /// This interface contains variables of block F_SystemInfo.
  /// </summary>
  public interface IFSystemInfoDb : IFFrameBlock, IFSystemBlock
  {
    /// <summary>
    /// Gets / Sets the OverallSignature, this is a PLC Restriction and can NOT be Changed
    /// </summary>
    uint OverallSignature { get; set; }

    /// <summary>The data block of the system info DB (073's FSystemInfoDb gives it).</summary>
    IFDataBlock DataBlock { get; }
  }
}
