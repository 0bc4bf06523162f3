/*
 * Handles a change to a failsafe periphery module by either rebuilding its driver FB and IDB or
 * only renaming the existing IDB. PeripheryChanged captures any user-defined IDB name first, asks
 * the subclass whether a rebuild is needed, and then either renames and deletes and re-creates
 * through the remove and add handlers, or only updates names. Names come from FindUniqueBlockName,
 * which builds a default name and, when prefix-less IDB creation is enabled and that name differs
 * from the stored original, makes it unique among data blocks. The module's automatic-number flag
 * is restored after a rebuild even if the rebuild throws.
 */
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks;
using System;
using Siemens.Welrator.Safety.Interface.FDriver;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.BL
{
  abstract class PeripheryBlocksChangeBase<TModule, TDriverBlocksModel> : PeripheryBlocksBase<TModule, TDriverBlocksModel>, IPeripheryBlocksChange
    where TModule : class, IDriverConceptModule
    where TDriverBlocksModel : class, IDriverBlocksModelBase
  {
    private readonly IPeripheryBlocksAdd m_BlocksAdd;
    private readonly IPeripheryBlocksRemove m_BlocksRemove;
    private readonly IBlocksFinder m_BlocksFinder;

    protected PeripheryBlocksChangeBase(ISupplementCachingFailsafeObjectFactory fomFactory, TDriverBlocksModel driverBlocksModel, IFCpu fCpu, ICompileFeedbackProvider compileFeedbackProvider, IPeripheryBlocksAdd blocksAdd, IPeripheryBlocksRemove blocksRemove, IHwcnInfo hwcnInfo, IBlockService blockService, IPeripheryBlockNameGenerator peripheryBlockNameGenerator, IBlocksFinder blocksFinder)
      : base(fomFactory, driverBlocksModel, fCpu, compileFeedbackProvider, hwcnInfo, blockService, peripheryBlockNameGenerator)
    {
      m_BlocksAdd = blocksAdd;
      m_BlocksRemove = blocksRemove;
      m_BlocksFinder = blocksFinder;
    }

    public void PeripheryChanged(IFModule periphery)
    {
      TModule module = GetModule(periphery);
      // Read before UpdateBlockName changes StoredOriginalIdbName, because the check compares the
      // block name with that stored value.
      string userDefinedUserRelevantIdbName = GetUserDefinedIdbNameIfExisting(module);
      bool reloadIsNecessary = NeedsReloadOfUserRelevantFbAndIdb(module);
      if (reloadIsNecessary)
      {
        // Renaming first updates StoredOriginalIdbName to the new default name, so the re-creation
        // compares the user-defined name with the current default.
        if (IdbNeedsRenamingBeforeReload(periphery, module))
        {
          UpdateBlockName(module, userDefinedUserRelevantIdbName);
        }
        ReloadUserRelevantFbAndIdb(periphery, module, false, userDefinedUserRelevantIdbName);
      }
      else
      {
        // Without a rebuild, only the names are brought in line with the changed module.
        UpdateBlockName(module, userDefinedUserRelevantIdbName);
      }
    }

    /// <summary>
    /// Hook run after every name update; empty by default.
    /// </summary>
    protected virtual void OnUpdateBlockName(TModule module)
    {
    }

    /// <summary>
    /// When the default name equals the stored original name, it is returned unchanged without a
    /// uniqueness search.
    /// </summary>
    protected string FindUniqueBlockName(TModule module, bool isShadowBlock)
    {
      string idbOriginName = PeripheryBlockNameGenerator.CreateDefaultIdbName(module.Module, isShadowBlock);
      if (FCpu.FProgramSettings.CreationOfDriverIdbWithoutPrefixEnabled && !idbOriginName.Equals(module.Module.StoredOriginalIdbName))
      {
        // The default name becomes a template with a "{0}" placeholder, and the finder returns a
        // data block name that is not yet taken.
        return m_BlocksFinder.FindUniqueBlockName(BlockNameTemplate.GetObject(idbOriginName, "{0}", String.Empty), FCpu, BlockClass.DataBlock, TRefBehaviour.CanCreateTRef);
      }

      return idbOriginName;
    }

    protected abstract bool NeedsReloadOfUserRelevantFbAndIdb(TModule module);

    /// <summary>
    /// The block itself is renamed only when the user has not renamed it, so user names are kept;
    /// the stored original name is always updated.
    /// </summary>
    private void UpdateBlockName(TModule module, string userDefinedUserRelevantIdbName)
    {
      string idbOriginName = FindUniqueBlockName(module, false);

      if (String.IsNullOrEmpty(userDefinedUserRelevantIdbName))
      {
        module.UserRelevantInstance.Block.SetEntityName(idbOriginName);
      }
      module.Module.StoredOriginalIdbName = idbOriginName;
      OnUpdateBlockName(module);
    }

    /// <summary>
    /// The add handler always sets AutomaticNumber to true, so the earlier value is saved here and
    /// put back in the finally block, even when removal or creation throws.
    /// </summary>
    private void ReloadUserRelevantFbAndIdb(IFModule periphery, TModule module, bool isSoftwareCompile, string userDefinedUserRelevantIdbName)
    {
      var autoNumber = periphery.AutomaticNumber;
      try
      {
        m_BlocksRemove.PeripheryRemoved(periphery);
        m_BlocksAdd.DoCreationOfModuleDriverFbAndIdb(module, isSoftwareCompile, userDefinedUserRelevantIdbName);
      }
      finally
      {
        periphery.AutomaticNumber = autoNumber;
      }
    }

    /// <summary>
    /// True when the module has a user-relevant instance and its stored original name is missing or
    /// differs from the current default name, for example stored "A" against a new default "B".
    /// </summary>
    private bool IdbNeedsRenamingBeforeReload(IFModule periphery, TModule module)
    {
      var idbOriginName = PeripheryBlockNameGenerator.CreateDefaultIdbName(periphery, false);
      return (!periphery.HasStoredOriginalIdbName || !periphery.StoredOriginalIdbName.Equals(idbOriginName)) && module.HasUserRelevantInstance;
    }
  }
}
