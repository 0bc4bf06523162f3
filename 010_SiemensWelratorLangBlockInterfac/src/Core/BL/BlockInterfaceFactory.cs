/*
 * Serves as the business-logic component for block interface objects. It builds the business-logic
 * object for each core object and provides compile and environment services. It also joins the
 * object-frame hooks for deleting, copying, relinking, fingerprints and ident changes. Deletion
 * runs in two phases: OnDeleting decides for each object whether its version element goes now,
 * later or not at all, and records the pending work in fields. OnDelete uses those records and,
 * once the counter of unmatched OnDeleting calls drops back to zero, deletes the deferred version
 * elements and may sweep the library's "_TypeLib" containers. Copy support remembers the last
 * target parent and the factory of the target context, so repeated OnCanCopy calls for one paste
 * share one CopyManagerParts state.
 */
using Siemens.Automation.ObjectFrame.Filter;
namespace Siemens.Welrator.Lang.BlockInterface.Core.BL
{
  using Siemens.Welrator.Lang.PLInternal.BlockInterface;
  using Siemens.Welrator.Lang.Toolbox;
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.BusinessLogic;
  using Siemens.Automation.ObjectFrame.Meta;
  using Siemens.Automation.ObjectFrame.Extensions;
  using OOP = Siemens.Welrator.Lang.Model.OOP;
  using Siemens.Welrator.Lang.Model.Structures;
  using Siemens.Welrator.Lang.BlockInterface.Compile.OMSp;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
  using Siemens.Welrator.PlcLanguages.Utilities.FeatureToggle;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.Lang.Make;
  using Siemens.Welrator.Lang.Symbols;
  using Siemens.Welrator.Lang.Types;
  using Model = Siemens.Welrator.Lang.Model;
  using Siemens.Welrator.PlcLanguages.BlockLogic.BlockInterface;
  using Siemens.Welrator.Lang.Block.Compiler.Internal;
  using Siemens.Welrator.Lang.BlockHandling.Interfaces;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
  using Siemens.Welrator.Lang.BlockInterface.Internal;
  using Siemens.Welrator.Lang.BlockInterface.Internal.Comments;
  using Siemens.Welrator.Lang.BlockInterface.Internal.DOL;
  using Siemens.Welrator.Lang.BlockInterface.Internal.DOL.DOLImpl.BlockProperties;
  using Siemens.Welrator.Lang.BlockInterface.Internal.Xml;
  using Siemens.Welrator.Lang.CrossReference.Interfaces;
  using Siemens.Welrator.Lang.IPI.Blobs;
  using Siemens.Welrator.Lang.Platform.Interfaces.SystemAttributes;
  using Siemens.Welrator.Lang.SwTarget.Interfaces;
  using Siemens.Welrator.PlcLanguages.LanguageElementTransformation;
  using Errors = Siemens.Welrator.PlcLanguages.Utilities.Errors;
  using Siemens.Automation.Basics.Lang;
  using Siemens.Welrator.Lang.MC7plus.DataTypes.PrimitiveTypes;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
  using Siemens.Welrator.PlcLanguages.CommentsService.Model;
  using Siemens.Welrator.PlcLanguages.Fingerprints;
  using Siemens.Welrator.PlcLanguages.FingerprintsAPI;
  using Siemens.Welrator.PlcLanguages.FingerprintsAPI.Objects;
  using Siemens.Welrator.Lang.Infrastructure.DI.BlockInterface;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.DataBlockBlobs;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.ConfiguredTypes;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
  using Siemens.Automation.ObjectFrame.Notification;
  using Siemens.Welrator.Lang.Infrastructure.DI.BlockInterface.Compile;
  using Siemens.Welrator.Lang.BlockInterface.DAC;
  using Siemens.Welrator.PlcLanguages.InterfaceServices;
  using Siemens.Welrator.Lang.BlockInterface.DOL;
  using Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints;
  using Action = Siemens.Automation.ObjectFrame.Meta.Action;

  /// <summary>
  /// One instance holds the deletion and copy state, so its hook methods depend on the order in
  /// which the object frame calls them: OnDeleting before OnDelete for the same objects, OnCanCopy
  /// before OnCopy.
  /// </summary>
  internal class BlockInterfaceFactory
    : BusinessLogicDlc
      , IBlockInterfaceCompileSupport
      , IBlockInterfaceEnvironmentFactory
      , IDeletingHook
      , IDeleteHook
      , ICanCopyHook
      , IRelinkTextualReferenceHook
      , IFingerprintDataSourceFactory
      , IIdentChangeHandler
    {
        /// <summary>
        /// Created on the first GetTypeInfoContainer call and disposed and cleared in Detach.
        /// </summary>
        private TypeInfoContainer m_TypeInfoContainer;
        /// <summary>
        /// Created on the first access of DisposingBag and disposed and cleared in Detach.
        /// </summary>
        private DisposingBag<string> m_Bag;
        /// <summary>
        /// Maps an object being deleted to its interface root and the make sequence id read at
        /// OnDeleting time; CleanupUserTRef consumes each entry in OnDelete.
        /// </summary>
        private PEDictionary<ICoreObject, Tuple<ICoreObject, int>> m_VersionElementsToDeleteMap;
        /// <summary>
        /// Maps type-lib elements being deleted to actions that are held back until OnDelete has
        /// been reached for as many objects as the map has keys.
        /// </summary>
        private PEDictionary<ICoreObject, IList<System.Action>> m_TypeLibElementsDeleteMap;
        /// <summary>
        /// Counts OnDelete calls for keys of the type-lib map; it is reset to 0 when the held
        /// actions run.
        /// </summary>
        private ushort m_TypeLibElementsDeleteMapCount;
        /// <summary>
        /// Incremented by each OnDeleting call with non-null arguments and decremented by OnDelete;
        /// the deferred cleanup runs when it goes from 1 to 0.
        /// </summary>
        private ushort m_DeferredDeletePartCallCount;
        /// <summary>
        /// Version roots that the workflow handler defers during OnDeleting; they are deleted at
        /// the end of the batch unless they are already gone.
        /// </summary>
        private PEHashSet<ICoreObject> m_DeferredToDeleteParts;
        /// <summary>
        /// Set during OnDeleting when a target itself is deleted; it triggers
        /// CleanupTypeLibContainer once at the end of the batch.
        /// </summary>
        private bool m_CleanupTypeLibContainer;
        /// <summary>
        /// Copy/paste state passed by ref to CopyManagerParts; OnCanCopy may reach it on another
        /// factory instance through m_TargetBlockInterfaceFactory.
        /// </summary>
        private CopyManagerParts m_CopyManagerParts;
        /// <summary>
        /// Last target parent seen by OnCanCopy, used to recognize repeated calls for the same
        /// paste.
        /// </summary>
        private ICoreObject m_TargetParent;
        /// <summary>
        /// Factory whose m_CopyManagerParts collects the copy state: this instance when source and
        /// target share a context, otherwise the factory of the target context.
        /// </summary>
        private BlockInterfaceFactory m_TargetBlockInterfaceFactory;

        #region IBlockInterfaceCompileSupport Members

        /// <summary>
        /// Validates both arguments, but blocksToDelete is not used further. Only for a complete
        /// software upload does it delete every child of the target's part container in one
        /// DeleteObjects call.
        /// </summary>
        void IBlockInterfaceCompileSupport.PrepareUpload(ICoreObject target
          , IList<ICoreObject> blocksToDelete
          , bool uploadSwComplete)
        {
          if (target is null)
            throw new ArgumentNullException("target");
          if (blocksToDelete is null)
            throw new ArgumentNullException("blocksToDelete");

          if (uploadSwComplete)
          {
            var partContainer = target.GetPartContainer();

            ICoreObject[] allObjects;

            // Empty links are allowed, so an empty container gives an empty array. The collection
            // is copied into an array before it is disposed, so the deletion works on a stable
            // snapshot.
            using (var allObjectsCoreCollection = partContainer.GetLinkedObjects(CoreObject.Children, GetLinkedObjectsFlags.EmptyLinksOK))
            {
              allObjects = allObjectsCoreCollection.ToArray();
            }

            target.Context.DeleteObjects(allObjects);
          }
        }

        /// <override><<BlockInterface.BlockInterfaceCompileSupport.EnableStorageLifeTimeCache>></override>
        IDisposable IBlockInterfaceCompileSupport.EnableStorageLifeTimeCache(bool insideOFTransaction)
        {
          // If the cache cannot be set up, a no-op disposable is returned, so callers can always
          // wrap the result in a using block.
          if (!DeclarationStorage.SetupCache(false))
            return OnDispose.DoNothing();

          // Disposing the result resets the cache; inside a transaction it also releases the
          // transaction requirement taken here.
          var result = OnDispose.Invoke(DeclarationStorage.ResetCache);
          if (insideOFTransaction)
            result = result.AndThenDispose(BlockInterfaceContext.RequireTransaction());
          return result;
        }

        /// <summary>
        /// The caller must dispose the returned handle to end the transaction requirement.
        /// </summary>
        public IDisposable EnableInterfaceCompile()
        {
          return BlockInterfaceContext.RequireTransaction();
        }

        /// <override><<BlockInterface.BlockInterfaceCompileSupport.GetTypeInfoContainer>></override>
        object IBlockInterfaceCompileSupport.GetTypeInfoContainer(out string errorCode)
        {
          // The error code stays empty when a container is already cached. If Create returns null,
          // nothing is cached and the next call tries again.
          errorCode = string.Empty;
          return m_TypeInfoContainer ?? (m_TypeInfoContainer = TypeInfoContainer.Create(out errorCode));
        }

        #endregion

        public DisposingBag<string> DisposingBag
        {
          get
          {
            // Created lazily; after Detach a new bag is built on the next access.
            return m_Bag ?? (m_Bag = new DisposingBag<string>());
          }
        }

        /// <override><<BL.BusinessLogicDlc.Detach()>></override>
        protected override void Detach()
        {
          // Both resources are cleared after disposal, so the lazy getters build new ones if the
          // component is used again.
          if (null != m_TypeInfoContainer)
          {
            m_TypeInfoContainer.Dispose();
            m_TypeInfoContainer = null;
          }

          if (null != m_Bag)
          {
            m_Bag.Dispose();
            m_Bag = null;
          }
        }

        #region IBLockInterfaceEnvironmentFactory Members

        /// <summary>
        /// Create an environment session for the block interface as a data access component (DAC).
        /// It allows to fill runtime data structures based on the data stored in the persistent
        /// interface model. This process is independent of compilation and does not require initialized
        /// environments for compilers etc.
        /// The client has to call Dispose at the end.
        /// </summary>
        /// <returns>the environment session</returns>
        IBlockInterfaceEnvironmentSession IBlockInterfaceEnvironmentFactory.CreateBlockInterfaceEnvironmentSession()
        {
          // The services are created for this session only; the collector wraps the data receiver,
          // and the caller disposes the returned session.
          var (dataReceiver, factoryShell) = BlockInterfaceEnvironmentBootstrap.CreateBlockInterfaceServices();
          var dataCollector = new BlockInterfaceDataCollector(dataReceiver);
          return new BlockInterfaceEnvironment(factoryShell, dataCollector);
        }

        /// <summary>
        /// Create an internal data block blob optimized element blob generator
        /// The caller is responsible to dispose everything returned from the
        /// generator (if client do not dispose the generator itself explicitly)
        /// </summary>
        /// <returns>the data block blob generator</returns>
        IDataBlockBlobGenerator IBlockInterfaceEnvironmentFactory.CreateDataBlockBlobGenerator()
        {
          return BlockInterfaceCompileBootstrap.CreateDataBlockBlobGenerator();
        }

        /// <summary>
        /// Create a structure which provides the configured types for the declaration
        /// </summary>.
        /// <returns>the configured types generator session</returns>
        IConfiguredTypesGeneratorSession IBlockInterfaceEnvironmentFactory.CreateConfiguredTypesGeneratorSession()
        {
          return BlockInterfaceCompileBootstrap.CreateConfiguredTypesGeneratorSession();
        }
        #endregion

        /// <summary>
        /// Runs the environment check once, before the first use of the type.
        /// </summary>
        static BlockInterfaceFactory()
        {
          CheckEnvironment.Check();
        }

        #region BL Load/Create

        /// <override><<BL.BusinessLogicDlc.CreateBusinessLogicObject(ICoreObject, Int32)>></override>
        protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
          // This is an exact type match, so derived types of InterfaceVersionRootData take the
          // Declaration path below.
          if (coreObject.IsExactTypeOf(InterfaceVersionRootData.TypeId))
          {
            return XmlPartRoot.CreateShadowBL(coreObject);
          }

          return new Declaration(coreObject, DeclarationServiceProvider.Instance, false);
        }

        #endregion

        #region VE management


        void IBlockInterfaceCompileSupport.ReleaseVersionElement(ICoreObject versionElement)
        {
          // Only checks the argument; the release work is done by the workflow handler singleton.
          if (ReferenceEquals(null, versionElement))
            throw new ArgumentNullException("versionElement");

          VersionElementWorkflowHandler.Instance.ReleaseVersionElement(versionElement);
        }

        #endregion

        #region Deletion

        /// <override><<BL.IDeletingHook.OnDeleting(ICoreObject, IDeleteContext)>></override>
        void IDeletingHook.OnDeleting(ICoreObject objectToDelete, IDeleteContext deleteContext)
        {
          // Null arguments are ignored without incrementing the counter, so OnDelete must not
          // expect a matching decrement for them.
          if (((null == objectToDelete) || (null == deleteContext)))
          {
            return;
          }

          // Counted before every early return below, so each OnDeleting call that passes the null
          // check is paired with one decrement in OnDelete.
          ++m_DeferredDeletePartCallCount;
          // An object without a target is treated as a library element.
          var target = objectToDelete.GetTarget();
          if (null == target)
          {
            OnDeletingLibElement(objectToDelete, deleteContext);
            return;
          }
          // When the target itself is deleted, a target outside the library environment only
          // schedules the type-lib sweep. A target inside master copies is first checked for
          // consistency. Other library targets fall through to the version element handling.
          if (deleteContext.IsDeleteObject(target))
          {
            if (false == target.IsInsideLibaryEnvironment())
            {
              m_CleanupTypeLibContainer = true; //clean up the LibraryBlockInterfaceContainer
              return;
            }

            if (target.IsInsideMasterCopies())
            {
              CheckDeletingPartsInMasterCopy(objectToDelete);
              m_CleanupTypeLibContainer = true; //clean up the LibraryBlockInterfaceContainer
              return;
            }
          }

          // Without a user root part the object is handled like a library element, which works
          // from its current library interface instead.
          var userRootPart = objectToDelete.GetUserRootPart();
          if (null == userRootPart)
          {
            OnDeletingLibElement(objectToDelete, deleteContext);
            return;
          }

          // The make sequence is updated before any early return below, so it happens whatever
          // happens to the version element.
          MakeUtilities.UpdateSequenceOnDeleting(objectToDelete);

          if (deleteContext.IsDeleteObject(userRootPart))
          {
            // The block's interface will also be deleted in a "cascade" due to hierarchical ownership
            // So we don't need to delete it explicitly
            return;
          }

          // A root still linked to its block is not deleted here: the object is registered so
          // OnDelete can decide. During a library comparison the copy manager is also told about
          // the deleted block.
          if (userRootPart.HasLinks(InterfaceVersionRootData.VersionElementToBlock))
          {
            RegisterForCleanupInDeletedHook(objectToDelete, userRootPart);

            var libraryRootPart = objectToDelete.GetLibraryRootPart();
            if (libraryRootPart is object && libraryRootPart.GetRootContext().Has(InterfaceContext.LibraryComparisonIsRunning))
            {
              CopyManagerParts.OnDeletingBlock(objectToDelete, ref m_CopyManagerParts, true);
            }

            return;
          }

          if (userRootPart.HasLinks(InterfaceVersionRootData.UsedByVersions))
          {
            return;
            // if some block version (version is != version element) uses the root, don't delete the version element
            // because that will be done when otherwise the version root would be deleted as well (deletion order problems)
          }

          // Created lazily; OnDelete sets it back to null after it has drained it.
          if (null == m_DeferredToDeleteParts)
          {
            m_DeferredToDeleteParts = new PEHashSet<ICoreObject>();
          }

          // Passing the set lets the workflow handler defer deletions, which OnDelete carries out
          // once the whole batch has been processed.
          VersionElementWorkflowHandler.Instance.DeleteVersionElement(userRootPart, m_DeferredToDeleteParts);

          // Data blocks can share a snapshot offsets object, which is cleaned up only if it is not
          // being deleted and no block or library block uses it.
          if (objectToDelete.IsTypeOf(Model.Blocks.DataBlockData.FullName))
          {
            var shadows = objectToDelete.GetLinkedObject(Model.Blocks.DataBlockData.SnapshotData);
            var snapshotOffsets = shadows?.GetLinkedObject(SnapshotData.ProvidingOffsets);
            if (snapshotOffsets != null && !snapshotOffsets.IsDeleting
              && !snapshotOffsets.HasLinks(InterfaceVersionRootData.UsedByBlock)
              && !snapshotOffsets.HasLinks(InterfaceVersionRootData.UsedByLibraryBlocks))
            {
              // With more than one snapshot user only this link is removed. For example, a count
              // of 2 removes the link, and a count of 1 registers the offsets object so OnDelete
              // deletes it.
              if (snapshotOffsets.GetLinkCount(InterfaceVersionRootData.UsedBySnapshotData) > 1)
              {
                shadows.RemoveLinks(SnapshotData.ProvidingOffsets);
              }
              else
              {
                RegisterForCleanupInDeletedHook(objectToDelete, snapshotOffsets);
              }
            }
          }
        }

        /// <override><<BL.IDeleteHook.OnDelete(ICoreObject, IDeleteContext)>></override>
        void IDeleteHook.OnDelete(ICoreObject deletedObject, IDeleteContext deleteContext)
        {
          if (null == deletedObject)
          {
            throw new ArgumentNullException("deletedObject");
          }
          if (null == deleteContext)
          {
            throw new ArgumentNullException("deleteContext");
          }

          // Deferred type-lib deletions are handled first. When they take the object, the user
          // reference cleanup and the counter decrement below are skipped.
          if (HandleTypeLibElementDeleted(deletedObject))
          {
            return;
          }

          CleanupUserTRef(deletedObject);

          // The positive-count check keeps the unsigned counter from wrapping below zero when
          // OnDelete arrives without a counted OnDeleting call.
          if (0 < m_DeferredDeletePartCallCount)
          {
            // Only the call that brings the counter to zero runs the deferred work, after all
            // blocks of the batch are deleted.
            if (0 == --m_DeferredDeletePartCallCount)
            {
              //Cleanup typeLibContainer. We have to do this after all blocks are deleted
              if (null != m_DeferredToDeleteParts)
              {
                foreach (var elem in m_DeferredToDeleteParts)
                {
                  // Elements may already have been removed by cascading deletes in the same batch,
                  // so they are skipped.
                  if (!elem.IsDeleted)
                  {
                    VersionElementWorkflowHandler.Instance.DeleteVersionElement(elem, null);
                  }
                }

                m_DeferredToDeleteParts = null;
              }

              if (m_CleanupTypeLibContainer)
              {
                // The flag is cleared before the sweep, so the next batch starts with it off.
                m_CleanupTypeLibContainer = false;
                CleanupTypeLibContainer(deletedObject.Context);
              }
            }
          }
        }

        /// <summary>
        /// Goes through the block interface containers of the library root and sweeps only those
        /// whose name contains "_TypeLib". The query is built once on the first match and reused
        /// for the others. It selects parts that no version uses; exact InterfacePartData matches
        /// are deleted, and other matches only when no library block uses them.
        /// </summary>
        private static void CleanupTypeLibContainer(ICoreContext context)
        {
          IQueryExpression queryExpression = null;
          var libraryRootContainer = context.GetLibraryRootContainer();
          var libraryRootContext = libraryRootContainer.Context;
          foreach (var container in libraryRootContainer.EnumerateLinkedObjects(LibraryBlockInterfaceRootContainer.BlockInterfaceContainer))
          {
            if (container.GetName().Contains("_TypeLib"))
            {
              if (null == queryExpression)
              {
                const string query = "USING Siemens.Automation.ObjectFrame "
                  + " USING Siemens.Simatic.Lang.Model.Blocks "
                  + "USING Siemens.Simatic.Lang.Model.Idents "
                  + "USING Siemens.Simatic.Lang.Model.Structures "
                  + "USING Siemens.Simatic.Lang.Model.OOP "
                  + "SELECT part.OBJECTS FROM OBJECTS(LibraryBlockInterfaceContainer) container, container->InterfaceParts<InterfacePartData> part WHERE NOT HASLINKS(part, UsedByVersions)";

                queryExpression = libraryRootContext.CreateQuery(query);
              }

              // A new set for each container, so each DeleteObjects call gets only that
              // container's unused elements.
              var elementsToDelete = new PEHashSet<ICoreObject>();
              foreach (var elem in container.RunQuery(queryExpression))
              {
                //deleting elements with no objects pointing to it
                if (elem.IsExactTypeOf(InterfacePartData.TypeId))
                {
                  //Cleanup usedParts only if no version element is referencing it
                  elementsToDelete.Add(elem);
                }
                else if (!elem.HasLinks(InterfaceVersionRootData.UsedByLibraryBlocks))
                {
                  elementsToDelete.Add(elem);
                }
              }
              //cleaning up always container would cause many unnecessary database round trips, if no unused object is found
              libraryRootContext.DeleteObjects(elementsToDelete.ToArray());
            }
          }
        }

        /// <summary>
        /// Register the objectToDelete for executing of VE cleanup in hook IDeleteHook.OnDelete
        /// </summary>
        /// <param name="objectToDelete">The to delete version to be deleted</param>
        /// <param name="root">Must always be the BlockInterfaceRoot, i.e. InterfaceVersionRootData or ConfiguredTypesRootData
        /// ElementParts must never be passed</param>
        private void RegisterForCleanupInDeletedHook(ICoreObject objectToDelete, ICoreObject root)
        {
          // Created lazily; registering the same object again replaces its earlier entry.
          if (null == m_VersionElementsToDeleteMap)
          {
            m_VersionElementsToDeleteMap = new PEDictionary<ICoreObject, Tuple<ICoreObject, int>>();
          }

          // The make sequence id is read now because it is needed in OnDelete, after the object is
          // gone.
          m_VersionElementsToDeleteMap[objectToDelete] = Misc.MakeTuple(root, MakeUtilities.GetMakeSeqID(objectToDelete));
        }

        /// <summary>
        /// Runs for each deleted object registered in OnDeleting. If other versions still use the
        /// root, the saved make sequence id is stored on it as the "MakeSeqId" expando attribute
        /// and the root is kept. An already deleted root is left alone; otherwise the root is
        /// deleted at once.
        /// </summary>
        private void CleanupUserTRef(ICoreObject deletedObject)
        {
          var tuple = TryRetrieveElement(deletedObject);
          if (null == tuple)
          {
            return;
          }

          var versionElement = tuple.Item1;
          if (versionElement.HasLinks(InterfaceVersionRootData.UsedByVersions))
          {
            versionElement.SetExpandoAttribute("MakeSeqId", tuple.Item2);
            return;
          }

          if (versionElement.IsDeleted)
          {
            return;
          }

          VersionElementWorkflowHandler.Instance.DeleteVersionElement(versionElement, null);
        }

        /// <summary>
        /// Returns true when the object belongs to the held-back type-lib deletions. Example: with
        /// 3 keys, the first two calls count to 1 and 2 and return true. The third call reaches 3,
        /// clears the map and the count, and runs every list of actions.
        /// </summary>
        private bool HandleTypeLibElementDeleted(ICoreObject deletedObject)
        {
          if (null == m_TypeLibElementsDeleteMap)
          {
            return false;
          }

          if (false == m_TypeLibElementsDeleteMap.ContainsKey(deletedObject))
          {
            return false;
          }

          ++m_TypeLibElementsDeleteMapCount;

          if (m_TypeLibElementsDeleteMapCount < m_TypeLibElementsDeleteMap.Count)
          {
            return true; // keep deletion back until all typeLibElements are deleted
          }

          // The values are taken and the field is cleared before the actions run, so OnDelete
          // calls raised by an action find no map.
          var actions = m_TypeLibElementsDeleteMap.Values;
          m_TypeLibElementsDeleteMap = null;
          m_TypeLibElementsDeleteMapCount = 0;
          foreach (var actionList in actions)
          {
            foreach (var action in actionList)
            {
              action();
            }
          }
          return true;
        }

        /// <summary>
        /// Removes and returns the entry for the object; when the last entry is taken, the whole
        /// map is dropped, so an empty map never stays allocated.
        /// </summary>
        private Tuple<ICoreObject, int> TryRetrieveElement(ICoreObject deletedObject)
        {
          if (null == m_VersionElementsToDeleteMap)
          {
            return null;
          }

          if (!m_VersionElementsToDeleteMap.TryGetValue(deletedObject, out Tuple<ICoreObject, int> result))
          {
            return null;
          }

          if (1 == m_VersionElementsToDeleteMap.Count)
          {
            m_VersionElementsToDeleteMap = null;
          }
          else
          {
            m_VersionElementsToDeleteMap.Remove(deletedObject);
          }

          return result;
        }

        /// <summary>
        /// Checks the user root part and every part it uses; a missing root means there is nothing
        /// to check.
        /// </summary>
        private static void CheckDeletingPartsInMasterCopy(ICoreObject objectToDelete)
        {
          var userRootPart = objectToDelete.GetUserRootPart();
          if (null == userRootPart)
          {
            return;
          }
          CheckUsingPartsAreDeleted(userRootPart);
          foreach (var usedPart in userRootPart.EnumerateLinkedObjects(InterfaceVersionRootData.UsedParts))
          {
            CheckUsingPartsAreDeleted(usedPart);
          }
        }

        /// <summary>
        /// Checks only parts that are being deleted, and throws if any user of the part survives.
        /// Every part is checked against UsedByVersions; interface version roots are also checked
        /// against library block users and the owning block.
        /// </summary>
        private static void CheckUsingPartsAreDeleted(ICoreObject part)
        {
          if ((null == part) || (false == part.IsDeleting))
          {
            return;
          }

          foreach (var userVersion in part.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions))
          {
            if ((null != userVersion) && (false == userVersion.IsDeleting))
            {
              throw new BlockInterfaceException(string.Format("MasterCopy inconsistency: deleting part '{0}[{1}]' which is still in use by '{2}[{3}]'"
                , part.GetName(), part.Id, userVersion.GetName(), userVersion.Id));
            }
          }

          if (false == part.IsExactTypeOf(InterfaceVersionRootData.TypeId))
          {
            return;
          }

          foreach (var libVersion in part.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks))
          {
            if ((null != libVersion) && (false == libVersion.IsDeleting))
            {
              throw new BlockInterfaceException(string.Format("MasterCopy inconsistency: deleting part '{0}[{1}]' which is still in use by '{2}[{3}]'"
                , part.GetName(), part.Id, libVersion.GetName(), libVersion.Id));
            }
          }

          foreach (var major in part.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByBlock))
          {
            if ((null != major) && (false == major.IsDeleting))
            {
              throw new BlockInterfaceException(string.Format("MasterCopy inconsistency: deleting part '{0}[{1}]' which is still in use by '{2}[{3}]'"
                , part.GetName(), part.Id, major.GetName(), major.Id));
            }
          }
        }

        /// <summary>
        /// Handles an object that has no target or no user root part. It works from the object's
        /// current library interface, which it deletes only when no surviving user needs it.
        /// </summary>
        private void OnDeletingLibElement(ICoreObject objectToDelete, IDeleteContext deleteContext)
        {
          var currentLibraryVersion = objectToDelete.GetLinkedObject(BlockInterfaceBaseData.CurrentLibraryInterface);
          if (currentLibraryVersion is null)
          {
            // Without a library interface there is nothing to delete; only the copy manager is
            // told, with false instead of the comparison flag.
            CopyManagerParts.OnDeletingBlock(objectToDelete, ref m_CopyManagerParts, false);
            return;
          }

          if (deleteContext.IsDeleteObject(currentLibraryVersion))
          {
            // The block's interface will also be deleted in a "cascade" due to hierarchical ownership
            // So we don't need to delete it explicitly
            return;
          }

          // During a library comparison the copy manager is told first. If any version using the
          // interface survives, the type-lib actions from ModelHelper are parked under the deleted
          // object, and the method then goes on to the library block check below.
          if (currentLibraryVersion.GetRootContext().Has(InterfaceContext.LibraryComparisonIsRunning))
          {
            CopyManagerParts.OnDeletingBlock(objectToDelete, ref m_CopyManagerParts, true);
            using (var usedVersions = currentLibraryVersion.GetLinkedObjects(InterfaceVersionRootData.UsedByVersions, GetLinkedObjectsFlags.EmptyLinksOK))
            {
              if (usedVersions.Cast<ICoreObject>().Any(co => false == deleteContext.IsDeleteObject(co)))
              {
                // Under unit tests the method returns here, so no type-lib actions are collected
                // and the version element is not deleted.
                if (BlockInterfaceContext.NUnitTest)
                {
                  // return because we don't want to test this strange behavior during block copy / paste
                  return;
                }
                var typeLibManagementActions = ModelHelper.OnDeletingTypeLibElement(objectToDelete, currentLibraryVersion, usedVersions, deleteContext);
                if (null != typeLibManagementActions)
                {
                  if (null == m_TypeLibElementsDeleteMap)
                  {
                    m_TypeLibElementsDeleteMap = new PEDictionary<ICoreObject, IList<System.Action>>();
                  }
                  m_TypeLibElementsDeleteMap.Add(objectToDelete, typeLibManagementActions);
                }
              }
            }
          }
          else
          {
            // Outside a comparison, a surviving version user means the version element must stay,
            // so the method returns.
            using (var usedVersions = currentLibraryVersion.GetLinkedObjects(InterfaceVersionRootData.UsedByVersions, GetLinkedObjectsFlags.EmptyLinksOK))
            {
              if (usedVersions.Cast<ICoreObject>().Any(co => false == deleteContext.IsDeleteObject(co)))
              {
                return; // VE was used by major and typelib at the same time - something really strange is going on
              }
            }
          }

          // A single library block user does not stop the deletion. For example, two users with
          // one surviving keep the element, while one user, or two users that are both being
          // deleted, lead to its deletion.
          using (var usedByLibraryBlocks = currentLibraryVersion.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks, GetLinkedObjectsFlags.EmptyLinksOK))
          {
            if ((1 < usedByLibraryBlocks.Count) && usedByLibraryBlocks.Cast<ICoreObject>().Any(co => false == deleteContext.IsDeleteObject(co)))
            {
              return;
            }
          }

          // Deleted at once, without deferral, since a null set is passed.
          VersionElementWorkflowHandler.Instance.DeleteVersionElement(currentLibraryVersion, null);
        }

        #endregion

        #region Copy&Paste

        /// <override><<BlockInterface.BlockInterfaceCompileSupport.OnCopy>></override>
        void IBlockInterfaceCompileSupport.OnCopy(Action action
          , ICoreObject sourceObject, ICoreObject targetObject
          , ICopyContext copyContext)
        {
          // Uses this instance's copy state, which OnCanCopy may have filled on this factory as
          // the target factory.
          CopyManagerParts.OnCopy(action, sourceObject, targetObject, copyContext, ref m_CopyManagerParts);
        }

        /// <summary>
        /// Always allows the copy; its job is to prepare the copy state on the factory of the
        /// target context.
        /// </summary>
        bool ICanCopyHook.OnCanCopy(Action action, ICoreObject sourceObject, ICoreObject targetParent, ICopyContext copyContext)
        {
          if (null == sourceObject)
          {
            throw new ArgumentNullException("sourceObject");
          }

          if (null == targetParent)
          {
            throw new ArgumentNullException("targetParent");
          }

          if (null == copyContext)
          {
            throw new ArgumentNullException("copyContext");
          }

          // Repeated calls with the same parent reuse the factory chosen before.
          if (ReferenceEquals(m_TargetParent, targetParent))
          {
            //targetParent may be detached => take over OnCanCopy from previous call; m_CopyManagerArts might be used/reset later.
          }
          else
          {
            m_TargetParent = targetParent;
            // A different context means the target's own component owns the copy state. The cast
            // assumes the common service of the target parent is a BlockInterfaceFactory.
            m_TargetBlockInterfaceFactory =
              ReferenceEquals(sourceObject.Context, targetParent.Context) ?
              this : (BlockInterfaceFactory)targetParent.GetCommonService<IBlockInterfaceCompileSupport>();
          }

          if (copyContext.IsCalledFromUpdateUICommand())
          {
            // The copy command is not originated from a paste request but from LibraryUpdateCommand or 
            // BlockUpdateCommand. 
            // Reset the internal structure for copy and paste to get rid of unfinished paste requests.
            m_TargetBlockInterfaceFactory.m_CopyManagerParts = null;
          }
          else
          {
            // Adds this source to the target factory's pending copy state, which OnCopy later
            // uses.
            CopyManagerParts.OnCanCopy(sourceObject, targetParent, copyContext, ref m_TargetBlockInterfaceFactory.m_CopyManagerParts);
          }

          return true;
        }

        /// <summary>
        /// Acts only on the TypeLibElementUsedByVersions relation and only when the closing block
        /// appears in the depRoot's referenced blocks; otherwise it returns true. In that case it
        /// returns false, whether or not a block uses the root.
        /// </summary>
        bool IRelinkTextualReferenceHook.OnRelinkTextualReference(ICoreObject tRef, ICoreObject closingBlock, ICoreObject depRoot, RelationId relation)
        {
          if (null == tRef)    
          {
            throw new ArgumentNullException("tRef");
          }

          if (null == closingBlock)
          {
            throw new ArgumentNullException("closingBlock");
          }

          if (null == depRoot)
          {
            throw new ArgumentNullException("depRoot");
          }

          if (BlockInterfaceBaseData.TypeLibElementUsedByVersions != relation)
          {
            return true;
          }
          using (var referencedBlocks = depRoot.GetReferencedBlocks())
          {
            if (false == referencedBlocks.Contains(closingBlock))
            {
              return true;
            }

            var major = depRoot.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
            if (major is object)
            {
              // The index is looked up before the swap, so the type references are merged for the
              // same position that tRef then takes.
              var index = referencedBlocks.IndexOf(closingBlock);
              Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(major).RootPart.ExternalTypeReferenceManager.MergeReferencedTypes(index, closingBlock);
              referencedBlocks[index] = tRef; //keep order of relation set - it might be relevant for fingerprint
            }
          }
          return false;
        }

        #endregion

        #region Fingerprint
        /// <summary>
        /// Checks the context and that the raw object is a core object, then resolves its
        /// declaration. When no declaration exists, the exception tells apart objects that are not
        /// IECPL objects. The interface and user library interface fingerprints are chosen by the
        /// context id; all others are chosen by the configuration levels.
        /// </summary>
        IFingerprintDataSource IFingerprintDataSourceFactory.CreateDataSource(ConfigurationData configurationData,
          IFingerprintComputationContext computationContext)
        {
          if (computationContext is null)
            throw new ArgumentNullException("computationContext");
          if (!(configurationData.RawObject is ICoreObject theObject))
            throw new ArgumentException("unsupported RawObject", "configurationData");

          var decl = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(theObject);
          if (decl is null)
          {
            if (theObject.GetIECPLObject() is null)
              throw new ArgumentException("not an IECPL object: " + theObject.GetName(), "configurationData");
            throw new ArgumentException(string.Format("could not get Declaration: {0}  (isDeleted={1})", theObject.GetName(), theObject.IsDeleted), "configurationData");
          }

          if (computationContext.FingerprintId == FingerprintId.Interface)
          {
            return new InterfaceDataProvider(decl);
          }
          else if (computationContext.FingerprintId == FingerprintId.UserLibraryInterface)
          {
            return new UserLibraryInterfaceDataProvider(decl);
          }

          var dataSource = GetFingerprintByConfigurationData(decl, configurationData);
          if (null == dataSource)
            throw new ArgumentException("false fingerprint");

          return dataSource;
        }

        /// <summary>
        /// Maps configuration levels to a provider. For example, SubLevel "Interface" with Root
        /// "Runtime" and DetailsLevel "ValueBlob" gives the value blob provider, and Root
        /// "Comments" gives the comment provider for any details level. Any other combination
        /// returns null, which the caller turns into an exception.
        /// </summary>
        private static IFingerprintDataSource GetFingerprintByConfigurationData(IDeclaration decl, ConfigurationData configurationData)
        {
          var levels = configurationData.Levels;
          if (levels.SubLevel == "Interface")
          {
            switch (levels.Root)
            {
              case "Runtime":
                switch (levels.DetailsLevel)
                {
                  case "ValueBlob":
                    return new ValueBlobDataProvider(decl);
                  case "ConfiguredTypes":
                    return new ConfiguredTypesDataProvider(decl);
                }
                break;
              case "Comments":
                return new CommentDataProvider(decl);

            }
          }

          return null;
        }

        #endregion

        #region Ident Manager

        /// <summary>
        /// Reacts only to the end of block or ident imports; all other notification types are
        /// ignored.
        /// </summary>
        void IIdentChangeHandler.HandleIdentChanges(NotificationType notificationType, IIdentChangeCollection identChanges)
        {
          switch (notificationType)
          {
            case NotificationType.ImportBlocksFinish:
            case NotificationType.ImportIdentsFinish:
              {
                var targetInterface = identChanges.IdentManager.ExternalContext.ContextObject;
                var decl = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(targetInterface);
                // The idents are adapted only when the declaration is marked to overwrite idents;
                // the collected changes are wrapped as a merge map for the storage manager.
                if (decl != null && ((IDeclarationBuilder)decl).Has(InterfaceState.OverwriteIdents))
                {
                  var identsMap = new IdentsMergesFromIdentChangeHandler(identChanges);
                  ((IStorageManagerBase)decl.StorageManager).AdaptIdents(identsMap);
                }
                break;
              }
          }
        }
        #endregion
    }
}
