/*
 * Shared base for the add, change and remove handlers of periphery driver blocks. It holds the
 * services passed in, resolves the driver concept module of a failsafe module and finds block
 * numbers. GetModule makes sure a default original IDB name is stored on the module before
 * returning the concept module, so later code can compare block names against
 * StoredOriginalIdbName. GetNextBlockNumber first tries a system block number and, when none is
 * found, sends a range warning during compile and falls back to the next free number.
 * GetUserDefinedIdbNameIfExisting reports a renamed IDB only if a subclass turns on
 * CanHaveUserDefinedIdbName.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.BL
{
  abstract class PeripheryBlocksBase<TModule, TDriverBlocksModel> : IDriverBlockNumbersFinder
    where TModule : class, IDriverConceptModule
    where TDriverBlocksModel : class, IDriverBlocksModelBase
  {
    /// <summary>
    /// Used only to send the number range warning while a compile is active.
    /// </summary>
    private readonly ICompileFeedbackProvider m_CompileFeedbackProvider;
    private readonly IHwcnInfo m_HwcnInfo;

    protected IPeripheryBlockNameGenerator PeripheryBlockNameGenerator { get; }
    protected IBlockService BlockService { get; }
    protected ISupplementCachingFailsafeObjectFactory FomFactory { get; }
    protected TDriverBlocksModel DriverBlocksModel { get; }
    protected IFCpu FCpu { get; }

    protected PeripheryBlocksBase(
      ISupplementCachingFailsafeObjectFactory fomFactory,
      TDriverBlocksModel driverBlocksModel,
      IFCpu fCpu,
      ICompileFeedbackProvider compileFeedbackProvider,
      IHwcnInfo hwcnInfo,
      IBlockService blockService,
      IPeripheryBlockNameGenerator peripheryBlockNameGenerator)
    {
      m_CompileFeedbackProvider = compileFeedbackProvider;
      BlockService = blockService;
      DriverBlocksModel = driverBlocksModel;
      FCpu = fCpu;
      FomFactory = fomFactory;
      m_HwcnInfo = hwcnInfo;
      PeripheryBlockNameGenerator = peripheryBlockNameGenerator;
    }

    /// <summary>
    /// The hardware info passed to the constructor is cast on each access; it throws
    /// InvalidCastException if it does not implement IPlusHwcnInfo.
    /// </summary>
    protected IPlusHwcnInfo PlusHwcnInfo
    {
      get { return (IPlusHwcnInfo)m_HwcnInfo; }
    }

    /// <summary>
    /// False here, so unless a subclass overrides it, GetUserDefinedIdbNameIfExisting always
    /// returns an empty string.
    /// </summary>
    protected virtual bool CanHaveUserDefinedIdbName
    {
      get { return false; }
    }

    /// <summary>
    /// A name counts as user-defined when the current IDB block name differs from the stored
    /// original name. For example, stored "A" and block "B" give "B"; if both are "A" the result is
    /// empty.
    /// </summary>
    protected string GetUserDefinedIdbNameIfExisting(TModule module)
    {
      if (module == null) throw new ArgumentNullException("module");

      string result = String.Empty;
      if (CanHaveUserDefinedIdbName && module.HasUserRelevantInstance &&
        !module.Module.StoredOriginalIdbName.Equals(module.UserRelevantInstance.Block.BlockName))
      {
        result = module.UserRelevantInstance.Block.BlockName;
      }
      return result;
    }

    /// <summary>
    /// Stores a default IDB name on the module as a side effect before returning the concept
    /// module.
    /// </summary>
    protected TModule GetModule(IFModule periphery)
    {
      if (periphery == null) throw new ArgumentNullException("periphery");

      StoreDefaultNameIfNeeded(periphery);
      return periphery.GetDriverConceptModule<TModule>();
    }

    /// <summary>
    /// Returns a system block number if one is available for the block class; otherwise the
    /// fallback number comes from the general free-number search.
    /// </summary>
    public int GetNextBlockNumber(IFModule fModule, BlockClass blockType = BlockClass.NoBlock)
    {
      if (fModule == null) throw new ArgumentNullException("fModule");

      int blockNumber;
      IBlockNumbersFinder finder = FCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService);
      if (!finder.TryFindSystemBlock(blockType, out blockNumber))
      {
        // The warning is written before the fallback search, whatever number that search returns.
        WriteNumberRangeFeedback(FCpu, fModule.HwcnName);
        blockNumber = finder.GetNextFreeBlockNumber(blockType, -1);
      }

      return blockNumber;
    }

    /// <summary>
    /// Checks only the function block range from the program settings, not the data block range.
    /// </summary>
    public bool IsInSystemFbRange(int blockNumber)
    {
      return FCpu.FProgramSettings.BlockRanges.FunctionBlocks.Contains(blockNumber);
    }

    /// <summary>
    /// Does not overwrite an existing stored name, so a name set earlier stays in place.
    /// </summary>
    private void StoreDefaultNameIfNeeded(IFModule module)
    {
      if (!module.HasStoredOriginalIdbName)
      {
        module.StoredOriginalIdbName = PeripheryBlockNameGenerator.CreateDefaultIdbName(module, false);
      }
    }

    /// <summary>
    /// Sends nothing outside an active compile, so number fallbacks outside compile leave no trace.
    /// </summary>
    private void WriteNumberRangeFeedback(IFCpu fCpu, string moduleName)
    {
      if (m_CompileFeedbackProvider.IsCompileActive)
      {
        IFeedbackEntry section = FeedbackEntryFactory.CreateCpuSection(FeedbackType.Compile, fCpu);
        var entry = FeedbackEntryFactory.CreateFeedbackEntry(section, MessageClass.Warning, FeedbackMessage.DriverIdbNumberRangeExceeded, fCpu, moduleName);
        m_CompileFeedbackProvider.CompileFeedback.Send(entry);
      }
    }
  }
}
