/*
 * Creates the default parts of a failsafe CPU's safety program: it reports whether an initial
 * runtime group is wanted, creates that runtime group, and creates the system info data block.
 * Each public method checks fCpu for null and then passes either its encapsulated core object or
 * the CPU itself to one of the injected services. CreateDefaultBlocks creates the system info DB
 * unconditionally, while Update creates it only when the control blocks report none. Classic CPUs
 * get the block from the failsafe block manager and plus CPUs get it from the block generation
 * service.
 */
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
  internal class CpuDefaultSafetyProgram : ICpuDefaultSafetyProgram
  {
    private readonly IBlockGenerationService m_BlockGenerationService;
    private readonly IRuntimegroupLogic m_RuntimegroupLogic;
    private readonly IFailsafeBlockManager m_FailsafeBlockManager;
    private readonly ISafetyClientService m_SafetyClientService;

    /// <summary>
    /// All four services are required, and any null argument throws ArgumentNullException, so the
    /// methods below use the fields without checking them.
    /// </summary>
    public CpuDefaultSafetyProgram(
      IBlockGenerationService blockGenerationService,
      ISafetyClientService safetyClientService,
      IRuntimegroupLogic runtimegroupLogic,
      IFailsafeBlockManager failsafeBlockManager)
    {
      m_BlockGenerationService = blockGenerationService ?? throw new ArgumentNullException(nameof (blockGenerationService));
      m_SafetyClientService = safetyClientService ?? throw new ArgumentNullException(nameof (safetyClientService));
      m_RuntimegroupLogic = runtimegroupLogic ?? throw new ArgumentNullException(nameof (runtimegroupLogic));
      m_FailsafeBlockManager = failsafeBlockManager ?? throw new ArgumentNullException(nameof (failsafeBlockManager));
    }

    public bool HasDefaultFProgramToGenerate(IFCpu fCpu)
    {
      if (fCpu == null)
        throw new ArgumentNullException(nameof (fCpu));
      return m_SafetyClientService.ShouldCreateInitialRtg(fCpu.ExtractEncapsulatedCoreObject());
    }

    public void CreateDefaultRuntimegroup(IFCpu fCpu)
    {
      if (fCpu == null)
        throw new ArgumentNullException(nameof (fCpu));
      m_RuntimegroupLogic.CreateDefaultRuntimegroup(fCpu.ExtractEncapsulatedCoreObject());
    }

    public void CreateDefaultBlocks(IFCpu fCpu)
    {
      if (fCpu == null)
        throw new ArgumentNullException(nameof (fCpu));
      CreateSystemInfoDb(fCpu);
    }

    public void Update(IFCpu fCpu)
    {
      if (fCpu == null)
        throw new ArgumentNullException(nameof (fCpu));
      // Returning early when a system info DB already exists means repeated Update calls never
      // replace or duplicate it.
      if (fCpu.FailsafeProgram.ControlBlocks.HasSystemInfoDb)
        return;
      CreateSystemInfoDb(fCpu);
    }

    /// <summary>
    /// When the CPU is neither classic nor plus, systemInfoDb stays null and null is written to
    /// ControlBlocks.FSystemInfoDb. If both flags were true, the plus branch runs second and its
    /// block is the one stored.
    /// </summary>
    private void CreateSystemInfoDb(IFCpu fCpu)
    {
      IFSystemInfoDb systemInfoDb = (IFSystemInfoDb) null;
      if (fCpu.TypeInformation.IsClassic)
        systemInfoDb = m_FailsafeBlockManager.CreateFGlobDB(fCpu.ProgamBlockFolder).GetFBlockExtension<IFSystemInfoDb>();
      if (fCpu.TypeInformation.IsPlus)
        systemInfoDb = m_BlockGenerationService.CreateSystemDB(fCpu.FailsafeProgram, SystemDBType.SystemInfoDb).GetFBlockExtension<IFSystemInfoDb>();
      fCpu.FailsafeProgram.ControlBlocks.FSystemInfoDb = systemInfoDb;
    }
  }
}
