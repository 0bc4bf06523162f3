using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks
{
  /// <summary>
  /// Implements Block environment restoration
  /// </summary>
  sealed class BlockEnvironmentRestorer : ITestSupportBlockEnvironmentRestorer
  {
    private readonly MakeDataCollector m_MakeDataCollector;
    private readonly INotificationService m_OfEventBroker;
    private readonly NotificationId m_CreateNotId;
    private readonly ICoreContext m_Context;
    private List<ICoreObject> m_CreatedBlocks;
    private ushort m_HandleBlockCreation;
    private VELVOTROLibraryServiceInternal m_LibService;

    /// <summary>
    /// Gets the target
    /// </summary>
    private ICoreObject Target { get; }

    /// <summary>
    /// Gets the PLC library access
    /// </summary>
    private VelvoTroLibTargetAccess PlcLibrary { get { return m_MakeDataCollector.PlcLibrary; } }

    /// <summary>
    /// Gets the PLC library service 
    /// </summary>
    private VELVOTROLibraryServiceInternal LibService { get { return m_LibService ?? (m_LibService = Target.GetCommonService<VELVOTROLibraryServiceInternal>()); } }
    
    /// <summary>
    /// Gets the make Context
    /// </summary>
    private MakeContext MakeContext
    {
      get
      {
        System.Diagnostics.Debug.Assert(m_MakeDataCollector.MakeContext != null, "m_MakeDataCollector.MakeContext != null");
        return m_MakeDataCollector.MakeContext;
      }
    }

    /// <summary>
    /// Gets the block compile support
    /// </summary>
    private IBlockCompileSupport BlockCompileSupport
    {
      get
      {
        System.Diagnostics.Debug.Assert(m_MakeDataCollector.BlockCompileSupport != null, "m_MakeDataCollector.BlockCompileSupport != null");
        return m_MakeDataCollector.BlockCompileSupport;
      }
    }

    private const string c_FeedbackBlocklogic = "FeedbackBlocklogic";

    /// <summary>
    /// Initializes a new instance of the <see cref="BlockEnvironmentRestorer"/> class.
    /// </summary>
    /// <param name="makeDataCollector">current makeDataCollector</param>
    public BlockEnvironmentRestorer(MakeDataCollector makeDataCollector) : this(makeDataCollector.Target)
    {
      m_MakeDataCollector = makeDataCollector;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BlockEnvironmentRestorer"/> class.
    /// </summary>
    /// <param name="target">current Target</param>
    public BlockEnvironmentRestorer(ICoreObject target)
    {
      if (target == null)
      {
        throw new ArgumentNullException(nameof(target));
      }

      Target = target;
      m_Context = target.Context;
      m_OfEventBroker = m_Context.Persistence.GetService<INotificationService>();

      // Only data blocks, user types, code blocks and technological data blocks are reported;
      // other created objects are never recorded.
      TypeId[] typeIds = { DataBlockData.TypeId, UserTypeData.TypeId, CodeBlockData.TypeId, TechnologicalDataBlockData.TypeId };
      // The subscription lives until the disposable from MonitorBlocksCreation is disposed, which
      // is the only place it is removed.
      m_CreateNotId = m_OfEventBroker.SubscribeNotification(NotificationType.Any, ModelChangeTypes.Created, typeIds, OnBlockCreated);
      m_CreatedBlocks = new List<ICoreObject>();
    }

    /// <summary>
    /// Method to restore the environment blocks for the consistent restore of the block environment. 
    /// Supported kinds for environment blocks:
    /// ExternalSources (DBs, FBs, FCs)
    /// FBD- / BRIVOBEX-structured DBs
    /// Datatypes/ Function blocks
    /// Instruction implementations.
    /// </summary>
    /// <param name="makeData">make Data of the block whose environment shall be restored</param>
    /// <param name="level">The make level</param>
    /// <returns><c>true</c> if the environment could be restored</returns>
    public bool HandleBlock(IMakeData makeData, ref MakeLevel level)
    {
      // Counter, not a flag: HandleBlock may run inside a MonitorBlocksCreation scope, and
      // creations are recorded while either is active.
      m_HandleBlockCreation++;
      // Missing is cleared up front and set again only when a library block was copied into the
      // project.
      level &= ~MakeLevel.Missing;
      ICoreObject implBlock = makeData.CoreObject;
      if (RestoreEnvironment(implBlock, ref level))
      {
        makeData.Level = level;
        CollectCreatedBlocks();
        m_HandleBlockCreation--;
        return true;
      }
      else
      {
        // A meaningful implementation cannot be established, the "missing" status should remain.
        // environment was not restorable
        CollectCreatedBlocks();
        // Both branches collect and decrement, so a failed restore still reports blocks created on
        // the way.
        m_HandleBlockCreation--;
        return false;
      }
    }

    /// <summary>
    /// Collect blocks, created during HandleBlock
    /// </summary>
    private void CollectCreatedBlocks()
    {
      if (m_CreatedBlocks.Count != 0)
      {
        // The list is swapped before iterating so creations raised while collecting land in the
        // fresh list instead of changing the one being walked.
        List<ICoreObject> revocered = m_CreatedBlocks;
        m_CreatedBlocks = new List<ICoreObject>();
        foreach (ICoreObject block in revocered)
        {
          // this method collects all recreated blocks, which were *not* part of the make in the first place. 
          // For all blocks, which are 'make' objects, the Logger service collects the messages.
          m_MakeDataCollector.CollectRecreatedBlock(block);
        }
      }
    }

    /// <summary>
    /// PostProcessing after all blocks are handled
    /// </summary>
    public void PostProcessing()
    {
      // nothing to do
    }

    /// <summary>
    /// Monitor created blocks
    /// </summary>
    /// <returns>disposable</returns>
    public IDisposable MonitorBlocksCreation()
    {
      m_HandleBlockCreation++;
      // The counter stays raised until the returned object is disposed; disposing it also ends the
      // creation subscription.
      return OnDispose.Invoke(FinishedMonitoring);
    }

    private void FinishedMonitoring()
    {
      m_HandleBlockCreation--;
      m_OfEventBroker.UnsubscribeNotification(m_CreateNotId);
    }

    /// <summary>
    /// Gets the additional created blocks by ‘HandleBlockCreation’.
    /// These blocks have to be handled later on.
    /// </summary>
    /// <returns>the additional created blocks</returns>
    public List<ICoreObject> GetAdditionalCreatedBlocks()
    {
      // Capacity is half the created count as an estimate only; the list grows as needed.
      List<ICoreObject> additionalCreatedBlocks = new List<ICoreObject>(m_CreatedBlocks.Count / 2); // Estimation 50%
      foreach (ICoreObject newUserBlock in m_CreatedBlocks)
      {
        IMakeData makeData = newUserBlock.GetAttributeSet<IMakeData>();
        // Only blocks that are not ignored and have no responsible client are returned; a block
        // that passes but is not a library element throws.
        if (!makeData.Level.Has(MakeLevel.Ignored) && !makeData.ResponsibleClient.IsNotNullOrEmpty())
        {
          if (!newUserBlock.IsLibElement())
          {
            // A created block is neither a User nor a LibElement, which is not expected. that is an error
            throw new InvalidOperationException("BlockEnvironmentRestorer: cannot handle additionally created user block " + newUserBlock.GetName());
          }
      
          additionalCreatedBlocks.Add(newUserBlock);
        }
      }

      // Reset List
      m_CreatedBlocks = new List<ICoreObject>();
      return additionalCreatedBlocks;
    }

    /// <summary>
    /// Processes element creation
    /// </summary>
    /// <param name="notificationType">Notification type, Constant, Normal, Any</param>
    /// <param name="modelChangeTypes">Model change type</param>
    /// <param name="modelChanges">Model changes used to notify objects on persistence state changes.</param>
    private void OnBlockCreated(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
    {
      // Process creation only if nested in HandleBlock
      if (m_HandleBlockCreation == 0)
      {
        // Creations outside HandleBlock or a monitoring scope are dropped, so unrelated model
        // changes are not recorded.
        return;
      }

      foreach (ObjectId changedObjInfo in modelChanges.GetChangedObjects(m_CreateNotId))
      {
        // Objects that cannot be looked up are skipped.
        ICoreObject obj = m_Context.LookupInstance(changedObjInfo);
        if (obj != null)
        {
          // Check context
          if (obj.GetTarget() == Target)
          {
            // Only blocks of this restorer's target are recorded; creations in other PLCs are
            // ignored.
            m_CreatedBlocks.Add(obj);
          }
        }
      }
    }

    /// <summary>
    /// Restores the environment
    /// </summary>
    /// <param name="block">The current block</param>
    /// <param name="level">The make level</param>
    /// <returns><c>true</c> if the environment could be restored</returns>
    private bool RestoreEnvironment(ICoreObject block, ref MakeLevel level)
    {
      // check invalidity of derives first
      if (block.HasLinks(CoreObject.IsDerivedFrom))
      {
        // Blocks derived from a library type are handed to the library service as a whole and
        // always count as restored; nothing below runs for them.
        LibService.RecreateDependencies(block);
        return true;
      }

      // now block is either 
      //     - an IEC program/FB which has no derived objects
      //     - an a block having derived objects
      // copy missing dependencies to the project
      bool success = InterfaceModelHelper.CopyMissingLibElementsToProject(block, out var allDependenciesHaveBeenCopied, true); // instructions are taken care of below.

      if (!success)
      {
        // A failed copy marks the block not assignable but restoration still goes on, so later
        // steps may still bring back other parts.
        level |= MakeLevel.IsNotAssignable;
      }

      // validate referenced program-blocks
      if (BlockCompileSupport.CheckLibraryTypeForUserBlockCalls(block.GetIECPLObject(), MakeContext))
      {
        // A block deleted by the library check is the only path that returns false, leaving the
        // Missing status in place.
        if (block.IsDeleted)
        {
          // Library element is deleted 
          // -> done, block is not re-created as FC, nor as library element directly. 
          // It is just not available.
          return false;
        }
        else
        {
          // lib block was copied to project
          level |= MakeLevel.Missing;
          success = true;
        }
      }
      else if (block.IsCodeBlockData())
      {
        //// Implementation block!
        ICodeBlock codeBlock = (ICodeBlock) block.GetIECPLObject();

        // The registration and transaction below wrap all instruction, type and DB restoration for
        // this code block.
        IIdentManager identManager = (IIdentManager) codeBlock.IdentManager;
        using (identManager.Register(IdentManagerRegisterMode.OnlyStopOnError))
        using (identManager.OpenTransaction())
        {
          bool restored = RestoreProxiesAndImplementations(identManager);
          // Restoring type operands runs even after an instruction failure, so all recoverable
          // dependencies are copied in one pass.
          success &= restored;

          // validate referenced libraryTypes 
          success &= RestoreTypeOperandDependencies(identManager);

          // validate referenced project TypeOperands
          HandleReCreationOfReferencedDbs(block, codeBlock);

          // validate external dependencies   
          if (success && !level.Has(MakeLevel.InterfaceIsNotCoupled))
          {
            // External checks stop at the first missing block kind; they are skipped when the
            // interface is already uncoupled.
            success = ExistAllExternalsOf<IDepDBBlock>(identManager) &&
                      ExistAllExternalsOf<IFCBlock>(identManager) &&
                      ExistAllExternalsOf<IFBBlock>(identManager) &&
                      ExistAllExternalsOf<IAufDBBlock>(identManager);
          }
        }
      }
      else if (!success && block.IsInstanceDB())
      {
        level |= MakeLevel.IsNotAssignable;
      }

      if (!success)
      {
        // Any failure uncouples the interface, yet the method still returns true so the block is
        // treated as handled.
        level |= MakeLevel.InterfaceIsNotCoupled;
      }

      // All dependencies for (block) are handled now, even if the basic restoration is not possible,
      // we report, that the environment was restored.
      return true;
    }

    /// <summary>
    /// Gets all referenced DBs (without instance DBs) and tries to recreate them if they have been deleted, and there still exists a corresponding LibElement.
    /// </summary>
    private void HandleReCreationOfReferencedDbs(ICoreObject block, ICodeBlock codeBlock)
    {
      (int referencedDataBlocksRecreated, List<BlockLogicError> errors) = BlockCompileSupport.RecreateReferencedButDeletedUserDB(codeBlock);

      // One summary message carries the count of data blocks recreated; zero recreated produces no
      // message.
      if (referencedDataBlocksRecreated != 0)
      {
        IFeedbackService feedbackService = codeBlock.PLC.Services.Feedback;
        IMessageCell infoCountReferencedDataBlocksRecreated = feedbackService.CreateMessageCell(c_FeedbackBlocklogic,
         BlockLogicError.CountReferencedDataBlocksRecreated.ToString(), null, new MessageCellParameters(null, new object[] { referencedDataBlocksRecreated.ToString() }));
        MakeContext.Log.RecordAdditionalMessages(block, new[] { infoCountReferencedDataBlocksRecreated });
      }

      if (errors.Any())
      {
        IFeedbackService feedbackService = codeBlock.PLC.Services.Feedback;
        foreach (BlockLogicError error in errors)
        {
          // Each error gets its own message, recorded against the block being made rather than
          // against the recreated DB.
          IMessageCell message = feedbackService.CreateMessageCell(c_FeedbackBlocklogic, error.ToString(), null, null);
          MakeContext.Log.RecordAdditionalMessages(block, new[] { message });
        }
      }
    }

    private static bool ExistAllExternalsOf<T>(IIdentManager identManager) where T : ITypeOperand
    {
      foreach (T refDBs in identManager.EnumerateIdents<T>())
      {
        IIECPLObject extBlock = refDBs.GetBlockBL();
        if (extBlock == null)
        {
          // A single missing external block is enough to fail the whole kind.
          return false;
        }
      }

      return true;
    }
    
    /// <summary>
    /// Restore instruction dependencies
    /// </summary>
    private bool RestoreProxiesAndImplementations(IIdentManager identManager)
    {
      bool success = true;
      IEnumerable<IInstruction> instructions = identManager.EnumerateIdents<IInstruction>();

      foreach (IInstructionInternal instructionInternal in instructions)
      {
        ICoreObject proxy = instructionInternal.GetLinkedLibraryProxy();
        // A proxy counted as missing when absent or only a type reference; regenerating rebuilds
        // the proxies before a second lookup.
        if (proxy == null || proxy.IsTRef)
        {
          IInstructionProxyRegenerator proxyRegenerator = identManager.GetService<IInstructionProxyRegenerator>();
          proxyRegenerator.RegenerateProxies();

          // new proxy was created: search again
          proxy = instructionInternal.GetLinkedLibraryProxy();
        }

        if (proxy == null || proxy.IsTRef)
        {
          // Proxy could not be restored, this make shall fail!
          success = false;
        }
        else
        {
          // Consecutive locations using the same implementation are handled once; only a change
          // from the previous name triggers another lookup.
          string oldImplementationName = null;
          foreach (CrossRefLocation location in instructionInternal.Locations)
          {
            IInstructionUsage usage = instructionInternal.GetInstructionUsageForLocation(location.NetId, location.UId);
            IInstructionImplementation implementation = usage.InstructionImplementation;
            IInstructionImplementationDetails details = implementation.GetImplementationDetails();
            // Details not set yet are recomputed so the original part name is available.
            if (details.Implementation == TypeOfInstructionImplementation.NotSet)
            {
              implementation.UpdateImplementationDetails();
              details = implementation.GetImplementationDetails();
            }

            // get the Name of the referenced block
            string implementationName = details.OriginalPartName;

            // Only process further if the implementation is different from the "PartName" from the instruction proxy. avoid double handling of the same implementation block
            if (oldImplementationName != implementationName && !implementationName.IsNullOrEmpty())
            {
              oldImplementationName = implementationName;
              ICoreObject part = LibService.GetPartFromPnvInstructionProxy(proxy, implementationName, Target);
              if (part == null)
              {
                // Not part of project copy from library
                string privateCompilerSelector = usage.PrivateCompilerSelector.GetPrivateCompilerSelector();
                int number = details.BlockNumber;

                // The copy result is combined, so one failed copy fails the whole instruction
                // restore.
                success &= implementation.CopyCurrentCodeBlockToTarget(implementationName, privateCompilerSelector);

                // When block number changed, restore implementation from instruction data
                if (number != usage.InstructionImplementation.GetImplementationDetails().BlockNumber)
                {
                  // If copying changed the block number, the earlier number is written back and
                  // the restore counts as failed.
                  usage.InstructionImplementation.SetImplementationDetails(details.Implementation, number, details.OriginalPartName);
                  success = false;
                }
              }
            }
          }
        }
      }

      return success;
    }

    private bool RestoreTypeOperandDependencies(IIdentManager identManager)
    {
      bool success = true;
      IEnumerable<ITypeOperand> typeOperands = identManager
        .EnumerateIdents<ITypeOperand>()
        .Where(ident => ident is IDataTypeBlock || ident is IFBTBlock);

      foreach (ITypeOperand typeOperand in typeOperands)
      {
        IIECPLObject blockBL = typeOperand.GetBlockBL();

        if (blockBL == null)
        {
          // A lost type without a valid library version cannot be copied and fails the restore.
          PlcLibElementVersionId versionId = new PlcLibElementVersionId(typeOperand.VersionGUID);

          if (versionId.IsValid)
          {
            VelvoTroLibElement libType = PlcLibrary.CopyToPlc(versionId, null);
            success &= libType != null;
          }
          else
          {
            success = false;
          }
        }
      }

      return success;
    }

    void ITestSupportBlockEnvironmentRestorer.SetCreatedBlocks(List<ICoreObject> createdBlocks)
    {
      m_CreatedBlocks = createdBlocks;
    }


  }
}
