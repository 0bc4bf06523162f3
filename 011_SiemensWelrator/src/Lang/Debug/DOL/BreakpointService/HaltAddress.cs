/*
 * Records where execution halts for a breakpoint. The constructor takes block type, block number
 * and instruction from the breakpoint's code address, and takes the trigger-after flag and the
 * next address from the breakpoint as a BreakpointInfo. Only the constructor sets the properties.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
  public class HaltAddress : IHaltAddress
  {
    public BlockClass BlockType { get; private set; }

    public int BlockNumber { get; private set; }

    public long Instruction { get; private set; }

    public bool TriggerAfterAddress { get; private set; }

    public IDebugCodeAddress NextAddress { get; private set; }

    public HaltAddress(IBreakPoint breakpoint)
    {
      if (breakpoint == null)
        throw new ArgumentNullException(nameof (breakpoint));
      this.BlockType = breakpoint.CodeAddress.BlockType;
      this.BlockNumber = breakpoint.CodeAddress.BlockNumber;
      this.Instruction = breakpoint.CodeAddress.Instruction;
      // This cast throws InvalidCastException when the breakpoint is an IBreakPoint that is not a
      // BreakpointInfo.
      this.TriggerAfterAddress = ((BreakpointInfo) breakpoint).TriggerAfterAddress;
      this.NextAddress = ((BreakpointInfo) breakpoint).NextAddress;
    }

    /// <summary>
    /// The explicit IHaltAddress members return the same values as the public properties.
    /// </summary>
    int IHaltAddress.BlockNumber => this.BlockNumber;

    BlockClass IHaltAddress.BlockType => this.BlockType;

    long IHaltAddress.Instruction => this.Instruction;
  }
}
