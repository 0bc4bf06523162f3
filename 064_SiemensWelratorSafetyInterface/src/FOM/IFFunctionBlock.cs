using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Interface represents a F*FunctionBlock in the logfile.
  /// </summary>
  [DigitalSignValidRange]
  public interface IFFunctionBlock : IFCodeBlock
  {
    /// <summary>
    /// Instance data blocks of this FB; instances of standard blocks are listed separately.
    /// </summary>
    IEnumerable<IFInstanceDataBlock> InstanceDataBlocks { get; }

    IEnumerable<IStandardBlock> StandardInstanceDataBlocks { get; }

  }
}
