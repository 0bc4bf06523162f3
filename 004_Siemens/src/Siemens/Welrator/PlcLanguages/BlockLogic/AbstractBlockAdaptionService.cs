using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// This is an abstract BlockAdaptionService which provides functionality for
  /// all derived types. It handles TimeStamps, SaveHints and also takes care
  /// for the adaption of symbols in the block interface symbols when the user changes
  /// the symbols of the symboltable.
  /// Also the derived classes provide the <code>UpdateSource</code> method, which will be called
  /// at the end of <code>Adapt</code> ant takes care that the source of a block
  /// has the same state as the block interface. It is only called when the derived class is a block.
  /// </summary>
  public abstract class AbstractBlockAdaptionService : IBlockAdaptionService, IRequieredServicesForInvalidStructureIdentRemove
  {
    #region fields
    /// <summary>
    /// The ident consistency manager of this block adaption service.
    /// </summary>
    private readonly IIdentConsistencyManager m_IdentConsistencyManager;

    /// <summary>
    /// The block of this block adaption service.
    /// </summary>
    private readonly IIECPLObject m_Block;

    /// <summary>
    /// A service that removes invalid structure idents if there are no real xrefs.
    /// </summary>
    private IInvalidStructureIdentsRemoveService m_InvalidStructureIdentsRemoveService; 
    #endregion

    #region constructor
    /// <summary>
    /// Creates a block adaption service for the given block.
    /// </summary>
    /// <param name="identConsistencyManager">The ident consistency manager</param>
    /// <param name="block">The block to adapt</param>
    protected AbstractBlockAdaptionService(IIdentConsistencyManager identConsistencyManager, IIECPLObject block)
    {
      if (block == null)
      {
        throw new ArgumentNullException("block");
      }

      if (identConsistencyManager == null)
      {
        throw new ArgumentNullException("identConsistencyManager");
      }

      m_Block = block;
      m_IdentConsistencyManager = identConsistencyManager;
    }
    #endregion

    #region public interface
    /// <summary>
    /// Adapts the block to the current state of the ident manager. If the given block
    /// is a block (FB, FC or OB) then also the source file will be adapted.
    /// </summary>
    /// <param name="adaptSource">When true, then also the source file will be adapted
    /// if the given block is a block (FB, FC or OB), when false, then the source file will not
    /// be adapted.</param>
    /// <returns><code>True</code> when the block is/could be adapted, otherwise <code>false</code></returns>
    public bool Adapt(bool adaptSource = true)
    {
      // A read-only PLC is never adapted; false tells the caller nothing was attempted.
      if (m_Block.PLC.IsReadonly)
      {
        return false;
      }

      // Check for pending khp upgrade operations and execute them to ensure a proper
      // adaption via the block adapter service even when the block has just been loaded
      // in the context of a khp source knowhow download:
      var blockUpgradeService = m_Block.GetLanguageService<IBlockUpgradeService>();
      // If there is khp upgrade going on, adustment of the block will be done inside Upgrade()
      if (blockUpgradeService != null && blockUpgradeService.HasKhpUpgradePending())
      {
        // A failed KHP upgrade aborts the adaption, since the block may not be in a state the
        // ident manager can check.
        if (!blockUpgradeService.Upgrade())
        {
          return false;
        }
      }

      var identManager = m_Block.IdentManager;
      bool adaptInstructions;

      // Revalidating external types runs in its own disabled-update scope so that its result is
      // settled before CheckIdents reads the idents below.
      using (identManager.Register(IdentManagerRegisterMode.DisableUpdateOnChange))
      // <== code in here is surround by a notify change disable / enable
      {
        // Extend hidden interface if necessary:
        adaptInstructions = m_Block.BlockInterface.RevalidateExternalTypes();
      }  // <== code in here is surround by a notify change disable / enable

      using (identManager.Register(IdentManagerRegisterMode.DisableUpdateOnChange))
      // <== code in here is surround by a notify change disable / enable
      using (EditScope())
      {
        // Get all invalid idents from the ident manager and...
        IList<IdentCheckResult> invalidIdents = identManager.CheckIdents();
        // Invalid structure idents with only hidden cross references are removed first, so they
        // are not adapted or reported as changes.
        InvalidStructureIdentsRemoveService.RemoveInvalidStructureIdentsWithHiddenXRefs(invalidIdents);

        // only load interface changes are relevant... compare NetEditIterator
        ClearListIfNoLoadRelevantChanges(identManager, invalidIdents);

        // adapt OB assigns in the Interface and the Source.
        RemoveInterfaceChangedIdentsFromList(invalidIdents);

        var compileUnitsAndTokens = new Dictionary<ICompileUnit, UpdateForEditToken>();
        var block = m_Block as IBlock;

        // This variable causes adaption of code jumps to take place even if only block
        // interface changes have been detected.
        var performCodeUpdate = adaptSource && block != null;

        if (performCodeUpdate)
        {
          PrepareUpdateSource(block, invalidIdents, compileUnitsAndTokens);
        }

        // The second argument tells the consistency manager whether any invalid idents remain
        // after the filtering above.
        m_IdentConsistencyManager.BeginAdapt(m_Block, invalidIdents.Count > 0);

        // !! AdaptIdents has to be called, before UpdateSource is called, 
        // because UpdateSource requires adapted idents. !!
        IOperandUpdateInfoCollection invalidIdentsAndOperandUpdateInfos = new OperandUpdateInfoCollection();

        if (invalidIdents.Count > 0)
        { 
          // AdaptIdents must run before UpdateSource, because the source update works on the
          // adapted idents and their operand update infos.
          invalidIdentsAndOperandUpdateInfos = AdaptIdents(invalidIdents, identManager);

          if (invalidIdentsAndOperandUpdateInfos.Count > 0)
          {
            // Something was changed -> set timestamp to 'now', but not the SaveHints and not the ChangeState!
            m_Block.TimeStamps.Set(TimestampType.BlockInterfaceAssignment, default(DateTime));
            adaptInstructions = true;
            List<OperandUpdateInfo> listOfAdaptedHeaderInfos;
            // Key 0 holds the updates for the block header, which the block interface adapts
            // itself.
            if (invalidIdentsAndOperandUpdateInfos.TryGetValue(0, out listOfAdaptedHeaderInfos))
            {
              if (m_Block.BlockInterface.AdaptIdents(listOfAdaptedHeaderInfos))
              {
                // A successful interface adaption can invalidate further idents, so they are
                // checked and adapted once more and merged into the first result.
                invalidIdents = identManager.CheckIdents();
                if (invalidIdents.Count > 0)
                {
                  var invalidIdentsAndOperandUpdateInfosAfterBlockInterfaceAdaption = AdaptIdents(invalidIdents, identManager);
                  invalidIdentsAndOperandUpdateInfos = MergeOperandUpdateInfosAfterAdaption(invalidIdentsAndOperandUpdateInfos, invalidIdentsAndOperandUpdateInfosAfterBlockInterfaceAdaption);
                }
              }
            }
          }
        }

        if (performCodeUpdate)
        {
          // The KHP compile state is updated before UpdateSource so that its change flag is
          // included in what the source update and EndAdapt see.
          UpdateCompileStateForKHPBlock(ref adaptInstructions, identManager);

          // code adaption has to be done last
          UpdateSource(block, invalidIdentsAndOperandUpdateInfos,
            compileUnitsAndTokens, ref adaptInstructions);
        }

        // EndAdapt is always reached inside the edit scope, so EndEdit follows it when the scope
        // is disposed.
        m_IdentConsistencyManager.EndAdapt(m_Block, adaptInstructions);
      }  // <== code in here is surround by a notify change disable / enable

      return true;
    }

    /// <summary>
    /// Merges the given adaption results.
    /// </summary>
    /// <param name="originIdentsChanged">
    /// The operand update informations, which are directly caused by the <see cref="AdaptIdents"/>
    /// method.
    /// </param>
    /// <param name="identsChangedAfterBlockInterfaceAdaption">
    /// The result of the block interface adaption <see cref="IBlock.BlockInterface.AdaptIdents(IList{OperandUpdateInfo})"/>.
    /// </param>
    private IOperandUpdateInfoCollection MergeOperandUpdateInfosAfterAdaption(IDictionary<int, List<OperandUpdateInfo>> originIdentsChanged, IDictionary<int, List<OperandUpdateInfo>> identsChangedAfterBlockInterfaceAdaption)
    {
      // Adds the second result into the first dictionary in place: lists of a shared net are
      // appended, new nets are added, and the first dictionary is wrapped in the returned
      // collection.
      if (identsChangedAfterBlockInterfaceAdaption == null)
      {
        throw new ArgumentNullException("identsChangedAfterBlockInterfaceAdaption");
      }

      if (originIdentsChanged == null)
      {
        throw new ArgumentNullException("originIdentsChanged");
      }

      foreach (int netIDAfterAdaption in identsChangedAfterBlockInterfaceAdaption.Keys)
      {
        List<OperandUpdateInfo> operandUpdateInfosOfNet;
        if (originIdentsChanged.TryGetValue(netIDAfterAdaption, out operandUpdateInfosOfNet))
        {
          // Entries after interface adaption come after the original ones of the same net, keeping
          // their order.
          operandUpdateInfosOfNet.AddRange(identsChangedAfterBlockInterfaceAdaption[netIDAfterAdaption]);
        }
        else
        {
          originIdentsChanged.Add(netIDAfterAdaption, identsChangedAfterBlockInterfaceAdaption[netIDAfterAdaption]);
        }
      }
      return new OperandUpdateInfoCollection(originIdentsChanged);
    }

    /// <summary>
    /// Adapts the compile state of Konw-How-Protected blocks if necessary
    /// </summary>
    /// <param name="anythingChanged">
    /// Flag indicating whether the compile state of the block has changed.
    /// Out parameter handed over to the caller.
    /// </param>
    /// <param name="identManager">The ident manager of the block</param>
    private void UpdateCompileStateForKHPBlock(ref bool anythingChanged, IIdentManagerExternal identManager)
    {
      // If the block is know-how-protected the change state must not be 'Clean'...
      if (m_Block.CurrentChangeState == ChangeState.CompileSuccessful &&
        m_Block.IsKnowHowProtected && !m_Block.IsKnowHowProtectionActive(false))
      {
        // ...and if the block contains embedded calls, the compile state is updated (to changed).
        // This is the case for KHP calls which are taken from S7_NOKHP.

        // If the block itself is know-how-protected we need to update the compile state when an embedded block was changed
        foreach (var instruction in identManager.GetIdentsByType(typeof(IInstruction), true))
        {
          if ((instruction.IdentState & IdentStates.KhpEmbeddedCallChanged) == IdentStates.KhpEmbeddedCallChanged)
          {
            m_Block.CurrentChangeState = ChangeState.Changed;
            anythingChanged = true;
            break;
          }
        }
      }
    } 

    /// <summary>
    /// Tests whether the list of changed idents contains at least one that is load relevant.
    /// If there are no load relevant changes, the list will be cleared in order to prevent
    /// invocation of unneccessary logic for block adaption or code update.
    /// Currently PLA only reports load-relevant changes, hence the following code doesn't
    /// do anything. It's kept as a safeguard in case we get to present more fine-grained
    /// change information to the clients of Ident Manager in future.
    /// </summary>
    /// <param name="identManager">the ident manager of the block</param>
    /// <param name="listOfIdentCheckResults">
    /// A list of all idents with the given ident state, which were found by invoking
    /// <see cref="IIdentManagerExternal.CheckIdents"/>.
    /// Out parameter. State maybe changed.
    /// </param>
    private void ClearListIfNoLoadRelevantChanges(IIdentManagerExternal identManager, IList<IdentCheckResult> listOfIdentCheckResults)
    {
      // An empty list stays empty; one load-relevant entry keeps the whole list, including
      // irrelevant entries.
      bool containsRelevantChanges = listOfIdentCheckResults.Any((IdentCheckResult identCheckResult) => IdentCheckResultIsLoadRelevant(identManager, identCheckResult));
      if (!containsRelevantChanges)
      {
        listOfIdentCheckResults.Clear();
      }
    }

    /// <summary>
    /// Determines if the ident was merged, because the the upper bound or the lower bound has changed, when this is the case
    /// the ident is not load relevant.
    /// </summary>
    /// <param name="identManager">the ident manager</param>
    /// <param name="identCheckResult">the ident to check</param>
    /// <returns>true when ident is load relevant, false when ident is not load relevant</returns>
    private bool IdentCheckResultIsLoadRelevant(IIdentManagerExternal identManager, IdentCheckResult identCheckResult)
    {
      var parentIdent = identManager.Get(identCheckResult.RefId);
      // A pure bounds change without an internal state change, or an interface change on a simple
      // access, does not need a load; anything else does.
      bool isBound = identCheckResult.IdentState == IdentStates.BoundsInvalid && !identCheckResult.InternalStateModified;
      bool  isAccessPathChange = parentIdent is ISimpleAccess && identCheckResult.IdentState == IdentStates.BlockInterfaceChanged 
        && (identCheckResult.InternalState == IdentModified.Yes || !identCheckResult.InternalStateModified);


      bool isNotKindOfChangeCausingLoad = isBound | isAccessPathChange;
      return isNotKindOfChangeCausingLoad == false;
    }

    /// <summary>
    /// Removes the block interface changed idents from the given list.
    /// This is necessary to be able to break when there are no ident mistakes.
    /// Otherwise the user will get no changes of OB-Assings made in the step manager.
    /// </summary>
    /// <param name="listofidents">All known idents</param>
    /// <returns>true -> something was removed, false -> otherwise</returns>
    private bool RemoveInterfaceChangedIdentsFromList(IList<IdentCheckResult> listofidents)
    {
      bool somethingHappened = false;

      IList<IdentCheckResult> removeIdetsihList = new List<IdentCheckResult>();
      if (listofidents != null && listofidents.Count > 0)
      {
        foreach (IdentCheckResult identihList in listofidents)
        {
          // Only BlockInterfaceInfo idents in ElementBlockInterfaceInfo state are removed; they
          // are collected first because the list cannot be changed while iterating it.
          if (identihList.IdentState == IdentStates.ElementBlockInterfaceInfo
            && identihList.IdentType.FullName.Equals("Siemens.Simatic.PlcLanguages.IdentManager.BlockInterfaceInfo"))
          {
            removeIdetsihList.Add(identihList);
          }
        }
        if (removeIdetsihList.Count > 0)
        {
          foreach (IdentCheckResult identihList in removeIdetsihList)
          {
            listofidents.Remove(identihList);
          }
          somethingHappened = true;
        }
      }
      return somethingHappened;
    }

    /// <summary>
    /// Creates an code edit scope on this block. This implementation will
    /// register the block to BlockRegistry load context (s. IIdentConsistencyManager.BeginEdit()).
    /// </summary>
    /// <returns>An IDiposable instance which will call
    /// <code>IIdentConsistencyManager.EndEdit()</code>
    /// when the code edit scope is left.</returns>
    private OnDisposeDo EditScope()
    {
      // BeginEdit and EndEdit are paired by the returned disposable, so every exit of the using
      // block ends the edit.
      m_IdentConsistencyManager.BeginEdit(m_Block);

      return OnDispose.Invoke(() => m_IdentConsistencyManager.EndEdit(m_Block));
    } 
    #endregion

    #region  pre/post update code
    #region UpdateSource

    /// <summary>
    /// Updates the source of the given block so that the source has the same state
    /// as the block interface.
    /// </summary>
    /// <param name="block">The container of the source to update</param>
    /// <param name="adaptedIdents">All adapted idents1</param>
    /// <param name="compileUnitsAndTokens">An out parameter where all CompileUnits and their tokens
    /// will be placed where those tokens are required in XXXAfterUpdateForEdit methods</param>
    /// <param name="anythingChanged">
    /// Out parameter which is <code>true</code> when this method detects that
    /// changes have been made (no changed: there was no OB listed in the invalidsources),
    /// otherwise <code>false</code>
    /// </param>
    protected abstract void UpdateSource(IBlock block, IOperandUpdateInfoCollection adaptedIdents,
      IDictionary<ICompileUnit, UpdateForEditToken> compileUnitsAndTokens, ref bool anythingChanged);

    protected abstract void PrepareUpdateSource(
      IBlock block,
      IList<IdentCheckResult> invalidIdents,
      IDictionary<ICompileUnit, UpdateForEditToken> compileUnitsAndTokens);
    #endregion
    #endregion

    #region BlockAdaptionServices
    /// <summary>
    /// Gets the service which removes invalid structure idents.
    /// </summary>
    private IInvalidStructureIdentsRemoveService InvalidStructureIdentsRemoveService
    {
      get
      {
        // Created lazily on first use and then reused for this service.
        return m_InvalidStructureIdentsRemoveService ?? (m_InvalidStructureIdentsRemoveService = new InvalidStructureIdentsRemoveService(this));
      }
    }

    /// <summary>
    /// This method will adapt invalid idents to types and symbols which still exist.
    /// </summary>
    private static OperandUpdateInfoCollection AdaptIdents(IList<IdentCheckResult> invalidIdents, IIdentManagerExternal identManager)
    {
      var mergeNotificationCollector = new IdentMergeNotificationCollector(identManager);
      // The collector is subscribed while identManager.AdaptIdents runs, so merge notifications
      // raised by it are collected here.
      OperandUpdateInfoCollection collection;
      using (mergeNotificationCollector.Collect())
      {
        collection = new OperandUpdateInfoCollection(identManager.AdaptIdents(invalidIdents));
      }
      // Merge notifications of the collector are added to the results of AdaptIdents, keyed by
      // network id.
      collection.Add(mergeNotificationCollector.CollectedOperandUpdateInfos);
      return collection;
    }
    #endregion
    #region  Get CompileUnit-informations
    /// <summary>
    /// Searches for an ident in the collections of Method, Symboltable and FunctionDeclaration
    /// </summary>
    /// <param name="identCheckResult">The element which will be returned</param>
    /// <returns>The ident to the refId, or null if noting was found</returns>
    public IIdent GetIdentFromIdentCheckResult(IdentCheckResult identCheckResult)
    {
      return m_Block.IdentManager.Get(identCheckResult.RefId);
    }

    /// <summary>
    /// Gets the programming language of the codegroup
    /// </summary>
    /// <param name="netId">The netId of the netwerk</param>
    /// <returns>The programming language of the netwerk (LAD, STL, FBD), which has the netID</returns>
    public ProgrammingLanguage GetCompileUnitLanguage(int netId)
    {
      var asBlock = m_Block as IBlock;
      // Non-block objects have no compile units and report Unknown.
      return asBlock == null ? ProgrammingLanguage.Unknown : asBlock.CompileUnits.GetCompileUnit(netId).ProgrammingLanguage;
    }    
    #endregion

    #region Auxiliary classes

    private sealed class IdentMergeNotificationCollector
    {
      private readonly INotificationServiceIdent m_NotificationServiceIdent;
      private readonly IIdentManagerExternal m_IdentManager;
      private readonly IOperandUpdateInfoCollection m_CollectedOperandUpdateInformation;
      private IIdentManagerCookie m_NotificationId;
      

      public IdentMergeNotificationCollector(IIdentManagerExternal identManager)
      {
        m_IdentManager = identManager;
        m_NotificationServiceIdent = m_IdentManager.GetService<INotificationServiceIdent>();
        m_CollectedOperandUpdateInformation = new OperandUpdateInfoCollection();
      }

      public IOperandUpdateInfoCollection CollectedOperandUpdateInfos
      {
        get { return m_CollectedOperandUpdateInformation; }
      }

      public OnDisposeDo Collect()
      {
        BeginCollect();
        return OnDispose.Invoke(EndCollect);
      }

      private void BeginCollect()
      {
       // Only IdentMerged changes after they happen are reported; the cookie is kept to query the
       // merged idents and to unsubscribe.
       m_NotificationId =  m_NotificationServiceIdent.SubscribeForIdentsOfParent(NotificationType.AfterChanged, IdentChangeTypes.IdentMerged, NotificationHandler);
      }

      private void EndCollect()
      { 
        m_NotificationServiceIdent.UnsubscribeNotification(m_NotificationId);
      }

      private void NotificationHandler(NotificationType notificationType, IdentChangeTypes identChangeTypes, IIdentChanges identChanges)
      {
        foreach (MergedIdents mergedIdents in identChanges.GetMergedIdents(m_NotificationId))
        {
          int identRefId = mergedIdents.TargetIdentRefId;
          IIdent ident = m_IdentManager.Get(identRefId);
          IEnumerable<int> netIds = GetRelevantNetIds(ident);
          foreach (int netId in netIds)
          {
            List<OperandUpdateInfo> operandUpdateInfos;
            if (!m_CollectedOperandUpdateInformation.TryGetValue(netId, out operandUpdateInfos))
            {
              operandUpdateInfos = new List<OperandUpdateInfo>();
              // A list is created per network on first use so merges from several idents in the
              // same network share one list.
              m_CollectedOperandUpdateInformation[netId] = operandUpdateInfos;
            }

            foreach (int deletedIdentRefId in mergedIdents.DeletedIdentRefId)
            {
              // One update is recorded per deleted ident, pointing from the deleted ref id to the
              // merge target.
              var operandUpdateInfo = new OperandUpdateInfo(SyntaxCheckReason.IdentMerged, deletedIdentRefId, identRefId, IdentChangeTypes.None, ExtendedIdentChangeTypes.None);
              operandUpdateInfos.Add(operandUpdateInfo);
            }
          }
        }
      }

      private static IEnumerable<int> GetRelevantNetIds(IIdent ident)
      {
        List<int> result = new List<int>();

        // Each network id is returned once even when the ident occurs several times in that
        // network.
        foreach (var crossRefLocationse in ident.Locations)
        {
          var netId = crossRefLocationse.NetId;
          if (!result.Contains(netId))
          {
            result.Add(netId);
          }
        }
        return result;
      }
    }

    #endregion
  }
}
