/*
 * Resolves the F-program's control blocks and its system info DB by searching the program's blocks
 * for fixed names, and hands them to FProgramControlBlocksBase. Nothing is stored here: each
 * getter searches again on every call. Each setter only checks that the given block already has
 * the expected name, so a block can be set only if it is the one the matching lookup would find.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class FProgramControlBlocksOverFProgram : FProgramControlBlocksBase
  {
    private readonly IFProgram m_FProgram;

    public FProgramControlBlocksOverFProgram(IFProgram fProgram)
    {
      this.m_FProgram = fProgram;
    }

    /// <summary>
    /// Each TryGet scans GetAllFBlocks for an exact, case-sensitive name. SingleOrDefault gives
    /// null when nothing matches and throws when two blocks share the name, and the as-cast gives
    /// null when the match is not a function block.
    /// </summary>
    protected override IFFunctionBlock TryGetControl1() => this.m_FProgram.GetAllFBlocks().SingleOrDefault<IFBlock>((Func<IFBlock, bool>) (t => t.BlockName == "F_CTRL_1")) as IFFunctionBlock;

    protected override IFFunctionBlock TryGetControl2() => this.m_FProgram.GetAllFBlocks().SingleOrDefault<IFBlock>((Func<IFBlock, bool>) (t => t.BlockName == "F_CTRL_2")) as IFFunctionBlock;

    protected override IFFunctionBlock TryGetControlD() => this.m_FProgram.GetAllFBlocks().SingleOrDefault<IFBlock>((Func<IFBlock, bool>) (t => t.BlockName == "F_CTRL_D")) as IFFunctionBlock;

    protected override IFFunctionBlock TryGetControlRt() => this.m_FProgram.GetAllFBlocks().SingleOrDefault<IFBlock>((Func<IFBlock, bool>) (t => t.BlockName == "F_CTRL_RT")) as IFFunctionBlock;

    /// <summary>
    /// The system info DB is searched among the extension blocks, matched by the name of each
    /// extension's underlying FBlock rather than among the plain F-blocks.
    /// </summary>
    protected override Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFSystemInfoDb TryGetSystemInfoDb() => this.m_FProgram.GetAllFExtensionBlocks().SingleOrDefault<global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension>((Func<global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension, bool>) (t => t.FBlock.BlockName == this.FSystemInfoDbName)) as Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFSystemInfoDb;

    /// <summary>
    /// For example, a CPU whose TypeInformation.IsPlus is false looks for F_GLOBDB, and one with
    /// IsPlus true looks for F_SystemInfo_DB.
    /// </summary>
    private string FSystemInfoDbName => !this.m_FProgram.FCpu.TypeInformation.IsPlus ? "F_GLOBDB" : "F_SystemInfo_DB";

    /// <summary>
    /// Returns false for a block with any other name and true, without changing anything, when the
    /// name matches; a null block throws.
    /// </summary>
    protected override bool TrySetControl1(IFFunctionBlock value)
    {
      if (value == null)
        throw new ArgumentNullException(nameof (value));
      return value.BlockName == "F_CTRL_1";
    }

    protected override bool TrySetControl2(IFFunctionBlock value)
    {
      if (value == null)
        throw new ArgumentNullException(nameof (value));
      return value.BlockName == "F_CTRL_2";
    }

    protected override bool TrySetControlD(IFFunctionBlock value)
    {
      if (value == null)
        throw new ArgumentNullException(nameof (value));
      return value.BlockName == "F_CTRL_D";
    }

    protected override bool TrySetControlRt(IFFunctionBlock value)
    {
      if (value == null)
        throw new ArgumentNullException(nameof (value));
      return value.BlockName == "F_CTRL_RT";
    }

    /// <summary>
    /// This setter also compares the extension's underlying FBlock name with the CPU-dependent
    /// name, so it accepts F_GLOBDB on one CPU type and F_SystemInfo_DB on the other.
    /// </summary>
    protected override bool TrySetSystemInfoDb(Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFSystemInfoDb value)
    {
      if (value == null)
        throw new ArgumentNullException(nameof (value));
      return value.FBlock.BlockName == this.FSystemInfoDbName;
    }
  }
}
