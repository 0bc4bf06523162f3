/*
 * Checks whether a block's declaration has a root interface part and, in repair mode, rebuilds the
 * interface when it is missing. Check and Repair both first ask the service provider for the root
 * part through CheckPrivate and return Valid when one exists. Otherwise they log either a coded
 * failsafe block in a type library or a missing source part. Repair also re-initializes the
 * interface and deletes the linked interface comments. It then returns Repaired or Invalid
 * depending on whether a root part now exists, whether the block is an instance DB, and whether a
 * project conversion is active.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.RootPart
{
   internal class CheckRepairMissingRootPart
   {
      private ICheckRepairMissingRootPartServiceProvider ServiceProvider { get; }

      public CheckRepairMissingRootPart(ICheckRepairMissingRootPartServiceProvider serviceProvider)
      {
         // A null provider is rejected here, so every later ServiceProvider call can rely on it
         // being set.
         ServiceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
      }

      public RootPartState Check(IDeclaration declaration, IConsistencyLogger logger)
      {
         if (declaration == null)
         {
            throw new ArgumentNullException(nameof(declaration));
         }
         if (logger == null)
         {
            throw new ArgumentNullException(nameof(logger));
         }
         var blockCoreObject = declaration.CoreObject;
         if (CheckPrivate(blockCoreObject))
         {
            return RootPartState.Valid;
         }
         // Check only logs here and never changes the model; both branches end in Invalid.
         if (ServiceProvider.IsCodedFailsafeBlockInTypeLibrary(blockCoreObject))
         {
            logger.CodedFailsafeBlockInTypeLibrary(blockCoreObject);
         }
         else
         {
            logger.LogSourcePart();
         }
         return RootPartState.Invalid;
      }

      public RootPartState Repair(IDeclaration declaration, IConsistencyLogger logger, bool isProjectConvertActive)
      {
         if (declaration == null)
         {
            throw new ArgumentNullException(nameof(declaration));
         }
         if (logger == null)
         {
            throw new ArgumentNullException(nameof(logger));
         }

         var blockCoreObject = declaration.CoreObject;
         if (CheckPrivate(blockCoreObject))
         {
            return RootPartState.Valid;
         }
         if (ServiceProvider.IsCodedFailsafeBlockInTypeLibrary(blockCoreObject))
         {
            // Failsafe blocks in a type library are left untouched, because the method returns
            // before any initialization.
            logger.CodedFailsafeBlockInTypeLibrary(blockCoreObject);
            return RootPartState.Invalid;
         }
         
         // The cast requires every declaration that reaches this point to also implement
         // IBLBlockInterfaceInternal; otherwise an InvalidCastException is thrown.
         var blockInterface = (IBLBlockInterfaceInternal)declaration;

         // Only an instance DB without a source block takes the dedicated path. All other blocks,
         // including non-instance blocks whose source is null, go through Initialize.
         if (declaration.IsInstanceDB && declaration.SourceBlockOfIDB == null)
         {
            blockInterface.InitializeIDBWithoutValidSource();
         }
         else
         {
            blockInterface.Initialize(declaration.SourceBlockOfIDB, null);
         }

         // Runs after initialization; when no comments object is linked, the null-conditional call
         // skips the delete.
         var commentsInterface = blockCoreObject.GetLinkedObject(BlockInterfaceBaseData.InterfaceComments);
         commentsInterface?.Delete();

         // The root part is queried again after initialization. If it is still null,
         // LogInvalidIdbBlock is logged whatever the block kind, and Invalid is returned.
         var rootPart = ServiceProvider.GetRootPart(blockCoreObject);
         if (rootPart == null)
         {
            logger.LogInvalidIdbBlock();
            return RootPartState.Invalid;
         }
         if (declaration.IsInstanceDB)
         {
            // Falls back to the service provider's source block lookup; if both give null, the
            // block is logged without a source name.
            var sourceBlock = declaration.SourceBlockOfIDB ?? ServiceProvider.GetSourceBlockOfInstanceDb(blockCoreObject);
            logger.LogInitializedIdbBlock(sourceBlock?.GetName());
            return RootPartState.Repaired;
         }
         // For blocks that are not instance DBs, offsets are flagged invalid and the
         // structure-and-offsets timestamps are refreshed before the outcome is chosen.
         var makeData = blockCoreObject.GetAttributeSet<IMakeData>();
         makeData.OffsetsValid = false;
         declaration.StorageManager.UpdateTimeStamps(Timestamps.StructureAndOffsets);
         // Only an active project conversion on an MC7plus target counts as Repaired. In every
         // other case the missing source part is logged and Invalid is returned, even though the
         // initialization above has already run.
         if(isProjectConvertActive == true && declaration.PLC.Environment == Blocks.DOLExternal.TargetEnvironment.MC7plus)
         {
               return RootPartState.Repaired;
         }
         logger.LogSourcePart();
         return RootPartState.Invalid;
      }

      private bool CheckPrivate(ICoreObject blockCoreObject)
      {
         var rootPart = ServiceProvider.GetRootPart(blockCoreObject);
         return rootPart != null;
      }
   }
}
