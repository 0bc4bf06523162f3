/*
 * Answers cross-reference questions about which program objects use a given block, instruction
 * proxy, tag, constant or data block. It walks the relations that link the used object to ident
 * containers or per-access records, then climbs parent links to the using object. Most public
 * methods check the argument and its core type first, then search two link paths in turn: ident
 * containers first, then the per-access records. The tag queries filtered by access kind also open
 * an ident manager for each using block, either from a shared cache context or registered
 * read-only for that block alone, and read each simple access's locations. A separate event helper
 * maps a changed ident link back to the object that owns the ident.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.XRef.BL;
using Siemens.Automation.XRef.Extensions;
using Siemens.Welrator.CrossReference.DOL;
using Siemens.Welrator.Lang.Block.DOL;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Errorcodes.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox.Basics.Interfaces;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.IdentManager.Basics;
using Siemens.Welrator.PlcLanguages.BrivobexMultiplexer;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interfaces;
using System.Collections.Concurrent;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage {
  /// <summary>
  /// Has no fields, so each call depends only on its arguments and the object model. The methods
  /// that use yield run lazily, so their argument checks throw on the first MoveNext, not when the
  /// method is called.
  /// </summary>
  internal sealed class IdentManagerProgramXRefImpl : DOLInternal.DependencyStructures.IIdentManagerProgramXRef {
    #region Implementation of IIdentManagerProgramXRef

    /// <summary>
    /// Yields the object reached through the inverse link of each ident container whose
    /// type-operand relation points at this block. Results are not deduplicated, so a user linked
    /// through several containers appears once per container.
    /// </summary>
    public IEnumerable<ICoreObject> DetermineUsagesOfBlock(ICoreObject sourceCoreObject) {
      if(null == sourceCoreObject) {
        throw new ArgumentNullException("sourceCoreObject");
      }

      ValidateThatSourceCoreObjectIsOfType(sourceCoreObject, typeof(Siemens.Automation.DomainModel.SWObjectData));

      foreach(var InRelation in sourceCoreObject.EnumerateLinkedObjects(IdentContainerData.InRelations.SWObjectData2TypeOperandIdentContainerData)) {
        var usage = InRelation.GetLinkedObject(IdentContainerData.IdentContainerInverse);

        yield return usage;
      }
    }

    /// <summary>
    /// Same walk as DetermineUsagesOfBlock, but over the relation from ident containers to
    /// instruction proxies.
    /// </summary>
    public IEnumerable<ICoreObject> DetermineUsagesOfInstructionProxy(ICoreObject sourceCoreObject) {
      if (null == sourceCoreObject) {
        throw new ArgumentNullException("sourceCoreObject");
      }
      ValidateThatSourceCoreObjectIsOfType(sourceCoreObject, typeof(IECPLInstructionProxyData));

      foreach (ICoreObject InRelation in sourceCoreObject.EnumerateLinkedObjects(IdentContainerData.InRelations.InstructionToInstrProxyInverse)) {
        ICoreObject usage = InRelation.GetLinkedObject(IdentContainerData.IdentContainerInverse);

        yield return usage;
      }
    }

    /// <summary>
    /// Checks the object against TagData, the same type the tag queries use, and then follows the
    /// global-constant ident-container relation.
    /// </summary>
    public IEnumerable<ICoreObject> DetermineUsagesOfPlcTagConstant(ICoreObject sourceCoreObject) {
      if(null == sourceCoreObject) {
        throw new ArgumentNullException("sourceCoreObject");
      }

      var neededType = typeof(Siemens.Automation.DomainModel.TagData);
      ValidateThatSourceCoreObjectIsOfType(sourceCoreObject, neededType);

      foreach(var InRelation in sourceCoreObject.EnumerateLinkedObjects(IdentContainerData.InRelations.TagData2GlobalConstIdentContainerData)) {
        var usage = InRelation.GetLinkedObject(IdentContainerData.IdentContainerInverse);

        yield return usage;
      }
    }

    /// <summary>
    /// Finds hosts by two routes: an ident container that references the tag directly, whose parent
    /// is the host, and a simple-access record, whose parent is an ident container whose own parent
    /// is the host. Hosts from the first route are remembered so that the second route skips them.
    /// </summary>
    public IEnumerable<ICoreObject> DetermineUsagesOfPlcTag(ICoreObject sourceCoreObject) {
      if(null == sourceCoreObject) {
        throw new ArgumentNullException("sourceCoreObject");
      }

      var neededType = typeof(Siemens.Automation.DomainModel.TagData);
      ValidateThatSourceCoreObjectIsOfType(sourceCoreObject, neededType);

      var alreadyDeliveredUsages = new Siemens.Automation.Basics.Collections.Generic.PEHashSet<ICoreObject>();

      foreach(var InRelation in sourceCoreObject.EnumerateLinkedObjects(IdentContainerData.InRelations.TagData2SimpleAccessIdentContainerData)) {
        var host = InRelation.GetParent();

        yield return host;

        // This runs only when the consumer asks for the next item. That still happens before the
        // second loop starts, so the second loop's filter sees every host the first loop produced.
        alreadyDeliveredUsages.Add(host);
      }

      foreach(var InRelation in sourceCoreObject.EnumerateLinkedObjects(SimpleAccData.InRelations.TagDataToSimpleAccData2)) {
        var sacc = InRelation;
        var destIdentContainer = sacc.GetParent();
        var host = destIdentContainer.GetParent();

        // The set is not updated in this loop, so it filters out only hosts that came from the
        // first loop.
        if(false == alreadyDeliveredUsages.Contains(host)) {
          yield return host;
        }
      }
    }

    /// <summary>
    /// Returns true as soon as a host is of any of the listed type names. A host is the parent of a
    /// direct ident container, or the grandparent of a simple-access record. If userTypeInfos is
    /// empty, Any is false for every host, so the result is false.
    /// </summary>
    public bool PlcTagHasUsages(ICoreObject tag, IEnumerable<string> userTypeInfos) {
      if (null == tag) {
        throw new ArgumentNullException("tag");
      }

      if (null == userTypeInfos) {
        throw new ArgumentNullException("userTypeInfos");
      }

      var neededType = typeof(Siemens.Automation.DomainModel.TagData);
      ValidateThatSourceCoreObjectIsOfType(tag, neededType);

      // The returned collection is checked for null before it is enumerated, and the using
      // statement disposes it. A using statement accepts a null resource.
      using (var identContainers = tag.TryGetLinkedObjects(IdentContainerData.InRelations.TagData2SimpleAccessIdentContainerData)) {
        if (null != identContainers) {
          foreach (ICoreObject identContainer in identContainers) {
            if (userTypeInfos.Any(usingTypeInfo => identContainer.GetParent().IsTypeOf(usingTypeInfo))) {
              return true;
            }
          }
        }
      }

      using (var simpleAcc = tag.TryGetLinkedObjects(SimpleAccData.InRelations.TagDataToSimpleAccData2)) {
        if (null != simpleAcc) {
          foreach (ICoreObject a in simpleAcc) {
            var identContainer = a.GetParent();
            if (userTypeInfos.Any(usingTypeInfo => identContainer.GetParent().IsTypeOf(usingTypeInfo))) {
              return true;
            }
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Reports a usage as soon as either TryGetLinkedObjects call returns a non-null collection. It
    /// does not enumerate that collection or look at host types.
    /// </summary>
    public bool PlcTagHasUsages(ICoreObject tag) {
      if (null == tag) {
        throw new ArgumentNullException("tag");
      }
      var neededType = typeof(Siemens.Automation.DomainModel.TagData);
      ValidateThatSourceCoreObjectIsOfType(tag, neededType);

      using (var identContainers = tag.TryGetLinkedObjects(IdentContainerData.InRelations.TagData2SimpleAccessIdentContainerData)) {
        if (null != identContainers) {
          return true;
        }
      }

      using (var simpleAcc = tag.TryGetLinkedObjects(SimpleAccData.InRelations.TagDataToSimpleAccData2)) {
        if (null != simpleAcc) {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Constant version of PlcTagHasUsages with a type filter. It uses the global-constant ident
    /// containers and the constant-data records, whose grandparents are the hosts.
    /// </summary>
    public bool PlcConstantHasUsages(ICoreObject constant, IEnumerable<string> userTypeInfos) {
      if (null == constant) {
        throw new ArgumentNullException("constant");
      }

      if (null == userTypeInfos) {
        throw new ArgumentNullException("userTypeInfos");
      }

      var neededType = typeof(Siemens.Automation.DomainModel.ConstantTagData);
      ValidateThatSourceCoreObjectIsOfType(constant, neededType);

      using (var identContainers = constant.TryGetLinkedObjects(IdentContainerData.InRelations.TagData2GlobalConstIdentContainerData)) {
        if (null != identContainers) {
          foreach (ICoreObject identContainer in identContainers) {
            if (userTypeInfos.Any(usingTypeInfo => identContainer.GetParent().IsTypeOf(usingTypeInfo))) {
              return true;
            }
          }
        }
      }

      using (var constData = constant.TryGetLinkedObjects(ConstantData.InRelations.TagDataToConstData2)) {
        if (null != constData) {
          foreach (ICoreObject a in constData) {
            var identContainer = a.GetParent();
            if (userTypeInfos.Any(usingTypeInfo => identContainer.GetParent().IsTypeOf(usingTypeInfo))) {
              return true;
            }
          }
        }
      }

      return false;
    }

    public bool PlcConstantHasUsages(ICoreObject constant) {
      if (null == constant) {
        throw new ArgumentNullException("constant");
      }
      // This overload checks for ConstantTagData, like the overload above.
      var neededType = typeof(Siemens.Automation.DomainModel.ConstantTagData);
      ValidateThatSourceCoreObjectIsOfType(constant, neededType);

      // As in the tag overload, a non-null collection counts as a usage without its contents being
      // examined.
      using (var identContainers = constant.TryGetLinkedObjects(IdentContainerData.InRelations.TagData2GlobalConstIdentContainerData)) {
        if (null != identContainers) {
          return true;
        }
      }

      using (var constData = constant.TryGetLinkedObjects(ConstantData.InRelations.TagDataToConstData2)) {
        if (null != constData) {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// The exception message gives the expected type name and the runtime .NET type name of the
    /// object that was passed.
    /// </summary>
    private static void ValidateThatSourceCoreObjectIsOfType(ICoreObject sourceCoreObject, Type neededType) {
      if(false == sourceCoreObject.IsTypeOf(neededType)) {
        throw new ArgumentException("The given source CoreObject is not of expected Type: expected " + neededType.Name + ", but was " + sourceCoreObject.GetType().Name);
      }
    }

    /// <summary>
    /// The query keeps non-technological data blocks that have a non-empty VersionId and are either
    /// generated from something or of type IDBofSDT. The in-memory filter then keeps blocks that no
    /// type-operand ident container references, that the classifier places in some domain, and that
    /// pass the folder-or-type test. Example: an IDBofSDT block in an ordinary user folder fails
    /// all three folder-or-type branches and is dropped. A generated block that is not IDBofSDT
    /// passes the third branch in any folder.
    /// </summary>
    public ICoreObject[] GetAllUnreferencedIDBOfLibElements(VELVOTROInfo plc) {
      if(null == plc) {
        throw new ArgumentNullException("plc");
      }
      string query = plc.SelectBlocks<IDataBlock>() + " WHERE NOT ISTYPEOF(block, TechnologicalDataBlockData, false)" +
        " " +
        " AND block.ICoreTypeObjectAttributes.VersionId <> $emptyGuid" +
        " " +
        " AND (HASLINKS(block, IsGeneratedFrom)" +
        " OR block.IGeneralDataBlockSourceData.Type = Enum(DatablockType.IDBofSDT))";

      var expression = plc.CreateQuery(query);
      // Binds $emptyGuid so that blocks whose VersionId equals Guid.Empty are excluded.
      expression.Parameters["emptyGuid"].Value = Guid.Empty;

      var classifier = plc.Services.Get<IClassifier>();
      // Where is lazy, and ToArray runs it once. The && and || operators short-circuit, so
      // GetFolder and the unit-folder walk run only for candidates that pass the link and
      // classifier checks.
      var results = plc.RunQuery(expression).Select(a => a.CoreObject).Where(a =>
        false == a.HasLinks(IdentContainerData.InRelations.SWObjectData2TypeOperandIdentContainerData)
        && classifier.IsInDomain(a) != ClassifierResult.None
        && (a.GetParent() == plc.GetFolder(SplFolder.ProgramResources, null)
          || IsBlockUnderSystemBlocksInsideUnit(a)
          || GetDatablockType(a) != DatablockType.IDBofSDT));
      return results.ToArray();
    }

    private static DatablockType GetDatablockType(ICoreObject blockCoreObject) {
      return blockCoreObject.GetAttributeSet<IGeneralDataBlockSourceData>().Type;
    }

    /// <summary>
    /// Applies only to blocks inside a unit. It walks from the unit to its program blocks folder,
    /// then to SystemBlocksFolder, then to ProgramResourcesFolder, matching each folder by subtype.
    /// Each step uses ?., so a missing folder ends in null and the result is false.
    /// </summary>
    private bool IsBlockUnderSystemBlocksInsideUnit(ICoreObject blockCoreObject) {
      bool isFromProgramResources = false;

      if(blockCoreObject.IsInsideUnit()) {
        ICoreObject systemBlocksFolderAtUnitLevel = blockCoreObject
            .GetBaseUnitData()?
            .GetProgramBlocksFolder()?
            .FindBySubType(Siemens.Automation.DomainModel.FolderData.AggregatedElements, "SystemBlocksFolder")?
            .FindBySubType(Siemens.Automation.DomainModel.FolderData.AggregatedElements, "ProgramResourcesFolder");

        isFromProgramResources = (systemBlocksFolderAtUnitLevel != null && blockCoreObject.GetParent() == systemBlocksFolderAtUnitLevel);
      }

      return isFromProgramResources;
    }

    /// <summary>
    /// Takes the added object from a link-created event, or the removed object from a link-deleted
    /// event, but only when the relation is one of the ident or ident-container relations. Its
    /// parent becomes the context. If that parent is an ident container, one more step up is taken,
    /// so callers get the object that owns the container. Any other event type or relation gives
    /// false with contextObject null.
    /// </summary>
    public bool TryGetContextObjectAfterIdentLinkChange(Siemens.Automation.ObjectFrame.Events.CoreObjectEventArgs eventArgs, out ICoreObject contextObject) {
      contextObject = null;
      ICoreObject changedObject = null;

      if (eventArgs is Siemens.Automation.ObjectFrame.Events.LinkCreatedEventArgs creationArgs) {
        if (IsIdentLink(creationArgs.Relation) || IsIdentContainerLink(creationArgs.Relation)) {
          changedObject = creationArgs.AddedObject;
        }
      }
      else if (eventArgs is Siemens.Automation.ObjectFrame.Events.LinkDeletedEventArgs deletionArgs) {
        if (IsIdentLink(deletionArgs.Relation) || IsIdentContainerLink(deletionArgs.Relation)) {
          changedObject = deletionArgs.RemovedObject;
        }
      }

      // No parent is read from an object that is deleted or being deleted, so the method returns
      // false for it.
      if (null != changedObject && false == changedObject.IsDeleted && false == changedObject.IsDeleting) {
        contextObject = changedObject.GetParent();
      }

      if (null != contextObject && contextObject.IsTypeOf(typeof(IdentContainerData))) {
        contextObject = contextObject.GetParent();
      }

      return (null != contextObject);
    }

    /// <summary>
    /// Matches by relation Id against the four forward ident-container relations and the four
    /// InRelations entries listed here.
    /// </summary>
    private static bool IsIdentContainerLink(IRelationInfo relationInfo) {
      if (relationInfo.Id == IdentContainerData.GlobalConstDataToTagData.Id
        || relationInfo.Id == IdentContainerData.InstructionToInstrProxy.Id
        || relationInfo.Id == IdentContainerData.SimpleAccessDataToTagData.Id
        || relationInfo.Id == IdentContainerData.TypeOperandToProgramObj.Id
        || relationInfo.Id == IdentContainerData.InRelations.TagData2GlobalConstIdentContainerData.Id
        || relationInfo.Id == IdentContainerData.InRelations.SWObjectData2TypeOperandIdentContainerData.Id
        || relationInfo.Id == IdentContainerData.InRelations.TagData2SimpleAccessIdentContainerData.Id
        || relationInfo.Id == IdentContainerData.InRelations.InstructionToInstrProxyInverse.Id) {

        return true;
      }
      return false;
    }

    /// <summary>
    /// Same Id check for the per-access record relations: type operand, simple access, instruction
    /// and constant data, each as a forward relation and as an InRelations entry.
    /// </summary>
    private static bool IsIdentLink(IRelationInfo relationInfo) {
      if (relationInfo.Id == TypeOperandData.TypeOperandToProgramObject.Id
        || relationInfo.Id == TypeOperandData.InRelations.SWObjectData2TypeOperandData.Id
        || relationInfo.Id == SimpleAccData.SimpleAccDataToTagData.Id
        || relationInfo.Id == SimpleAccData.InRelations.TagDataToSimpleAccData2.Id
        || relationInfo.Id == InstructionData.InstructionToInstructionProxy.Id
        || relationInfo.Id == InstructionData.InRelations.InstructionProxyToInstruction.Id
        || relationInfo.Id == ConstantData.ConstDataToTagData.Id
        || relationInfo.Id == ConstantData.InRelations.TagDataToConstData2.Id) {

        return true;
      }

      return false;
    }

    public bool AreBlocksUsingTagHavingKindChangedAfterTimestamp(
      ICoreObject tagCoreObject,
      IEnumerable<CrossRefAccessKind> kinds,
      DateTime checkForBlocksChangedAfter,
      Tuple<string, int[]>[] considerStructuredTagAccessesWithThisPathElements) {
      if (null == tagCoreObject) {
        throw new ArgumentNullException("tagCoreObject");
      }

      if (null == kinds) {
        throw new ArgumentNullException("kinds");
      }

      // Each requested kind sets bit (int)kind. Example: kinds 1 and 3 give 2 | 8 = 10. A location
      // of kind 3 gives lKind 8, and 10 & 8 == 8, so it matches. Kind 2 gives 4, and 10 & 4 == 0,
      // so it does not.
      ulong kindFlags = 0;
      foreach (var kind in kinds) {
        kindFlags |= (uint)(1 << (int)kind);
      }

      // If no cache context exists for the tag's target, an ident manager is registered read-only
      // for each block, and its cookie is disposed in finally. With a cache context there is no
      // cookie, and the cache handles the registration.
      var cacheContext = IdentManagerCacheContext.GetContext(tagCoreObject.GetTarget());

      foreach (var db in tagCoreObject.EnumerateLinkedObjects_ThenDispose(IdentContainerData.InRelations.TagData2SimpleAccessIdentContainerData)) {
        var sacc = db.GetParent();

        // Only code blocks are inspected. Blocks modified before the timestamp are skipped before
        // any ident manager is opened.
        if (false == sacc.IsTypeOf(CodeBlockData.FullName)) {
          continue;
        }

        if (sacc.GetAttributeSet<ITimestampData>().Modified < checkForBlocksChangedAfter) {
          continue;
        }

        var usage = db.GetLinkedObject(IdentContainerData.IdentContainerInverse);

        DOLExternal.Workflow.IIdentManagerCookie identManagerCookie = null;
        try {
          DOLInternal.Workflow.IIdentManager identManager;
          if (null == cacheContext) {
            identManager = DOLInternal.Utilities.IdentManagerUtilities.GetIdentManagerFor(usage);
            identManagerCookie = identManager.Register(DOLExternal.Workflow.IdentManagerRegisterMode.ReadOnly);
          }
          else {
            identManager = (DOLInternal.Workflow.IIdentManager)cacheContext.GetIdentManagerForCoreObject(usage, DOLExternal.Workflow.IdentManagerRegisterMode.ReadOnly);
          }

          // A non-empty path list asks GetIdentsByType to include multiple-field accesses, and
          // each ident's access path must then match that list exactly.
          bool considerMultipleFieldAccess = (considerStructuredTagAccessesWithThisPathElements.Length > 0);

          foreach (var ident in identManager.GetIdentsByType(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess), considerMultipleFieldAccess, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentSearchMode.SearchDepth).Cast<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess>()) {
            var foundTagCoreObj = ident.TagBL?.GetCoreObject().Id;

            // Skips accesses that have no tag or that point to a different tag. The comparison is
            // between nullable Ids.
            if (false == foundTagCoreObj.HasValue || foundTagCoreObj != tagCoreObject.Id) {
              continue;
            }

            if(considerStructuredTagAccessesWithThisPathElements.Length > 0 && ArePathElementsEqualToAccessedObjectsOfSimpleAccess(considerStructuredTagAccessesWithThisPathElements, ident) == false) {
              continue;
            }
            
            foreach (var location in ident.Locations) {
              ulong lKind = (ulong)(1 << (int)location.AccessKind);

              if ((kindFlags & lKind) == lKind) {
                return true;
              }
            }
          }
        }
        finally {
          identManagerCookie?.Dispose();
        }
      }

      // Second route, through stored simple-access records. A record whose forward link points to
      // a different tag is skipped, and a record with no forward link is kept. The timestamp comes
      // from the record's grandparent. Locations are read from the stored IIdentXRefLocations
      // attribute set, with no code-block, ident-manager or path check.
      foreach (var db in tagCoreObject.EnumerateLinkedObjects_ThenDispose(SimpleAccData.InRelations.TagDataToSimpleAccData2)) {

        var sacc = db.GetLinkedObject(SimpleAccData.SimpleAccDataToTagData);

        if (null != sacc && (sacc.Id != tagCoreObject.Id)) {
          continue;
        }

        var usgTimestamp = ((ITimestampData)db.GetParent().GetParent().GetAttributeSet(typeof(ITimestampData))).Modified;

        if (usgTimestamp < checkForBlocksChangedAfter) {
          continue;
        }
        
        var locations = (IIdentXRefLocations)db.GetAttributeSet(typeof(IIdentXRefLocations));

        foreach (IIdentXRefLocation location in (CoreArray)locations.IdentXRefLocationsArray) {
          ulong lKind = (ulong)(1 << (int)location.AccessKind);

          if ((kindFlags & lKind) == lKind) {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Yields each using block at most once, tracked in alreadyDeliveredUsages. There is no
    /// timestamp filter. Because the yield sits inside try/finally, the cookie of the current block
    /// stays registered while the consumer handles that block. It is released when enumeration
    /// resumes or the enumerator is disposed.
    /// </summary>
    public IEnumerable<ICoreObject> GetBlocksUsingTagHavingKind(ICoreObject tagCoreObject, IEnumerable<CrossRefAccessKind> kinds, Tuple<string, int[]>[] considerStructuredTagAccessesWithThisPathElements) {
      if (null == tagCoreObject) {
        throw new ArgumentNullException("tagCoreObject");
      }

      ulong kindFlags = 0;
      foreach (var kind in kinds) {
        kindFlags |= (uint)(1 << (int)kind);
      }

      var alreadyDeliveredUsages = new Siemens.Automation.Basics.Collections.Generic.PEHashSet<ICoreObject>();

      var cacheContext = IdentManagerCacheContext.GetContext(tagCoreObject.GetTarget());

      foreach (var db in tagCoreObject.EnumerateLinkedObjects_ThenDispose(IdentContainerData.InRelations.TagData2SimpleAccessIdentContainerData)) {
        var sacc = db.GetParent();

        if (false == sacc.IsTypeOf(CodeBlockData.FullName)) {
          continue;
        }

        var usage = db.GetLinkedObject(IdentContainerData.IdentContainerInverse);

        bool usageDelivered = false;
        DOLExternal.Workflow.IIdentManagerCookie identManagerCookie = null;
        try {
          DOLInternal.Workflow.IIdentManager identManager;
          if (null == cacheContext) {
            identManager = DOLInternal.Utilities.IdentManagerUtilities.GetIdentManagerFor(usage);
            identManagerCookie = identManager.Register(DOLExternal.Workflow.IdentManagerRegisterMode.ReadOnly);
          }
          else {
            identManager = (DOLInternal.Workflow.IIdentManager)cacheContext.GetIdentManagerForCoreObject(usage, DOLExternal.Workflow.IdentManagerRegisterMode.ReadOnly);
          }

          bool considerMultipleFieldAccess = (considerStructuredTagAccessesWithThisPathElements.Length > 0);

          foreach (var ident in identManager.GetIdentsByType(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess), considerMultipleFieldAccess, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentSearchMode.SearchDepth).Cast<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess>()) {
            // Once the block has been yielded, its remaining idents are not scanned. The break at
            // the yield only leaves the locations loop.
            if (usageDelivered) {
              break;
            }

            var foundTagCoreObj = ident.TagBL?.GetCoreObject().Id;

            if (false == foundTagCoreObj.HasValue || foundTagCoreObj != tagCoreObject.Id) {
              continue;
            }

            if (considerStructuredTagAccessesWithThisPathElements.Length > 0 && ArePathElementsEqualToAccessedObjectsOfSimpleAccess(considerStructuredTagAccessesWithThisPathElements, ident) == false) {
              continue;
            }

            foreach (var location in ident.Locations) {
              ulong lKind = (ulong)(1 << (int)location.AccessKind);

              if ((kindFlags & lKind) == lKind && false == alreadyDeliveredUsages.Contains(sacc)) {
                alreadyDeliveredUsages.Add(sacc);
                yield return sacc;
                usageDelivered = true;
                break;
              }
            }
          }
        }
        finally {
          identManagerCookie?.Dispose();
        }
      }

      // Same record rules as in AreBlocksUsingTagHavingKindChangedAfterTimestamp, except that the
      // timestamp check is absent. The block yielded is the record's grandparent.
      foreach (var db in tagCoreObject.EnumerateLinkedObjects_ThenDispose(SimpleAccData.InRelations.TagDataToSimpleAccData2)) {
        var sacc = db.GetLinkedObject(SimpleAccData.SimpleAccDataToTagData);

        if (null != sacc && (sacc.Id != tagCoreObject.Id)) {
          continue;
        }

        var usage = db.GetParent().GetParent();

        var locations = (IIdentXRefLocations)db.GetAttributeSet(typeof(IIdentXRefLocations));

        foreach (IIdentXRefLocation location in (CoreArray)locations.IdentXRefLocationsArray) {
          ulong lKind = (ulong)(1 << (int)location.AccessKind);

          if ((kindFlags & lKind) == lKind && false == alreadyDeliveredUsages.Contains(usage)) {
            alreadyDeliveredUsages.Add(usage);
            yield return usage;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Each tuple holds a member name and its constant index values. Element i must match accessed
    /// object i by name and by index count, and each index must resolve through the ident manager
    /// to a constant whose DINT value equals the expected int. Example: ("arr", [2]) matches arr[2]
    /// but not arr[i] or arr[2,0]. A null Item2 means the element has no indices.
    /// </summary>
    private static bool ArePathElementsEqualToAccessedObjectsOfSimpleAccess(Tuple<string, int[]>[] pathElements, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess simpleAccess) {
      var accessedObjects = simpleAccess.AccessObjects;

      if (null == pathElements && null == accessedObjects) {
        return true;
      }

      if (null == pathElements || null == accessedObjects) {
        return false;
      }

      if (pathElements.Length != accessedObjects.Length) {
        return false;
      }

      for (int i = 0; i < pathElements.Length; i++) {
        var pathElement = pathElements[i];
        var accessedObject = accessedObjects[i];

        if (pathElement.Item1 != accessedObject.Name) {
          return false;
        }

        var indexValues = pathElement.Item2 == null ? Array.Empty<int>() : pathElement.Item2;

        var indexExpressionsOrDei = accessedObject.Indices;

        if (indexValues.Length != indexExpressionsOrDei.Length) {
          return false;
        }

        for (int j = 0; j < indexValues.Length; j++) {
          // Any index that does not resolve to a constant ident, such as a variable, makes the
          // whole comparison fail.
          if ((simpleAccess.IdentManager.Get(accessedObject.RefIdIndices[j]) as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant) is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant) {
            var constVal = constant.ConstantValue.DintVal;

            if (indexValues[j] != constVal) {
              return false;
            }
          }
          else {
            return false;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Does not check the type of db. First it yields the grandparents of type-operand records that
    /// reference db, and then the parents of type-operand ident containers, skipping any user
    /// already yielded by the first loop.
    /// </summary>
    public IEnumerable<ICoreObject> GetAllBlocksUsingDatablock(ICoreObject db) {
      if (null == db) {
        throw new ArgumentNullException("db");
      }
      var alreadyDeliveredUsages = new Siemens.Automation.Basics.Collections.Generic.PEHashSet<ICoreObject>();
      foreach (var InRelation in db.EnumerateLinkedObjects_ThenDispose(TypeOperandData.InRelations.SWObjectData2TypeOperandData)) {
        var typeOperandData = InRelation.GetParent();
        var usage = typeOperandData.GetParent();

        alreadyDeliveredUsages.Add(usage);
        yield return usage;
      }

      foreach (var InRelation in db.EnumerateLinkedObjects_ThenDispose(IdentContainerData.InRelations.SWObjectData2TypeOperandIdentContainerData)) {
        var identContainerData = InRelation;
        var usage = identContainerData.GetParent();

        // The set is filled only by the first loop, so a user reached through several ident
        // containers here is yielded once per container.
        if (false == alreadyDeliveredUsages.Contains(usage)) {
          yield return usage;
        }
      }
    }

    #endregion
  }  
}
