/*
 * Finds blocks of a PLC program either by name or by block class and programming language, and
 * keeps per-target registrations of block added, deleted and modified event handlers. Name lookup
 * maps a BlockClass to the object types to search, runs ExecuteNameLookup and drops type
 * references, throwing when several real blocks share one name. Type and language lookup either
 * enumerates linked objects directly, runs a query built from the filters (prepared and cached for
 * data-block kinds without a language), or hands online and card-reader targets to an online block
 * service loaded at runtime. The object-changed and deleting hooks forward name, namespace,
 * block-type and deletion events to a lazily loaded change broker. On deletion they also mark
 * dependent blocks for make, run a per-language delete hook and remember the target whose global
 * fingerprint must be invalidated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.DeclarationDataProvider;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Block.Compiler.BlockModel.SpecialType;
using Siemens.Welrator.Lang.Block.DOLInternal.CodeBlockHelper;
using Siemens.Welrator.Lang.Block.DOLInternal.CodeBlockHelper.Code;
using Siemens.Welrator.Lang.BlockHandling.Internal.SecurityKey;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal.BlockModel.BlockType;
using Siemens.Welrator.Lang.Build.DOLExternal.LanguageAttribute;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Workflow;
using Siemens.Welrator.Lang.Model.Blocks.DataBlocks;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox.SBSSwitcher;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks.UserTypes;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Norm;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.StructuredText;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Build.Base.DOLInternal.LanguageRequirements;
using Siemens.Welrator.Lang.Build.TIA.DOLInternal.LanguageRequirements.MakeRequired;
using Siemens.Welrator.Lang.Documents;
using Siemens.Welrator.Lang.BlockHandling.Core;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Infrastructure.Impl;
using Siemens.Welrator.PlcLanguages.Errors;
using Siemens.Welrator.Lang.Toolbox;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// WELRATOR IECPL IECPLConverter Frame Project.
  /// <para>IECPL BlockFactory class implementation.</para>
  /// </summary>
  internal partial class BlockFactory : IBlockLookupLegacy, IBlockEventsLegacy, IObjectChangedHook, IDeletingHook, IIecplObjectReleaseState
  {
    /// <summary>
    /// find the block with blockname offline without linked to tref
    /// </summary>
    /// <param name="plc">The plc</param>
    /// <param name="parent">The parent object</param>
    /// <param name="type">The type.</param>
    /// <param name="name">the name</param>
    /// <returns></returns>
    private ICoreObject FindBlockByNameOffline(VELVOTROInfo plc, ICoreObject parent, BlockClass type, string name)
    {
      // Only the default branch passes a real class to ExecuteNameLookup; the Invalid branch also
      // assigns type, but that is Invalid itself, and every data-like branch leaves it Invalid.
      BlockClass nameLookupType = BlockClass.Invalid;
      IObjectTypeInfo[] dataBlockTypes;
      switch (type)
      {
        case BlockClass.Invalid:
          // Invalid means "any kind", so every block-like type is searched: code, data,
          // technological data, user data types, system data types, FB template data, class and
          // method blocks.
          dataBlockTypes = new[] { m_CodeBlockTypeInfo, m_DataBlockTypeInfo, m_TechnologicalDataBlockData, m_UserDataTypeInfo, m_SystemDataTypeInfo, 
                                    m_FunctionBlockTemplateDataTypeInfo, m_ClassBlockTypeInfo, m_MethodBlockTypeInfo};
          nameLookupType = type;
          break;
        case BlockClass.DataBlocks:
          // A data block lookup also covers technological data blocks, so a name search for
          // DataBlocks can return either kind.
          dataBlockTypes = new[] { m_DataBlockTypeInfo, m_TechnologicalDataBlockData };
          break;
        case BlockClass.UserDataTypes:
          dataBlockTypes = new[] { m_UserDataTypeInfo };
          break;
        case BlockClass.FunctionBlockTemplateData:
          dataBlockTypes = new[] { m_FunctionBlockTemplateDataTypeInfo };
          break;
        case BlockClass.SystemDataTypes:
          dataBlockTypes = new[] { m_SystemDataTypeInfo };
          break;
        case BlockClass.ClassBlock:
          dataBlockTypes = new[] { m_ClassBlockTypeInfo };
          break;
        case BlockClass.MethodBlock:
          dataBlockTypes = new[] { m_MethodBlockTypeInfo };
          break;
        default:
        {
          // Every class not listed above is treated as a kind of code block: only the code block
          // type is searched and the requested class is passed on as the lookup type.
          nameLookupType = type;
          dataBlockTypes = new[] { m_CodeBlockTypeInfo };
          break;
        }
      }

      ICoreObject block = null;

      // Zero results leave block null; one result is accepted only when it is non-null and not a
      // type reference; several results are resolved by IgnoreTRefs.
      var results = ExecuteNameLookup(plc, parent, name, dataBlockTypes, nameLookupType);
      if (results.Length == 1)
      {
        if ((results[0] != null) && !results[0].IsTRef)
        {
          block = results[0];
        }
      }
      else if (results.Length > 1)
      {
        block = IgnoreTRefs(type, name, results);
      }
      return block;
    }

    /// <summary>
    /// Returns the first entry that is neither null nor a type reference, or null when none
    /// qualifies. Null entries only add a "NULL-ref" note to the message; any second real block
    /// raises BlockLogicException. Example: [TRef A, block B, null, block C] keeps B, collects
    /// "NULL-ref" and C, then throws "Duplicate blocks found: type/name" followed by those notes.
    /// </summary>
    private static ICoreObject IgnoreTRefs(BlockClass type, string name, ICoreObject[] results)
    {
      ICoreObject block = null;
      string errorInfo = null;
      bool error = false;
      foreach (var result in results)
      {
        if (result == null)
        {
          errorInfo += "\n  NULL-ref";
        }
        else if (!result.IsTRef)
        {
          if (block == null)
          {
            block = result;
          }
          else
          { // We can only report a subset of the blocks, because we don't have to whole list anymore.
            // The first block kept is not listed in the message; only the later duplicates are
            // named with their id.
            errorInfo += "\n  block: " + result.GetName() + "  id=" + result.Id;
            error = true;
          }
        }
      }
      if (error)
      {
        throw new BlockLogicException("Duplicate blocks found: " + type + "/" + name + errorInfo);
      }
      return block;
    }


    /// <summary>
    /// Determines all blocks of a programm unit, which match the requested language.
    /// </summary>
    /// <param name="scope">The scope.</param>
    /// <param name="type">The type of the requested blocks.</param>
    /// <param name="language">The language of the requested blocks.</param>
    /// <returns>The blocks.</returns>
    public IList GetBlocksByTypeAndLanguage(ISwUnit scope, BlockClass type, ProgrammingLanguage language)
    {
      // We currently have to cast ISwUnit to ISplSwUnit due to the big spaghetti mess we created with our unit interfaces and the corresponding ServiceProvider patterns.
      // As soon as ISwUnit comes with the full interface contract of ISplSwUnit, we can get rid of the cast.
      ISplSwUnit splScope = (ISplSwUnit)scope;
      // Online and card-reader units do not go through the offline query path; the unit overload
      // of the online service lookup is used instead.
      if (splScope.CoreObject.IsTypeOf(OnlineObjectData.FullName) || splScope.CoreObject.IsTypeOf(CardReaderSlotData.FullName))
      {
        // Online project
        return GetBlocksByTypeAndLanguage_Online(splScope, type, language);
      }
      // The null-conditional yields a null parent when the unit has no business logic object; the
      // private overload then finds no base unit data and returns an empty list.
      ICoreObject parent = splScope.GetService<IBusinessLogicObject>()?.CoreObject;
      return GetBlocksByTypeAndLanguage(parent, type, language, true);
    }

    /// <summary>
    /// Determines all blocks.
    /// </summary>
    /// <param name="parent">The composite parent.</param>
    /// <param name="type">The type.</param>
    /// <param name="language">The language.</param>
    /// <returns></returns>
    public IList GetBlocksByTypeAndLanguage(ICoreObject parent, BlockClass type, ProgrammingLanguage language)
    {
      // Without program-unit scope the target is resolved from parent via GetTargetObject rather
      // than from its base unit data.
      return GetBlocksByTypeAndLanguage(parent, type, language, false);
    }

    private IList GetBlocksByTypeAndLanguage(ICoreObject parent, BlockClass type, ProgrammingLanguage language, bool applyProgramUnitScope)
    {
      // A null resolved target yields an empty list rather than an exception, for either scope.
      ICoreObject targetObject = applyProgramUnitScope ? parent?.GetBaseUnitData() : GetTargetObject(parent);
      if (targetObject == null)
      {
        return new List<ICoreObject>(0);
      }
      // The resolved target is checked again for the online types, because a caller passing an
      // ICoreObject reaches here without the unit check done by the ISwUnit overload.
      if (targetObject.GetObjectType().IsTypeOf(OnlineObjectData.FullName) || targetObject.GetObjectType().IsTypeOf(CardReaderSlotData.FullName))
      {
        // Online project
        return GetBlocksByTypeAndLanguage_Online(targetObject, type, language);
      }
      // With no type and no language filter no query is built: the linked objects of the code,
      // data and class block types are enumerated directly, so data types are not part of this
      // result.
      if (type == BlockClass.Invalid && language == ProgrammingLanguage.Unknown)
      {
        IObjectTypeInfo[] types = { m_CodeBlockTypeInfo, m_DataBlockTypeInfo, m_ClassBlockTypeInfo };
        // The relation chosen here decides the search scope: the inverse base-unit relation for
        // program-unit scope, the target's own software objects otherwise.
        var scope = applyProgramUnitScope ? BaseUnitData.SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse : BaseTargetData.SWObjectsBelongingToMe; // This decides relational search scope
        // The collection is disposed when the method returns, after ToArray has copied its
        // content.
        using var children = targetObject.GetLinkedObjects(scope,
                                                             types,
                                                             GetLinkedObjectsFlags.SynchronousQuery);
        if (children.Count == 0)
        {
          // This path returns an array while the query path returns a List; callers only get the
          // IList contract.
          return Array.Empty<ICoreObject>();
        }
        // Return only top-level hierarchical blocks - In contrary to the below part where many more blocks are found.
        return children.ToArray();
      }
      // parent is needed below for its Context, which creates and runs the query.
      if (parent == null)
      {
        throw new ArgumentNullException(nameof(parent));
      }

      BaseQueryString queryString = null;
      // The query string depends on which filters are set: type and language, type only, or
      // language only; the program-unit or target flavour follows applyProgramUnitScope.
      if (type != BlockClass.Invalid && language != ProgrammingLanguage.Unknown)
      {
        queryString = applyProgramUnitScope ? new ProgramUnitQueryString(targetObject.GetObjectType(), type, language)
                                              : new TargetQueryString(targetObject.GetObjectType(), type, language);
      }
      else if (type != BlockClass.Invalid)
      {
        queryString = applyProgramUnitScope ? new ProgramUnitQueryString(targetObject.GetObjectType(), type)
                                              : new TargetQueryString(targetObject.GetObjectType(), type);
      }
      else if (language != ProgrammingLanguage.Unknown)
      {
        queryString = applyProgramUnitScope ? new ProgramUnitQueryString(targetObject.GetObjectType(), language)
                                              : new TargetQueryString(targetObject.GetObjectType(), language);
      }

      IQueryExpression query;
      // Only data blocks, data source modules and data type source modules requested without a
      // language (Unknown or NONE) reuse a prepared query from m_QueryDictionary, keyed by the
      // query text; every other combination creates a fresh query on each call.
      if ((language == ProgrammingLanguage.Unknown || language == ProgrammingLanguage.NONE) 
        && (type == BlockClass.DataBlocks || type == BlockClass.DataSourceModules || type == BlockClass.DataTypeSourceModules))
      {
        if (!m_QueryDictionary.TryGetValue(queryString.String, out query))
        {
          // The first call for a given text creates and prepares the query and stores it, so later
          // calls with the same text skip both steps.
          query = parent.Context.CreateQuery(queryString.String);
          parent.Context.PrepareQuery(query);
          m_QueryDictionary.Add(queryString.String, query);
        }
      }
      else
      {
        query = parent.Context.CreateQuery(queryString.String);
      }
      
      // The query runs with the resolved target as its only parameter; results are copied into a
      // list sized to the result count before the enumerator is disposed.
      using var coreObjectCollection = parent.Context.GetQueryEnumerator(query, new[] { targetObject });
      var blocks = new List<ICoreObject>(coreObjectCollection.Count);
      blocks.AddRange(coreObjectCollection.Cast<ICoreObject>());
      return blocks;
    }

    /// <summary>
    /// Rejects a null target or one that is neither online nor a card-reader slot, and throws
    /// BlockLogicException when the online block service cannot be loaded by its name.
    /// </summary>
    private static IList GetBlocksByTypeAndLanguage_Online(ICoreObject target, BlockClass type, ProgrammingLanguage language)
    {
      if (target == null || (!target.GetObjectType().IsTypeOf(OnlineObjectData.FullName) && !target.GetObjectType().IsTypeOf(CardReaderSlotData.FullName)))
      {
        throw new ArgumentException("target is null or not an online target");
      }
      if (target.GetWorkingContext().DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService") is not IOnlineBlockService result)
      {
        throw new BlockLogicException("Couldn't load online block service");
      }
      // When the service reports zero blocks, or no language was requested, its list is returned
      // as is; ProgrammingLanguage.NONE is not Unknown, so it still goes through the filter.
      if (result.GetBlockObjects(target, type, out IList desiredObjects) == 0 || language == ProgrammingLanguage.Unknown)
      {
        // No language filter required
        return desiredObjects;
      }
      return FilterBlocksByLanguage(desiredObjects, language);
    }

    private static IList GetBlocksByTypeAndLanguage_Online(ISplSwUnit unit, BlockClass type, ProgrammingLanguage language)
    {
      if (unit.CoreObject.GetWorkingContext().DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService") is not IOnlineBlockService result)
      {
        throw new BlockLogicException("Couldn't load online block service");
      }
      // The unit overload gets an enumerable back from the service; ToList copies it so the caller
      // gets a list even without filtering.
      var desiredObjects = result.GetBlockObjects(unit, type);
      if (desiredObjects.Count == 0 || language == ProgrammingLanguage.Unknown)
      {
        // No language filter required
        return desiredObjects.ToList();
      }
      return FilterBlocksByLanguage(desiredObjects, language);
    }

    /// <summary>
    /// Keeps blocks whose block language equals the requested language, comparing the integer
    /// values of two different enums, so both enums must keep the same numbering. Online user types
    /// are always left out.
    /// </summary>
    private static List<ICoreObject> FilterBlocksByLanguage(IEnumerable unfilteredBlocks, ProgrammingLanguage language)
    {
      var filteredBlocks = new List<ICoreObject>();
      foreach (ICoreObject block in unfilteredBlocks)
      {
        if (block.IsTypeOf(OnlineUserTypeData.FullName))
        {
          // For the "OnlineUserTypeData" class "GetLanguage" throws a NotSupportedExcetion, because there can be different programming languages for different info types of one UDT.
          // For example a structured text type can support 2 views: Defintion view and Variable view.
          // For the time being we don't need this class type in the filtered list.
          continue;
        }

        IGeneralBlockSourceData generalSourceData = block.GetAttributeSet<IGeneralBlockSourceData>();
        if ((int)language == (int)generalSourceData.BlockLanguage)
        {
          filteredBlocks.Add(block);
        }
      }
      return filteredBlocks;
    }

    /// <summary>
    /// Invokes the block modified event.
    /// </summary>
    /// <param name="target">The composite target.</param>
    /// <param name="block">The block.</param>
    /// <param name="type">The type.</param>
    /// <param name="attributeSet">The attribute set.</param>
    /// <param name="attributeName">Name of the attribute.</param>
    public void InvokeBlockModifiedEvent(ICoreObject target, ICoreObject block, BlockClass type, string attributeSet, string attributeName)
    {
      // Nothing happens when no handlers are registered or the target is null; otherwise only the
      // handler registered for exactly this target is invoked.
      if ((m_CollectionHandler.Count == 0) || (target is null))
      {
        return;
      }

      if (m_CollectionHandler.TryGetValue(target, out BlockCollectionHandler handler))
      {
        handler.InvokeBlockModifiedEvent(block, type, attributeSet, attributeName);
      }
    }

    /// <SUMMARY>
    /// Add the block added event 
    /// </SUMMARY>
    /// <param name="target">The target.</param>
    /// <param name="type">The type.</param>
    /// <param name="handler">The handler.</param>
    void IBlockEventsLegacy.AddBlockAddedHandler(ICoreObject target, BlockClass type, BlockAddedEventHandler handler)
    {
      // A BlockCollectionHandler is created for a target on its first registration of any kind;
      // later added, deleted and modified handlers for that target share it.
      if (!m_CollectionHandler.TryGetValue(target, out BlockCollectionHandler blockHandler))
      {
        blockHandler = new BlockCollectionHandler(target);
        m_CollectionHandler.Add(target, blockHandler);
      }
      blockHandler.AddBlockAddedHandler(type, handler);
    }

    /// <SUMMARY>
    /// Add the block delete event 
    /// </SUMMARY>
    /// <param name="target">The target.</param>
    /// <param name="type">The type.</param>
    /// <param name="handler">The handler.</param>
    void IBlockEventsLegacy.AddBlockDeletedHandler(ICoreObject target, BlockClass type, BlockDeletedEventHandler handler)
    {
      // Same lazy creation as for added handlers, so the first deleted handler for a target may
      // create the collection handler.
      if (!m_CollectionHandler.TryGetValue(target, out BlockCollectionHandler blockHandler))
      {
        blockHandler = new BlockCollectionHandler(target);
        m_CollectionHandler.Add(target, blockHandler);
      }

      blockHandler.AddBlockDeletedHandler(type, handler);
    }

    /// <SUMMARY>
    /// Remove the block added event 
    /// </SUMMARY>
    /// <param name="target">The target.</param>
    /// <param name="type">The type.</param>
    /// <param name="handler">The handler.</param>
    void IBlockEventsLegacy.RemoveBlockAddedHandler(ICoreObject target, BlockClass type, BlockAddedEventHandler handler)
    {
      // Removing from an unknown target does nothing. When the last handler of any kind is gone,
      // the collection handler unregisters its own events and is dropped, so the next registration
      // starts with a new one.
      if (m_CollectionHandler.TryGetValue(target, out BlockCollectionHandler blockHandler))
      {
        blockHandler.RemoveBlockAddedHandler(type, handler);
        if (!blockHandler.HasHandler)
        {
          blockHandler.UnregisterEventHandlers();
          m_CollectionHandler.Remove(target);
        }
      }
    }

    /// <SUMMARY>
    /// Add the block modified event 
    /// </SUMMARY>
    /// <param name="target">The target.</param>
    /// <param name="type">The type.</param>
    /// <param name="handler">The handler.</param>
    void IBlockEventsLegacy.AddBlockModifiedHandler(ICoreObject target, BlockClass type, BlockModifiedEventHandler handler, string[] attributesFilter)
    {
      // Same lazy creation; the attribute filter is passed through to the collection handler with
      // the handler.
      if (!m_CollectionHandler.TryGetValue(target, out BlockCollectionHandler blockHandler))
      {
        blockHandler = new BlockCollectionHandler(target);
        m_CollectionHandler.Add(target, blockHandler);
      }

      blockHandler.AddBlockModifiedHandler(type, handler, attributesFilter);
    }

    /// <SUMMARY>
    /// Remove the block delete event 
    /// </SUMMARY>
    /// <param name="target">The target.</param>
    /// <param name="type">The type.</param>
    /// <param name="handler">The handler.</param>
    void IBlockEventsLegacy.RemoveBlockDeletedHandler(ICoreObject target, BlockClass type, BlockDeletedEventHandler handler)
    {
      // Same clean-up rule as for added handlers: the entry for the target is removed once the
      // collection handler holds no handler of any kind.
      if (m_CollectionHandler.TryGetValue(target, out BlockCollectionHandler blockHandler))
      {
        blockHandler.RemoveBlockDeletedHandler(type, handler);
        if (!blockHandler.HasHandler)
        {
          blockHandler.UnregisterEventHandlers();
          m_CollectionHandler.Remove(target);
        }
      }
    }

    /// <SUMMARY>
    /// Remove the block modified event 
    /// </SUMMARY>
    /// <param name="target">The target.</param>
    /// <param name="type">The type.</param>
    /// <param name="handler">The handler.</param>
    void IBlockEventsLegacy.RemoveBlockModifiedHandler(ICoreObject target, BlockClass type, BlockModifiedEventHandler handler)
    {
      // Same clean-up rule: once no handler of any kind remains, the collection handler
      // unregisters its events and the target entry is removed.
      if (m_CollectionHandler.TryGetValue(target, out BlockCollectionHandler blockHandler))
      {
        blockHandler.RemoveBlockModifiedHandler(type, handler);
        if (!blockHandler.HasHandler)
        {
          blockHandler.UnregisterEventHandlers();
          m_CollectionHandler.Remove(target);
        }
      }
    }

    /// <summary>
    /// Unregisters the events of every collection handler before clearing the map, so no handler
    /// stays subscribed once its entry is gone.
    /// </summary>
    private void UnregisterBlockCollectionHandler()
    {
      foreach (BlockCollectionHandler blockHandler in m_CollectionHandler.Values)
      {
        blockHandler.UnregisterEventHandlers();
      }

      m_CollectionHandler.Clear();
    }

    private IBlockDeclarationRelevantCoreObjectChanges BlockDeclarationRelevantChangeBroker
    {
      get
      {
        // Loaded once by name on first use and kept; the direct cast throws InvalidCastException
        // if the loaded object does not implement the broker interface.
        if (m_BlockDeclarationRelevantChangeBroker == null)
        {
          m_BlockDeclarationRelevantChangeBroker = (IBlockDeclarationRelevantCoreObjectChanges)WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.BlockHandling.DOL.SemanticModel.DataProvider.BlockDeclarationRelevantChangeBroker");
        }
        return m_BlockDeclarationRelevantChangeBroker;
      }
    }

    #region transfer from frame-MetaObject
    #region ObjectChangedHook-Implementation
    /// <summary>
    /// Overrides ObjectChangedHook
    /// </summary>
    /// <param name="changedObject">The object which will be changed.</param>
    /// <param name="eventArg">The event argument.</param>
    /// <exception cref="ArgumentNullException">eventArg</exception>
    public void OnObjectChanged(ICoreObject changedObject, ObjectChangedEventArgs eventArg)
    {
      // A null eventArg throws even when changedObject is null or lies in a library, because this
      // check runs first.
      if (eventArg == null)
      {
        throw new ArgumentNullException(nameof(eventArg));
      }

      // Changes to objects inside a library environment are not forwarded to the broker.
      if (changedObject == null || IecplUtilities.IsInsideLibaryEnvironment(changedObject))
      {
        return;
      }

      // Only three attributes are forwarded; any other attribute change is ignored. For a block
      // type change the old value is cast to BlockType and passed with the object.
      switch (eventArg.Attribute)
      {
        case "Name":
          BlockDeclarationRelevantChangeBroker.OnBlockNameChanged(changedObject);
          break;
        case "HasNamespace":
          BlockDeclarationRelevantChangeBroker.OnBlockHasNamespaceChanged(changedObject);
          break;
        case nameof(IGeneralBlockSourceData.BlockType):
          BlockDeclarationRelevantChangeBroker.OnBlockTypeChanged(changedObject, (BlockType)eventArg.OldValue);
          break;
      }
    }

    /// <summary>
    /// Overrides ObjectChangedHook
    /// </summary>
    /// <param name="changedObject">The object which will be changed.</param>
    /// <param name="eventArgs">List of event argument.</param>
    public void OnObjectChanged(ICoreObject changedObject, ObjectChangedEventArgs[] eventArgs)
    {
      // Each argument is handled in order by the single-argument overload, so a null entry throws
      // ArgumentNullException there and stops the remaining entries.
      foreach (ObjectChangedEventArgs eventArg in eventArgs.ToList())
      {
        OnObjectChanged(changedObject, eventArg);
      }
    }
    #endregion

    #region DeletingHook-Implementation
    /// <summary>
    /// Overrides DeletingHook
    /// </summary>
    /// <param name="objectToDelete">The object which will be deleted.</param>
    /// <param name="deleteContext">The delete context.</param>
    /// <exception cref="ArgumentNullException">deleteContext</exception>
    void IDeletingHook.OnDeleting(ICoreObject objectToDelete, IDeleteContext deleteContext)
    {
      // When one object is deleted via deletion of its parent, then 'objectToDelete' is never null.
      // But when an object itself is explicitly deleted via CoreObject.Delete()
      // then hook is called with a null value for the first time.
      if (objectToDelete == null)
      {
        return;
      }

      // Objects inside a library environment get no deletion bookkeeping at all.
      if (IecplUtilities.IsInsideLibaryEnvironment(objectToDelete))
      {
        return;
      }

      // Objects without a target are skipped, since all later steps work relative to the target.
      ICoreObject target = objectToDelete.GetTarget();
      if (target is null)
      {
        return;
      }

      // deleteContext is only required once the object is known to belong to a target; earlier
      // returns accept a null context.
      if (deleteContext is null)
      {
        throw new ArgumentNullException(nameof(deleteContext));
      }
      // When the target itself is part of this deletion, no make marking, hooks or fingerprint
      // handling are done for its objects.
      if (deleteContext.IsDeleteObject(target))
      {
        return;
      }

      // Declaration Data Provider
      IObjectTypeInfo objectType = objectToDelete.GetObjectType();

      // Online objects are skipped before the broker is notified.
      if (objectType.IsTypeOf(OnlineObjectData.FullName))
      {
        return;
      }

      // The broker hears about every remaining object, whatever its kind, before the kind-specific
      // steps run.
      BlockDeclarationRelevantChangeBroker.OnBlockDeleting(objectToDelete);

      // For code blocks the OB constant tag is removed, the "not supported after upload" counter
      // of the target is decremented when the block carries that flag, and users are marked for
      // make: through the instruction proxy when the block derives from one, otherwise through
      // ident usages.
      bool isCodeBlock = objectType.IsTypeOf(m_CodeBlockTypeInfo);
      if (isCodeBlock)
      {
        IBlock block = (IBlock)objectToDelete.GetIECPLObject();
        if (block is not null)
        {
          if (block is IPlusCodeBlock plusBlock)
          {
            plusBlock.GetLanguageService<IOBConstantManger>()?.RemoveConstantTag(plusBlock);
          }
          if ((bool)block.GetExpandoBlockAttribute("NotSupportedAfterUpload"))
          {
            ProgramInformation.DecrementNotSupportedAfterUpload(target);
          }
          ICoreObject sourceCodeBlock = objectToDelete.GetLinkedObject(CoreObject.IsDerivedFrom);
          if (sourceCodeBlock is not null)
          {
            MarkInstructionPartsForMake(sourceCodeBlock, deleteContext);
          }
          else
          {
            MarkUsingBlocksViaIdentsForMake(objectToDelete, deleteContext);
          }
        }

        // Telemetry is logged for every code block deletion; null is passed when no IECPL object
        // exists or it is not an ICodeBlock.
        SplBlockHandlingTelemetry.LogBlockDeleted(block as ICodeBlock);

        // The per-language delete hook runs for code blocks and data blocks, but not for user or
        // system data types.
        CallIECPLDeletionHook(objectToDelete, target);
      }
      else if (objectType.IsTypeOf(m_DataBlockTypeInfo))
      {
        // For data blocks only instance DBs make their users check externals; users of other data
        // blocks get the make flag instead.
        MarkForMake(objectToDelete, deleteContext, objectToDelete.IsInstanceDB());
        CallIECPLDeletionHook(objectToDelete, target);
      }
      else if (objectType.IsTypeOf(m_UserDataTypeInfo) || objectType.IsTypeOf(m_SystemDataTypeInfo))
      {
        // User and system data types always make their users check externals.
        MarkForMake(objectToDelete, deleteContext, true);
      }

      // Runs for every kind that reached this point, also kinds not handled above, and marks
      // blocks and instance DBs using the deleted object's interface.
      MarkUsingBlocksAndIDBsForMake(objectToDelete, deleteContext);

      // The field is set only while it is still null, so the first qualifying deletion fixes the
      // target. Only code blocks, data blocks and user data types count, and fail-safe objects and
      // fail-safe UDTs are excluded.
      if (m_InvalidateGlobalFingerprintOfTarget == null
        && (isCodeBlock || objectType.IsTypeOf(m_DataBlockTypeInfo) || objectType.IsTypeOf(m_UserDataTypeInfo)))
      {
        if (!objectToDelete.IsFailsafeObject() && !objectToDelete.IsFailSafeUDT())
        {
          m_InvalidateGlobalFingerprintOfTarget = target;
        }
      }
    }

    private void CallIECPLDeletionHook(ICoreObject objectToDelete, ICoreObject target)
    {
      DlcLocater dlcLocater = objectToDelete.DlcLocater();
      // The compiler description service names the delete hook for this object and target; a null
      // or empty name means no hook is run.
      string deleteHook = dlcLocater.GetCommonService<ICompilerDescriptionService>().GetDeleteHook(objectToDelete, target);
      if (!String.IsNullOrEmpty(deleteHook))
      {
        // The loaded hook is stored under the deleted object in m_BlockDeleteHookMap before the
        // object is prepared for deletion in the Delete hooking context.
        var hook = dlcLocater.LoadDlc<IIECPLDeleteHook>(deleteHook);
        m_BlockDeleteHookMap.Add(objectToDelete, hook);
        hook.PrepareObjectForDeletion(objectToDelete, HookingContext.Delete);
      }
    }

    private void MarkInstructionPartsForMake(ICoreObject proxy, IDeleteContext deleteContext)
    {
      // Stops the recursion at proxies that are part of this deletion or already deleted.
      if (deleteContext.IsDeleteObject(proxy) || proxy.IsDeleted)
      {
        // object will/has already been deleted
        return;
      }

      // First marks the blocks that use this instruction proxy, then walks the interfaces that
      // depend on it.
      MarkForMake(WorkingContext.GetCommonService<IIdentManagerProgramXRef>().DetermineUsagesOfInstructionProxy(proxy), deleteContext);

      // The code block type is resolved from the proxy's own context so that DerivesTo only yields
      // code blocks.
      IObjectTypeInfo codeType = proxy.Context.Meta.GetObjectType(CodeBlockData.TypeId);
      foreach (var plcInterface in proxy.EnumerateLinkedObjects(IECPLInstructionProxyData.DependsOnInverse, false))
      {
        // Code blocks derived from each dependent interface are marked, then the interface itself
        // is searched recursively, so whole chains of dependent proxies are covered.
        MarkForMake(plcInterface.EnumerateLinkedObjects(IECPLInstructionProxyData.DerivesTo, codeType), deleteContext);
        MarkInstructionPartsForMake(plcInterface, deleteContext);
      }
    }

    private static void MarkUsingBlocksAndIDBsForMake(ICoreObject objectToDelete, IDeleteContext deleteContext)
    {
      // The three trailing true flags and the leading false are passed as they stand to
      // EnumerateBlocksWhereInterfaceIsUsed.
      MarkForMake(objectToDelete.EnumerateBlocksWhereInterfaceIsUsed(false, true, true, true), deleteContext);
    }

    private void MarkUsingBlocksViaIdentsForMake(ICoreObject objectToDelete, IDeleteContext deleteContext)
    {
      // The program cross-reference supplies every block that uses the deleted block through
      // idents.
      MarkForMake(WorkingContext.GetCommonService<IIdentManagerProgramXRef>().DetermineUsagesOfBlock(objectToDelete), deleteContext);
    }

    private void MarkForMake(ICoreObject objectToDelete, IDeleteContext deleteContext, bool setExternals = true)
    {
      // Marks every block that the program cross-reference reports as using the given data block.
      MarkForMake(WorkingContext.GetCommonService<IIdentManagerProgramXRef>().GetAllBlocksUsingDatablock(objectToDelete), deleteContext, setExternals);
    }

    private static void MarkForMake(IEnumerable<ICoreObject> blocksToMake, IDeleteContext deleteContext, bool setExternals = true)
    {
      // Itarate without modification of the collection (e.g. linked objects)
      foreach (var blockToMake in blocksToMake)
      {
        // Blocks that are part of this deletion, already deleted or type references are never
        // marked. setExternals chooses between the check-externals flag and the plain make flag.
        if (!deleteContext.IsDeleteObject(blockToMake) && !blockToMake.IsDeleted && !blockToMake.IsTRef)
        {
          if (setExternals)
          {
            if (!MakeUtilities.SetCheckExternals(blockToMake, true))
            {
              continue;
            }
          }
          else
          {
            MakeUtilities.SetMakeBlock(blockToMake, true);
          }
        }
      }
    }
    #endregion
    #endregion transfer from frame-MetaObject


    /// <summary>
    /// Trace method to trace to the BlockLogic feature (for SPL IECPL)
    /// </summary>
    /// <param name="format">The trace format</param>
    /// <param name="args">The arguments</param>
    [Conditional("DEBUG")]
    [ExcludeFromCodeCoverage]
    private static void Trace(string format, params object[] args)
    {
    }
  }
}
