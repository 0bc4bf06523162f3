/*
 * Answers cross-reference queries for one PLC in two ways. Listing queries build a query string
 * from the PLC's type full name and run it in the PLC's object context, and tag listings then keep
 * only the tags that the program cross-reference reports as used. Usage and ident lookups go
 * through the program cross-reference service or a block's ident manager instead, and they
 * register that manager with IdentManagerRegisterMode.DontCommitChanges only for the length of the
 * scan. Most queries first check that the PLC is not deleted or being deleted, and if it is they
 * return false with a null result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Diagnostics.Contract;
using Siemens.Automation.Basics.Services;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.ServiceHandling;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.WStringAdapter;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.Interfaces.Tags;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Welrator.Lang.Toolbox.Legacy.ExceptionHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogicExtensions;
using Siemens.Welrator.PlcLanguages.CPU.DOLExternal;
using Siemens.Welrator.PlcLanguages.DataTypes.DataTypeSystem.UDT;
using Siemens.Welrator.PlcLanguages.DataTypes.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.IdentManagerExtensions;
using Siemens.Welrator.PlcLanguages.ServiceHandling;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.TagExtensions;
using IECPLObject = Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager
{
  /// <summary>
  /// Implements IIdentQueryService explicitly, so its queries can be called only through the
  /// interface; the PLC and its type name are fixed when the object is built.
  /// </summary>
  internal class IdentManagerRequestHandler : IIdentQueryService
  {
    private readonly ICoreObject m_TargetPlc;
    /// <summary>
    /// Read once in the constructor so that every query builder call gets the same type name.
    /// </summary>
    private readonly string m_TargetPlcTypeFullName;

    /// <summary>
    /// Rejects a null PLC because the scoped queries read its context and deletion state.
    /// </summary>
    internal IdentManagerRequestHandler(ICoreObject targetPlc)
    {
      if (targetPlc == null)
        throw new ArgumentNullException("targetPlc");
      this.m_TargetPlc = targetPlc;
      this.m_TargetPlcTypeFullName = this.m_TargetPlc.GetObjectType().FullName;
    }

    /// <summary>
    /// Parses the text in the scope object's context and enumerates it with the scope object as the
    /// only root. The enumerator itself becomes the result. The return is true only when its Count
    /// is above zero, and on zero results the out value is the empty enumerator, not null.
    /// </summary>
    private static bool ExecuteQuery(
      ICoreObject scopeObject,
      string query,
      out IEnumerable objects)
    {
      IQueryExpression query1 = scopeObject.Context.CreateQuery(query);
      IQueryEnumerator queryEnumerator = scopeObject.Context.GetQueryEnumerator(query1, new ICoreObject[] { scopeObject });
      objects = (IEnumerable) queryEnumerator;
      return queryEnumerator.Count > 0;
    }

    /// <summary>
    /// When this is true, callers return false with a null result instead of running a query.
    /// </summary>
    private bool IsScopeUnavailable() => this.m_TargetPlc.IsDeleted || this.m_TargetPlc.IsDeleting;

    /// <summary>
    /// Replaces the query results through the ref parameter with the tags that PlcTagHasUsages
    /// accepts, passing a one-item list holding SWObjectData.FullName. Example: three tags of which
    /// one has usages leave a one-element list and return true; if no tag has usages, the result is
    /// an empty list and false.
    /// </summary>
    private bool GetUsedTags(ref IEnumerable tags)
    {
      List<ICoreObject> objectList = new List<ICoreObject>();
      foreach (ICoreObject tag in tags)
      {
        if (this.ProgramXRef.PlcTagHasUsages(tag, (IEnumerable<string>) new List<string>()
        {
          SWObjectData.FullName
        }))
          objectList.Add(tag);
      }
      tags = (IList) objectList;
      return objectList.Count > 0;
    }

    /// <summary>
    /// Looked up through the PLC's common services on each access rather than stored.
    /// </summary>
    private IIdentManagerProgramXRef ProgramXRef => this.m_TargetPlc.GetCommonService<IIdentManagerProgramXRef>();

    /// <summary>
    /// Only constants in POINTER or ANY format pass, and any other ident fails, so the filtered
    /// sequence can be cast to IConstant.
    /// </summary>
    private static bool IsPointerOrAny(IIdent ident) => ident is IConstant constant && (constant.ConstantFormat == Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.POINTER || constant.ConstantFormat == Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.ANY);

    bool IIdentQueryService.TryGetUsedTagsOfTypeInputOutput(
      IList<string> inputFilter,
      IList<string> outputFilter,
      out IEnumerable tags)
    {
      if (this.IsScopeUnavailable())
      {
        tags = (IEnumerable) null;
        return false;
      }
      string query = IOTagQueryBuilder.CreateFilteredIOQuery(inputFilter, outputFilter, this.m_TargetPlcTypeFullName);
      // The && short-circuits: when the query finds nothing, the usage filter is skipped and tags
      // stays the empty enumerator. When the query does find tags, the filter can still turn the
      // result into false if none of them has usages.
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out tags) && this.GetUsedTags(ref tags);
    }

    bool IIdentQueryService.TryGetUsedTagsOfTypeInputOutputAndPointer(
      out IEnumerable tags)
    {
      if (this.IsScopeUnavailable())
      {
        tags = (IEnumerable) null;
        return false;
      }
      string query = IOTagQueryBuilder.CreateInputOutputAndPointerQuery(this.m_TargetPlcTypeFullName);
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out tags) && this.GetUsedTags(ref tags);
    }

    bool IIdentQueryService.TryGetUsedTagsOfTypeMarker(
      IList<string> markerFilter,
      out IEnumerable tags)
    {
      if (this.IsScopeUnavailable())
      {
        tags = (IEnumerable) null;
        return false;
      }
      MarkerTagQueryBuilder markerTagQueryBuilder = new MarkerTagQueryBuilder();
      string query = markerTagQueryBuilder.CreateMarkerQuery(markerFilter, this.m_TargetPlcTypeFullName);
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out tags) && this.GetUsedTags(ref tags);
    }

    bool IIdentQueryService.TryGetUsedTagsOfTypeTimer(
      IList<string> timerFilter,
      out IEnumerable tags)
    {
      if (this.IsScopeUnavailable())
      {
        tags = (IEnumerable) null;
        return false;
      }
      string query = TimerCounterTagQueryBuilder.CreateQuery(timerFilter, this.m_TargetPlcTypeFullName, WelratorAddressRange.Timer);
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out tags) && this.GetUsedTags(ref tags);
    }

    bool IIdentQueryService.TryGetUsedTagsOfTypeCounter(
      IList<string> counterFilter,
      out IEnumerable tags)
    {
      if (this.IsScopeUnavailable())
      {
        tags = (IEnumerable) null;
        return false;
      }
      string query = TimerCounterTagQueryBuilder.CreateQuery(counterFilter, this.m_TargetPlcTypeFullName, WelratorAddressRange.Counter);
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out tags) && this.GetUsedTags(ref tags);
    }

    bool IIdentQueryService.TryGetUsedPointers(
      IIdentManagerExternal identManager,
      out IEnumerable<IConstant> pointers)
    {
      // Uses only the given ident manager and skips the scope check; a null from GetIdentsByType
      // becomes false with null pointers.
      IEnumerable<IIdent> identsByType = identManager.GetIdentsByType(typeof (IConstant));
      if (identsByType == null)
      {
        pointers = (IEnumerable<IConstant>) null;
        return false;
      }
      // This LINQ chain is deferred: Any runs the filter once here, and every later enumeration by
      // the caller runs it again.
      pointers = identsByType.Where<IIdent>(new Func<IIdent, bool>(IdentManagerRequestHandler.IsPointerOrAny)).Cast<IConstant>();
      return pointers.Any<IConstant>();
    }

    bool IIdentQueryService.TryGetAllUDTs(out IEnumerable blocks, bool sortByNumber)
    {
      if (this.IsScopeUnavailable())
      {
        blocks = (IEnumerable) null;
        return false;
      }
      // Block listings return the query results unchanged, without the usage filter that tag
      // listings apply.
      string query = BlockQueryBuilder.CreateQueryToGetAllUDTs(this.m_TargetPlcTypeFullName, sortByNumber);
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out blocks);
    }

    bool IIdentQueryService.TryGetAllBlocksOfTypeOB(out IEnumerable blocks)
    {
      if (this.IsScopeUnavailable())
      {
        blocks = (IEnumerable) null;
        return false;
      }
      string query = BlockQueryBuilder.CreateQueryToGetAllOBs(this.m_TargetPlcTypeFullName);
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out blocks);
    }

    bool IIdentQueryService.TryGetAllBlocksOfTypeCB(out IEnumerable blocks)
    {
      if (this.IsScopeUnavailable())
      {
        blocks = (IEnumerable) null;
        return false;
      }
      string query = BlockQueryBuilder.CreateQueryToGetAllCBs(this.m_TargetPlcTypeFullName);
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out blocks);
    }

    bool IIdentQueryService.TryGetAllBlocksByTypeExceptOBs(
      IList<string> typeFilter,
      out IEnumerable blocks)
    {
      if (this.IsScopeUnavailable())
      {
        blocks = (IEnumerable) null;
        return false;
      }
      string query = BlockQueryBuilder.CreateQueryToGetAllBlocksExcludedOBs(this.m_TargetPlcTypeFullName, typeFilter);
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out blocks);
    }

    IEnumerable<IIdent> IIdentQueryService.TryGetAllRelatedIdentsFromBlock(
      IList<Type> identTypeFilter,
      IIdentManagerExternal identManager)
    {
      // Bad arguments throw rather than yield an empty sequence: a null or empty filter, a null
      // manager, or a manager that is not initialized.
      if (identTypeFilter == null)
        throw new ArgumentNullException(nameof (identTypeFilter));
      if (identTypeFilter.Count == 0)
        throw new ArgumentException("identTypeFilter is empty");
      if (identManager == null)
        throw new ArgumentNullException(nameof(identManager));
      if (!identManager.IsInitialized)
        throw new ArgumentException("IdentManager is not initialized but used for getting Idents. Ensure to be registered.");
      IEnumerable<IIdent> idents = Enumerable.Empty<IIdent>();
      // GetIdentsByType is called once for each filter type in filter order, and the results are
      // chained with Concat. Concat keeps duplicates, so an ident returned for two filter types
      // appears twice.
      identTypeFilter.ForEach<Type>((Action<Type>) (f => idents = idents.Concat<IIdent>(identManager.GetIdentsByType(f))));
      return idents;
    }

    bool IIdentQueryService.TryGetAllIdentsReferencingToBlock(
      IList<Type> identTypeFilter,
      IIdentManagerExternal identManager,
      out IEnumerable<IIdent> idents)
    {
      if (identTypeFilter == null)
        throw new ArgumentNullException(nameof (identTypeFilter));
      if (identTypeFilter.Count == 0)
        throw new ArgumentException("identTypeFilter is empty");
      if (identManager == null)
        throw new ArgumentNullException(nameof(identManager));
      if (!identManager.IsInitialized)
        throw new ArgumentException("IdentManager is not initialized but used for getting Idents. Ensure to be registered.");
      // The block being searched for is the manager's context object. The cross-reference service
      // is loaded through the working context's DLC manager, so this method needs neither the
      // stored PLC nor its deletion check.
      ICoreObject contextObject = identManager.ExternalContext.ContextObject;
      IIdentManagerProgramXRef programXref = contextObject.Context.WorkingContext.DlcManager.LoadByDlcId<IIdentManagerProgramXRef>(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Iecpl.IdentManagerProgramXRef);
      IEnumerable<ICoreObject> coreObjects = programXref.DetermineUsagesOfBlock(contextObject);
      IList<IIdent> ident = (IList<IIdent>) new List<IIdent>();
      foreach (ICoreObject iecObject in coreObjects)
      {
        // Each user is resolved to its block logic. A user without block logic is allowed only if
        // it is a block or UDT instance supervision container, a variable table or the trace PLC
        // configuration type; any other such user aborts the whole query with CrossRefException.
        IECPLObject blockLogic = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(iecObject) as IECPLObject;
        if (blockLogic == null)
        {
          if (!iecObject.IsTypeOf(BlockInstSupervisionContainerData.FullName) && !iecObject.IsTypeOf(VarTableData.FullName) && !iecObject.IsTypeOf(UDTInstSupervisionContainerData.FullName) && !iecObject.IsTypeOf("Siemens.TechTrace.Device.Plc.Model.V14.TracePlcConfigurationData"))
            throw new CrossRefException("could not load block BL - TRef?", "caller");
        }
        else
        {
          // The user's ident manager is registered only for this scan, and its registration handle
          // is disposed when the using block ends.
          using (blockLogic.IdentManager.Register(IdentManagerRegisterMode.DontCommitChanges))
          {
            // Called through the interface because the method is implemented explicitly; its
            // argument checks therefore apply to each user's ident manager.
            IEnumerable<IIdent> relatedIdents = ((IIdentQueryService) this).TryGetAllRelatedIdentsFromBlock(identTypeFilter, blockLogic.IdentManager);
            // The foreach casts each related ident to ITypeOperand, so the filter types must yield
            // only such idents or the loop throws InvalidCastException.
            foreach (ITypeOperand itypeOperand in relatedIdents)
            {
              // Keeps only operands whose block is the searched block and drops any references the
              // user makes to other blocks.
              if (itypeOperand.GetBlock() == contextObject)
                ident.Add((IIdent) itypeOperand);
            }
          }
        }
      }
      idents = ident;
      // idents is the filled list, so Any and later enumerations do not rescan the users.
      return idents.Any<IIdent>();
    }

    bool IIdentQueryService.TryGetAllBlocksExcludedSfcSfb(out IEnumerable blocks)
    {
      if (this.IsScopeUnavailable())
      {
        blocks = (IEnumerable) null;
        return false;
      }
      string query = BlockQueryBuilder.CreateQueryToGetAllBlocksExcludedSfcSfb(this.m_TargetPlcTypeFullName);
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out blocks);
    }

    bool IIdentQueryService.TryGetAllInstructionsUsingInstructionProxy(
      ICoreObject instructionProxy,
      out IEnumerable<IIdent> idents)
    {
      if (instructionProxy == null)
        throw new ArgumentNullException(nameof (instructionProxy));
      IIdentManagerProgramXRef programXref = instructionProxy.Context.WorkingContext.DlcManager.LoadByDlcId<IIdentManagerProgramXRef>(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Iecpl.IdentManagerProgramXRef);
      IEnumerable<ICoreObject> proxyUsages = programXref.DetermineUsagesOfInstructionProxy(instructionProxy);
      IList<IIdent> ident = (IList<IIdent>) new List<IIdent>();
      // A fixed filter: only instruction idents are collected from each user.
      IList<Type> identTypeFilter = (IList<Type>) new List<Type>()
      {
        typeof (IInstruction)
      };
      foreach (ICoreObject iecObject in proxyUsages)
      {
        IECPLObject blockLogic = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(iecObject) as IECPLObject;
        if (blockLogic == null)
        {
          if (!iecObject.IsTypeOf(BlockInstSupervisionContainerData.FullName) && !iecObject.IsTypeOf(VarTableData.FullName) && !iecObject.IsTypeOf(UDTInstSupervisionContainerData.FullName) && !iecObject.IsTypeOf("Siemens.TechTrace.Device.Plc.Model.V14.TracePlcConfigurationData"))
            throw new CrossRefException("could not load block BL - TRef?", "caller");
        }
        else
        {
          using (blockLogic.IdentManager.Register(IdentManagerRegisterMode.DontCommitChanges))
          {
            IEnumerable<IIdent> relatedIdents = ((IIdentQueryService) this).TryGetAllRelatedIdentsFromBlock(identTypeFilter, blockLogic.IdentManager);
            // Each instruction ident is cast to IInstructionInternal to reach its linked library
            // proxy.
            foreach (IInstructionInternal instructionInternal in relatedIdents)
            {
              // A match is the same proxy object, compared by reference equality.
              if (instructionInternal.GetLinkedLibraryProxy() == instructionProxy)
                ident.Add((IIdent) instructionInternal);
            }
          }
        }
      }
      idents = ident;
      return idents.Any<IIdent>();
    }

    bool IIdentQueryService.TryGetAllUsedTagsInCodeBlocksForSelection(
      int addressRange,
      int byteAddress,
      int operandWidth,
      AssignmentConstants.IQMColumnIndices columnId,
      string targetCpu,
      out IEnumerable tags)
    {
      if (this.IsScopeUnavailable())
      {
        tags = (IEnumerable) null;
        return false;
      }
      // This query is built only from the address and CPU arguments, not from the stored PLC type
      // name, but it still runs in the PLC's context.
      string query = TagQueryBuilder.CreateFilteredTagQueryForSelectionProvider(addressRange, byteAddress, operandWidth, columnId, targetCpu);
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out tags) && this.GetUsedTags(ref tags);
    }

    bool IIdentQueryService.TryGetTagUsers(
      ICoreObject tagObject,
      out IEnumerable tagUsers)
    {
      if (this.IsScopeUnavailable())
      {
        tagUsers = (IEnumerable) null;
        return false;
      }
      // The service's result is passed out as it is; Any only tests whether there is at least one
      // user.
      IEnumerable<ICoreObject> coreObjects = this.ProgramXRef.DetermineUsagesOfPlcTag(tagObject);
      tagUsers = (IEnumerable) coreObjects;
      return coreObjects.Any<ICoreObject>();
    }

    bool IIdentQueryService.TryGetTagsUsedByBlock(
      ICoreObject blockObject,
      out IEnumerable tags)
    {
      if (blockObject == null)
        throw new ArgumentNullException(nameof (blockObject));
      if (this.IsScopeUnavailable())
      {
        tags = (IEnumerable) null;
        return false;
      }
      // Resolves the block's IECPL object and reads its simple accesses. Null tag references are
      // skipped, and the Contains check keeps each tag only once even when the block accesses it
      // many times.
      IECPLObject iecplObject = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetIECPLObject(blockObject);
      IIdentManagerExternal identManager = iecplObject.IdentManager;
      PEList<ICoreObject> peList = new PEList<ICoreObject>();
      using (identManager.Register(IdentManagerRegisterMode.DontCommitChanges))
      {
        IEnumerable<IIdent> identsByType = identManager.GetIdentsByType(typeof (ISimpleAccess));
        foreach (ISimpleAccess simpleAccess in identsByType)
        {
          ICoreObject tagRef = simpleAccess.TagRef;
          if (tagRef != null && !peList.Contains(tagRef))
            peList.Add(tagRef);
        }
      }
      tags = (IEnumerable) peList;
      return peList != null && peList.Count > 0;
    }

    bool IIdentQueryService.TryGetBlockUsers(
      ICoreObject blockObject,
      out IEnumerable blockUsers)
    {
      if (this.IsScopeUnavailable())
      {
        blockUsers = (IEnumerable) null;
        return false;
      }
      blockUsers = (IEnumerable) this.ProgramXRef.DetermineUsagesOfBlock(blockObject);
      // MoveNext on a new enumerator tests for at least one user without walking all of them.
      return blockUsers != null && blockUsers.GetEnumerator().MoveNext();
    }

    bool IIdentQueryService.TryGetBlocksUsedBy(
      ICoreObject blockObject,
      BlockClass blockType,
      out IEnumerable usedBlocks)
    {
      // usedBlocks is set to null first, so the early return leaves it null.
      usedBlocks = (IEnumerable) null;
      if (this.IsScopeUnavailable())
        return false;
      PEList<ICoreObject> peList = new PEList<ICoreObject>();
      IECPLObject iecplObject = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetIECPLObject(blockObject);
      IIdentManagerExternal identManager = iecplObject.IdentManager;
      using (identManager.Register(IdentManagerRegisterMode.DontCommitChanges))
      {
        IEnumerable<IIdent> idents;
        // Instance variants map to the same ident types as their base classes, for example
        // Instance_FB reads only IFBBlock idents. FC and FB lookups pass false as the second
        // argument, while DB lookups use the default. Any other block class collects FC, FB and DB
        // idents in that order.
        switch (blockType)
        {
          case BlockClass.DB:
          case BlockClass.Instance_DB:
            idents = identManager.GetIdentsByType(typeof (IDBBlock));
            break;
          case BlockClass.FC:
          case BlockClass.Instance_FC:
            idents = identManager.GetIdentsByType(typeof (IFCBlock), false);
            break;
          case BlockClass.FB:
          case BlockClass.Instance_FB:
            idents = identManager.GetIdentsByType(typeof (IFBBlock), false);
            break;
          default:
            List<IIdent> identList = new List<IIdent>();
            identList.AddRange(identManager.GetIdentsByType(typeof (IFCBlock), false));
            identList.AddRange(identManager.GetIdentsByType(typeof (IFBBlock), false));
            identList.AddRange(identManager.GetIdentsByType(typeof (IDBBlock)));
            idents = (IEnumerable<IIdent>) identList;
            break;
        }
        // Each ident is cast to ITypeOperand. Its block is kept once, and a null block is skipped.
        foreach (ITypeOperand typeOperand in idents)
        {
          ICoreObject block = typeOperand.GetBlock();
          if (block != null && !peList.Contains(block))
            peList.Add(block);
        }
      }
      usedBlocks = (IEnumerable) peList;
      return peList != null && peList.Count > 0;
    }

    bool IIdentQueryService.TryGetAllBlocksByType(
      IList<string> identTypeFilter,
      out IEnumerable blocks)
    {
      if (this.IsScopeUnavailable())
      {
        blocks = (IEnumerable) null;
        return false;
      }
      // identTypeFilter goes to the query builder as it is; an empty or null filter is handled
      // there.
      string query = BlockQueryBuilder.CreateQueryToGetBlocksByType(this.m_TargetPlcTypeFullName, identTypeFilter);
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out blocks);
    }

    bool IIdentQueryService.TryGetAllCodeBlocks(out IEnumerable codeBlocks)
    {
      if (this.IsScopeUnavailable())
      {
        codeBlocks = (IEnumerable) null;
        return false;
      }
      string query = BlockQueryBuilder.CreateQueryToGetAllCodeBlocks(this.m_TargetPlcTypeFullName);
      // Like the other block listings, this returns the raw query results with no usage filter.
      return IdentManagerRequestHandler.ExecuteQuery(this.m_TargetPlc, query, out codeBlocks);
    }
  }
}
