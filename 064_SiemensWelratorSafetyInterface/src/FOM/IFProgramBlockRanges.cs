/*
 * Holds the block number ranges of a failsafe program. There is one settable range each for
 * function blocks, functions, data blocks, and the main safety FB, FC and instance DB. Sequences
 * of user and Fob ranges are read-only. Changes are reported through property-changed
 * notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  public interface IFProgramBlockRanges : INotifyPropertyChanged
  {
    BlockRange FunctionBlocks { get; set; }
    BlockRange Functions { get; set; }
    BlockRange DataBlocks { get; set; }

    IEnumerable<BlockRange> UserFunctionBlocks { get; }
    IEnumerable<BlockRange> UserFunctions { get; }
    IEnumerable<BlockRange> UserDataBlocks { get; }

    BlockRange MainSafetyFB { get; set; }
    BlockRange MainSafetyFC { get; set; }
    BlockRange MainSafetyIdb { get; set; }

    IEnumerable<BlockRange> FobCyclicInterrupt { get; }
    IEnumerable<BlockRange> FobSynchronousCycle { get; }

    int FobNumberStartValue { get; }
    IEnumerable<BlockRange> FobProgramCycle { get; }
  }
}
