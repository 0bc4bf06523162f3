/*
 * Finds a runtime group's control instance DBs among all blocks of the F-program. Control1 and
 * Control2 are found by the block numbers stored on the runtime group, and ControlD by a name
 * built from the group ID. Setting one of these three stores the number or renames the block and
 * returns true for any non-null block.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class FRuntimegroupControlBlocksOverFProgram : FRuntimegroupControlBlocksBase
  {
    private readonly IFProgram m_FProgram;

    public FRuntimegroupControlBlocksOverFProgram(IFRuntimegroup runtimegroup, IFProgram fProgram)
      : base(runtimegroup)
    {
      if (fProgram == null)
        throw new ArgumentNullException(nameof (fProgram));
      this.m_FProgram = fProgram;
    }

    /// <summary>
    /// Gives null when no instance DB currently has the stored number.
    /// </summary>
    protected override IFInstanceDataBlock TryGetControl1() => this.TryGetControlBlockByNumber(this.Runtimegroup.Ctrl1Number);

    protected override IFInstanceDataBlock TryGetControl2() => this.TryGetControlBlockByNumber(this.Runtimegroup.Ctrl2Number);

    /// <summary>
    /// Matched by name only, so a block of another type with this name gives null through the
    /// as-cast.
    /// </summary>
    protected override IFInstanceDataBlock TryGetControlD() => this.m_FProgram.GetAllFBlocks().SingleOrDefault<IFBlock>((Func<IFBlock, bool>) (t => t.BlockName == this.ControlIDBName)) as IFInstanceDataBlock;

    protected override bool TrySetControl1(IFInstanceDataBlock value)
    {
      if (value == null)
        throw new ArgumentNullException(nameof (value));
      // Only the number is recorded and the block itself is not linked, so if the block is later
      // renumbered, TryGetControl1 no longer finds it.
      this.Runtimegroup.Ctrl1Number = value.BlockNumber;
      return true;
    }

    protected override bool TrySetControl2(IFInstanceDataBlock value)
    {
      if (value == null)
        throw new ArgumentNullException(nameof (value));
      this.Runtimegroup.Ctrl2Number = value.BlockNumber;
      return true;
    }

    protected override bool TrySetControlD(IFInstanceDataBlock value)
    {
      if (value == null)
        throw new ArgumentNullException(nameof (value));
      // Renames the given block to the derived name so that TryGetControlD finds it afterwards.
      value.SetEntityName(this.ControlIDBName);
      return true;
    }

    /// <summary>
    /// More than one instance DB with the number makes SingleOrDefault throw.
    /// </summary>
    // The runtime group's RT control instance is linked only through its runtime group extension (see
    // FRuntimegroupControlBlocksOverRtgExtension); over the program there is none to find or to set.
    protected override IFInstanceDataBlock TryGetControlRt() => null;

    protected override bool TrySetControlRt(IFInstanceDataBlock value)
    {
      if (value == null)
        throw new ArgumentNullException(nameof (value));
      return false;
    }

    /// <summary>
    /// Blocks of other types that share the number are filtered out before SingleOrDefault runs.
    /// </summary>
    private IFInstanceDataBlock TryGetControlBlockByNumber(int blockNumber) => this.m_FProgram.GetAllFBlocks().SingleOrDefault<IFBlock>((Func<IFBlock, bool>) (t => t is IFInstanceDataBlock && t.BlockNumber == blockNumber)) as IFInstanceDataBlock;

    /// <summary>
    /// For example, a RuntimegroupID of 2 gives "F_CTRL_D_2".
    /// </summary>
    private string ControlIDBName => string.Format("{0}_{1}", (object) "F_CTRL_D", (object) this.Runtimegroup.RuntimegroupID);
  }
}
