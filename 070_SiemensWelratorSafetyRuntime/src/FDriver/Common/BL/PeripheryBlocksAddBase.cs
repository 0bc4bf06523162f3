/*
 * Creates the driver function block schema and the instance data block (IDB) for a failsafe
 * periphery module, both when the module is added and when its blocks are rebuilt. PeripheryAdded
 * resolves the driver concept module through GetModule, which also stores a default IDB name, and
 * passes it to DoCreationOfModuleDriverFbAndIdb. That method deletes any existing user-relevant
 * IDB, lets the subclass load the schema block and then builds the new IDB.
 * DoCreationOfModuleDriverIdb picks the IDB name and number, has the block generation service
 * create the block, and writes name, number and automatic-number flag back to the module before
 * registering the IDB with the driver blocks model.
 */
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.BL
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  /// <summary>
  /// Base for add handlers; subclasses supply the schema loading and the creation of
  /// non-user-relevant IDBs for cover modules.
  /// </summary>
  abstract class PeripheryBlocksAddBase<TModule, TDriverBlocksModel> : PeripheryBlocksBase<TModule, TDriverBlocksModel>, IPeripheryBlocksAdd 
    where TModule : class, IDriverConceptModule
    where TDriverBlocksModel : class, IDriverBlocksModelBase
  {
    /// <summary>
    /// Creates the actual IDB blocks in CreateModuleDriverIdb.
    /// </summary>
    private IBlockGenerationService BlockGenerationService { get; }
    /// <summary>
    /// Used to delete an existing user-relevant IDB before it is re-created.
    /// </summary>
    private IPeripheryBlocksRemove PeripheryBlocksRemove { get; }

    protected PeripheryBlocksAddBase(
      ISupplementCachingFailsafeObjectFactory fomFactory, 
      TDriverBlocksModel driverBlocksModel, 
      IFCpu fCpu, 
      ICompileFeedbackProvider compileFeedbackProvider, 
      IBlockGenerationService blockGenerationService, 
      IPeripheryBlocksRemove peripherBlocksRemove,
      IHwcnInfo hwcnInfo,
      IBlockService blockService,
      IPeripheryBlockNameGenerator peripheryBlockNameGenerator)
      : base(fomFactory, driverBlocksModel, fCpu, compileFeedbackProvider, hwcnInfo, blockService, peripheryBlockNameGenerator)
    {
      BlockGenerationService = blockGenerationService;
      PeripheryBlocksRemove = peripherBlocksRemove;
    }

    /// <summary>
    /// Entry point for a newly added periphery; it is never a software compile, and no user-defined
    /// IDB name is passed.
    /// </summary>
    public void PeripheryAdded(IFModule periphery)
    {
      TModule module = GetModule(periphery);
      DoCreationOfModuleDriverFbAndIdb(module, false);
    }

    /// <summary>
    /// When the module already has a user-relevant instance, any caller-supplied name is replaced
    /// by the name read from that instance, so a rename the user made survives the re-creation.
    /// </summary>
    public void DoCreationOfModuleDriverFbAndIdb<T>(T module, bool isSoftwareCompile, string userDefinedUserRelevantIdbName = "") where T: class, IDriverConceptModule
    {
      TModule driverConceptModule = module.Module.GetDriverConceptModule<TModule>();
      if (module.HasUserRelevantInstance)
      {
        // Must run before the delete below, because it reads the block name of the instance that
        // is about to be removed.
        userDefinedUserRelevantIdbName = GetUserDefinedIdbNameIfExisting(driverConceptModule);
        PeripheryBlocksRemove.DeleteUserRelevantIdb(driverConceptModule, module.UserRelevantInstance.Block);
      }
      // Runs before the IDB is created, which reads UserRelevantSchema from the module.
      LoadSchemaBlock(driverConceptModule, isSoftwareCompile);
      DoCreationOfModuleDriverIdb(driverConceptModule,
        userDefinedUserRelevantIdbName);
    }
    
    public abstract void DoCreationOfNonUserRelevantModuleDriverIdb<T>(T periphery) where T : class, ICoverModule;

    protected abstract void LoadSchemaBlock(TModule module, bool isSoftwareCompile);

    /// <summary>
    /// The default name is used when no user name is given, when the module has no stored original
    /// name, or when the user name equals the stored original. For example, a user name "B" with
    /// stored original "A" keeps "B", while "A" with stored "A" falls back to the default.
    /// </summary>
    public void DoCreationOfModuleDriverIdb<T>(T periphery, string userDefinedUserRelevantIdbName) where T : class, IDriverConceptModule
    {
      string idbOriginName;
      bool hasDefaultIdbName = false;
      if (String.IsNullOrEmpty(userDefinedUserRelevantIdbName) ||
        !periphery.Module.HasStoredOriginalIdbName ||
        userDefinedUserRelevantIdbName.Equals(periphery.Module.StoredOriginalIdbName))
      {
        idbOriginName = PeripheryBlockNameGenerator.CreateDefaultIdbName(periphery.Module, false);
        hasDefaultIdbName = true;
      }
      else
      {
        idbOriginName = userDefinedUserRelevantIdbName;
      }

      // Stays -1 when the hardware configuration supplies no IDB number attribute.
      int idbNumber = GetIdbNumberFrom(periphery.Module);


      var driverInstance = CreateModuleDriverIdb(periphery.UserRelevantSchema, periphery, idbOriginName, idbNumber, false);

      // Only a default-named IDB updates the stored original name, using the name the created
      // block actually received, so later comparisons with StoredOriginalIdbName match the real
      // block.
      if (hasDefaultIdbName)
      {
        periphery.Module.StoredOriginalIdbName = driverInstance.FBlock.BlockName;
      }
      // Set on every creation, which is why the change handler saves and restores this flag around
      // a reload.
      periphery.Module.AutomaticNumber = true;
      periphery.Module.IDBNr = driverInstance.FBlock.BlockNumber;
      // Lets the model replace the module's link to its cover IDB with a link to this new block.
      DriverBlocksModel.ModuleDriverIdbCreated(periphery.Module, driverInstance.GetFBlock<IFInstanceDataBlock>());
    }

    /// <summary>
    /// Reads the configured IDB number and searches for a free data block number starting there,
    /// limited to the program's data block range. Convert.ToInt32 throws if the attribute value
    /// cannot be converted.
    /// </summary>
    private int GetIdbNumberFrom(IFModule fModule)
    {
      int idbNumber = -1;
      object value;
      if (PlusHwcnInfo.TryGetAttribute("Failsafe_IDB_Number", FCpu, fModule, out value))
      {
        int givenBlockNumber = Convert.ToInt32(value);
        var peripheryRanges = new List<BlockRange> { FCpu.FProgramSettings.BlockRanges.DataBlocks };
        idbNumber = FCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService).FindFree(BlockClass.DataBlock, givenBlockNumber, peripheryRanges);
      }
      return idbNumber;
    }

    /// <summary>
    /// The IDB is created from the schema's block and uses the module's input base address;
    /// subclasses may override to change how it is created.
    /// </summary>
    protected virtual IDriverInstance CreateModuleDriverIdb(IDriverConceptSchema driverBlock, IDriverConceptModule fConceptModule, string idbOriginName, int idbNr, bool isShadow, bool isInSystemBlocksFolder = false)
    {
      return BlockGenerationService.CreateDriverIdb(driverBlock.Block, idbOriginName, fConceptModule.Module.ModuleInformation.InputBaseAddress, idbNr, isShadow, isInSystemBlocksFolder);
    }
  }
}
