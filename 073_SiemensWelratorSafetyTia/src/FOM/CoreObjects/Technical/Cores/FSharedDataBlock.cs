/*
 * Represents a shared failsafe data block as an FDataBlock exposed through IFSharedDataBlock. The
 * constructor hands the block core object and its block data straight to the base class and adds
 * no state.
 */
using Siemens.Automation.Basics.DiagnosticsTool;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using FDataBlock = global::Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Blocks.Cores.FDataBlock;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
  internal class FSharedDataBlock : FDataBlock, IFSharedDataBlock
  {
    public FSharedDataBlock(ICoreObject iecplBlock, BlockData blockData)
      : base(iecplBlock, blockData)
    {
    }
  }
}
