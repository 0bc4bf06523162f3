/*
 * Builds one folder node of a failsafe block table tree by wrapping a project folder, walking its
 * aggregated elements and adding each one either as a sub-folder node (another instance of this
 * class, initialized recursively with this node as parent) or as a block element. Every added
 * child is kept in separate sub-folder and block lists, while CompleteList holds only the nodes
 * that pass the failsafe and runtime group filter checks. Init must run first, because it creates
 * the lists, binds the table and parent, computes the path and fills the children; at a root
 * folder with an online connection and no runtime group filter it also adds online blocks that
 * have no matching offline counterpart. Removing a child treats online and offline core objects
 * separately and drops a block only when its compare state says it exists on that side alone. The
 * folder's compare state and its signature strings are derived from its children's states and from
 * folder signature supplements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Online.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable.TypeConverter;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using BlockSignatureConverter = global::Siemens.Welrator.Safety.Core.BlockSignatureConverter;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
  /// <summary>
  /// Acts both as a node list and as a signature element, so a folder can raise
  /// SignatureCompareStateChanged and pass it up through its parent chain like a block element
  /// does.
  /// </summary>
  internal class FailsafeBlockList : NodeListBase, IFailsafeBlockList, IFailsafeBlockListElementEvents, IFailsafeSignatureElementInternal, IFailsafeSignatureElement
  {
    MultiLanguageString m_FolderName;
    /// <summary>
    /// Every sub-folder whose Init succeeded, including folders that the runtime group filter hides
    /// from CompleteList.
    /// </summary>
    List<IFailsafeBlockList> m_Subfolders;
    /// <summary>
    /// Every block whose Init succeeded, including non-failsafe blocks and blocks outside the
    /// runtime group, because they are added before those checks run.
    /// </summary>
    List<IFailsafeBlockListElement> m_Blocks;
    /// <summary>
    /// Assigned only in Init; IsLifeList and most methods dereference it, so they cannot be used
    /// before Init.
    /// </summary>
    IFailsafeBlockTable m_Table;
    private readonly IFOnlineDlc m_OnlineDlc;

    private ICoreObject ControllerTarget { get; }

    private IFailsafeBlockTableFactoryInternal FailsafeBlockTableFactoryInternal { get; }

    private IClassifier Classifier { get; }
    
    /// <summary>
    /// Re-evaluated on each access instead of being cached.
    /// </summary>
    private bool IsLifeList => IecplUtilities.IsScopeLifeList(m_Table.ControllerTargetCore);

    /// <summary>
    /// Only stores the dependencies; the child lists, table and path stay unset until Init runs.
    /// </summary>
    public FailsafeBlockList(ICoreObject controllerTarget, IFailsafeBlockTableFactoryInternal failsafeBlockTableFactoryInternal, IClassifier classifier, IFOnlineDlc onlineDlc, IFailsafeObjectFactory failsafeObjectFactory) : base(failsafeObjectFactory)
    {
      FailsafeBlockTableFactoryInternal = failsafeBlockTableFactoryInternal ?? throw new ArgumentNullException(nameof(failsafeBlockTableFactoryInternal));
      ControllerTarget = controllerTarget ?? throw new ArgumentNullException(nameof(controllerTarget));
      Classifier = classifier ?? throw new ArgumentNullException(nameof(classifier));
      m_OnlineDlc = onlineDlc ?? throw new ArgumentNullException(nameof(onlineDlc));
    }

    protected override void InitNodeList()
    {
      // Re-running Init with the stored folder, table and parent rebuilds all child lists from
      // scratch, because Init replaces them with new empty lists.
      Init(FolderCoreObject, m_Table, ParentFolder as IFailsafeBlockList);
    }

    /// <summary>
    /// Returns the node only when it ended up in CompleteList; it returns null for a null input, an
    /// unsuitable or filtered child, or a failed Init, even if the child was still recorded in
    /// m_Subfolders or m_Blocks.
    /// </summary>
    public override IFailsafeBlockListNode AddChild(ICoreObject blockToAdd)
    {
      if (blockToAdd == null)
        return null;

      if (IsFolder(blockToAdd))
      {
        // Folders are added only when the classifier's FolderWithFContent value is true; the value
        // is unboxed directly, so it has to be a bool.
        if (!(bool) Classifier.GetDomainPropertyValue(blockToAdd, "FolderWithFContent"))
          return null;
        // The sub-folder node is created for the same controller, and its Init fills it
        // recursively with this node as its parent, so its path extends this one.
        var failsafeBlockList = FailsafeBlockTableFactoryInternal.GetFailsafeBlockList(FailsafeObjectFactory.Create<IFCpu>(ControllerTarget));
	      if (failsafeBlockList.Init(blockToAdd, m_Table, this))
	      {
		      m_Subfolders.Add(failsafeBlockList);
		      return AddNodeToCompleteList(failsafeBlockList);
	      }
      }
      else if(!blockToAdd.GetObjectType().Name.StartsWith("Online") || !IsOnlineObjectAlreadyLoaded(blockToAdd))
      {
        // Reached for offline objects, and for online objects whose block type and number are not
        // yet in the table, so that one block is not listed twice.
        var blockElement = FailsafeBlockTableFactoryInternal.GetFailsafeBlockListElement(ControllerTarget);

        if (((IFailsafeBlockListElementInternal)blockElement).Init(blockToAdd, m_Table, this))
        {
          m_Blocks.Add(blockElement);

          if (blockElement.IsFailsafeBlock())
          {
            // With a runtime group filter active, a failsafe block is shown only when its name is
            // in the table's RuntimegroupBlockNames.
            if (!IsRuntimegroupFilterActive() || IsInRuntimegroupBlocks(blockElement))
            {
              return AddNodeToCompleteList(blockElement);
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Applies the visibility rule; under an active filter, a folder whose ActualChildren is empty
    /// is kept out of CompleteList and null is returned.
    /// </summary>
    IFailsafeBlockListNode AddNodeToCompleteList(IFailsafeBlockListNode nodeToAdd)
    {
      if (IsBlockListNodeVisible(nodeToAdd))
      {
        CompleteList.Add(nodeToAdd);
        return nodeToAdd;
      }
      return null;
    }

    public override void Sort()
    {
      // Only CompleteList is reordered; m_Blocks and m_Subfolders keep their insertion order.
      IComparer<IFailsafeBlockListNode> comparer = new FailsafeBlockComparer();
      CompleteList.Sort(comparer);
    }

    /// <summary>
    /// Returns true only when the child actually left this node's lists; a block that still exists
    /// on the other side stays in place and false is returned.
    /// </summary>
    protected override bool RemoveListChild(ICoreObject coreObjectToRemove)
    {
      if (coreObjectToRemove == null)
        return false;

      var hasListChildBeenRemoved = false;

      if (IsFolder(coreObjectToRemove))
      {
        IFailsafeBlockList folderToRemove;
        if (TryGetFolderToRemoveViaCoreObjectId(coreObjectToRemove, out folderToRemove))
        {
          m_Subfolders.Remove(folderToRemove);
          IFailsafeBlockListNode nodeToRemove;
          // A folder can be in m_Subfolders without being in CompleteList when the filter hid it,
          // so the visible removal is conditional while the result is true either way.
          if (TryGetNodeToRemoveViaCoreObjectId(coreObjectToRemove, out nodeToRemove))
          {
            CompleteList.Remove(nodeToRemove);
          }
	        hasListChildBeenRemoved = true;
        }
      }
      else
      {
        IFailsafeBlockListElement blockToRemove;
        if (TryGetBlockToRemoveViaCoreObjectId(coreObjectToRemove, out blockToRemove))
        {
	        if (coreObjectToRemove.GetObjectType().Name.StartsWith("Online"))  //index of objectTyps is not cloned
	        {
		        hasListChildBeenRemoved = RemoveOnlineBlock(coreObjectToRemove, blockToRemove);
	        }
	        else
	        {
		        hasListChildBeenRemoved = RemoveOfflineBlock(coreObjectToRemove, blockToRemove);
	        }
        }
      }

      // Runs after every non-null removal attempt, whether or not anything was removed, so the
      // table's runtime group names match the current contents.
      m_Table.RefreshRuntimgroupBlockNames();
      return hasListChildBeenRemoved;
    }

    /// <summary>
    /// A sub-folder that also implements IFailsafeBlockListElement is matched through HasObjectID;
    /// any other is matched by equal core object Id; the first match wins.
    /// </summary>
    bool TryGetFolderToRemoveViaCoreObjectId(ICoreObject coreObjectToRemove, out IFailsafeBlockList folderToRemove)
    {
      folderToRemove = null;
      foreach (var subFolder in m_Subfolders)
      {
	      if (subFolder is IFailsafeBlockListElement failsafeBlockListElement)
	      {
		      if (!failsafeBlockListElement.HasObjectID(coreObjectToRemove))
			      continue;
		      folderToRemove = subFolder;
		      return true;
	      }
	      if (subFolder is IFailsafeBlockListNode listNode && listNode.CoreObject.Id == coreObjectToRemove.Id)
	      {
		      folderToRemove = subFolder;
		      return true;
	      }
      }
      return false;
    }

    /// <summary>
    /// Matches by core object Id and stops at the first match, so only that one entry is returned.
    /// </summary>
    bool TryGetBlockToRemoveViaCoreObjectId(ICoreObject coreObjectToRemove, out IFailsafeBlockListElement blockToRemove)
    {
      blockToRemove = null;
      foreach (var block in m_Blocks)
      {
        if (block.CoreObject.Id == coreObjectToRemove.Id)
        {
          blockToRemove = block;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Uses the same two matching rules as the folder lookup, applied to the visible CompleteList.
    /// </summary>
    bool TryGetNodeToRemoveViaCoreObjectId(ICoreObject coreObjectToRemove, out IFailsafeBlockListNode nodeToRemove)
    {
      nodeToRemove = null;
      foreach (var node in CompleteList)
      {
        if (node is IFailsafeBlockListElement && ((IFailsafeBlockListElement) node).HasObjectID(coreObjectToRemove))
        {
          nodeToRemove = node;
          return true;
        }
        if (node.CoreObject.Id == coreObjectToRemove.Id)
        {
          nodeToRemove = node;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// When the block exists only offline, or its state is Unknown, deleting the offline object
    /// removes the node entirely; otherwise the block still exists online, so the node stays, its
    /// offline signature is reset and a compare-state update is raised so the change reaches the
    /// parent folders.
    /// </summary>
    bool RemoveOfflineBlock(ICoreObject coreObjectToRemove,  IFailsafeBlockListElement removedElement)
    {
      var state = removedElement.CompareState;
      if (state == FailsafeCompareState.ExistsOnlyInOffline || state == FailsafeCompareState.Unknown)
      {
	      m_Blocks.Remove(removedElement);

        IFailsafeBlockListNode nodeToRemove;
        if (TryGetNodeToRemoveViaCoreObjectId(coreObjectToRemove, out nodeToRemove))
        {
          CompleteList.Remove(nodeToRemove);
        }
        return true;
      }

      var cachedBlockElement = removedElement as IFailsafeSignatureElementInternal;
	    cachedBlockElement?.ResetOfflineSignature();
      FireUpdateSignatureCompareStateEvent(removedElement);
      return false;
    }

    /// <summary>
    /// Mirror of the offline case: a block known only online, or with state Unknown, is dropped;
    /// otherwise only its online signature is reset and the node stays.
    /// </summary>
    bool RemoveOnlineBlock(ICoreObject coreObjectToRemove, IFailsafeBlockListElement removedElement)
    {
      var state = removedElement.CompareState;
      if (state == FailsafeCompareState.ExistsOnlyInOnline || state == FailsafeCompareState.Unknown)
      {
	      m_Blocks.Remove(removedElement);
	      IFailsafeBlockListNode nodeToRemove;
        if (TryGetNodeToRemoveViaCoreObjectId(coreObjectToRemove, out nodeToRemove))
        {
          CompleteList.Remove(nodeToRemove);
        }
	      return true;
      }

      var cachedBlockElement = removedElement as IFailsafeSignatureElementInternal;
	    cachedBlockElement?.ResetOnlineSignature();
      return false;
    }

    protected override void ResetTableCache()
    {
      // Delegates to the table, which keys its cache by this node's controller target.
      m_Table.ResetCache(ControllerTarget);
    }

    /// <summary>
    /// Starts at Unknown; each non-null child that is Identical or Same sets Identical, and the
    /// first child in any other state sets Different and ends the loop. For example, children
    /// Identical and Same give Identical, Identical and ExistsOnlyInOffline give Different, and no
    /// children keep Unknown.
    /// </summary>
    protected override FailsafeCompareState NodeListCompareState
    {
      get
      {
        FailsafeCompareState state = FailsafeCompareState.Unknown;
        foreach (IFailsafeBlockListNode node in Children)
        {
          if (node != null)
          {
            if (node.CompareState == FailsafeCompareState.Identical || node.CompareState == FailsafeCompareState.Same)
            {
              state = FailsafeCompareState.Identical;
            }
            else
            {
              state = FailsafeCompareState.Different;
              break;
            }
          }
        }
        // A folder that provides a signature can override the child result: an online value equal
        // to the localized not-available text that differs from the offline value gives
        // ExistsOnlyInOffline, any other mismatch gives NotCompared, and equal signatures keep the
        // child-derived state.
        if (CurrentFolder.GetSupplement<IFolderSignatureSupplement>().ProvidesFolderSignature)
        {
          if (OnlineSignature == GetMsgNotAvailable().ToString() &&  OnlineSignature != OfflineSignature)
          {
            state = FailsafeCompareState.ExistsOnlyInOffline;
          }
          else if (OnlineSignature != OfflineSignature)
          {
            state = FailsafeCompareState.NotCompared;
          }
        }

        return state;
      }
    }

    /// <summary>
    /// Throws on a null folder, then unwraps it to its core object and uses the core-object
    /// overload.
    /// </summary>
    public bool Init(IFolder folder, IFailsafeBlockTable table, IFailsafeBlockList parent)
    {
	    if (folder == null)
	    {
		    throw new ArgumentNullException(nameof(folder));
	    }
	    return Init(folder.ExtractEncapsulatedCoreObject(), table, parent);
    }

    /// <summary>
    /// A null folder keeps the previously stored FolderCoreObject and CurrentFolder, and Init
    /// returns false only when no folder was ever set; a null table always throws.
    /// </summary>
    public bool Init(ICoreObject folder, IFailsafeBlockTable table, IFailsafeBlockList parent)
    {
      if (table == null)
      {
        throw new ArgumentNullException(nameof(table));
      }
      if (folder != null)
      {
        FolderCoreObject = folder;
		    CurrentFolder = FailsafeObjectFactory.Create<IFolder>(folder);
      }

      if (CurrentFolder == null)
        return false;

      // New lists are created on every call, so a repeated Init never keeps earlier children.
      m_FolderName = new MultiLanguageString(CurrentFolder.Name);
      m_Subfolders = new List<IFailsafeBlockList>();
      m_Blocks = new List<IFailsafeBlockListElement>();
      CompleteList = new List<IFailsafeBlockListNode>();
      m_Table = table;
      ParentFolder = parent;
      // Runs after m_FolderName is set, because InitPath appends that name as the last path entry.
      Path = InitPath(parent);

      // Without a valid controller target the node keeps empty lists, but Init still sorts and
      // returns true.
      if (m_Table.ControllerTarget.IsValid)
      {
	      // The offline folder contents are scanned only when the table's controller target core
	      // is not of type S7ControllerOnlineTargetData.
	      if (!m_Table.ControllerTargetCore.IsTypeOf(typeof(S7ControllerOnlineTargetData)))
	      {
		      foreach (var element in CurrentFolder.GetAggregatedElements<IFObject>(false))
		      {
			      // Library blocks from the program folder are added before the element itself is
			      // added as a child.
			      AddRelevantFLibraryBlocksFromBaseUnit(element);
			      var core = element.ExtractEncapsulatedCoreObject();
			      AddChild(core);
		      }
	      }

	      // Online blocks are added after the offline children so that ExistsOnlyOnOneSide can
	      // find their offline counterparts through the table.
	      if (ShowOnlyOnlineBlocks())
	      {
		      InitOnlyOnlineBlocks(FolderCoreObject, m_Table);
	      }
      }
      Sort();
      return true;
    }

    private bool ShowOnlyOnlineBlocks()
    {
	    // True only at the root folder (no parent), with the table online and no runtime group
	    // filter set.
	    return ParentFolder == null && m_Table != null && m_Table.ConnectionState == ConnectionState.Online && (m_Table.FailsafeFilter == null || (m_Table.FailsafeFilter != null && (m_Table.FailsafeFilter.RuntimegroupFilter == null)));
    }

    /// <summary>
    /// Copies the parent's path and appends this folder's name; for example, a parent path [A, B]
    /// gives [A, B, this], and no parent gives [this].
    /// </summary>
    MultiLanguageString[] InitPath(IFailsafeBlockList parent)
    {
      var path = parent != null ? new MultiLanguageString[parent.Path.Length + 1] : new MultiLanguageString[1];
      int i = 0;
      if (parent != null)
      {
        foreach (MultiLanguageString fullname in parent.Path)
        {
          path[i++] = fullname;
        }
      }
      path[i] = m_FolderName;
      return path;
    }

    void AddRelevantFLibraryBlocksFromBaseUnit(IFObject element)
    {
      var folder = element as IFolder;
      // Runs only for folders of type SystemLibraryBlocksHost, and only when the CPU has a
      // software unit that is a safety host but not a system library blocks host.
      if (folder == null || !folder.IsOfType(FailsafeProgramFolderType.SystemLibraryBlocksHost) || !IsSafetyUnitHostingOfflineTarget(m_Table.ControllerTargetCore) )
        return;

      IFolderService folderService = Interface.Utilities.CommonUtilities.GetWorkingContext(ControllerTarget).DlcResolver.Get<IFolderService>();
      var programFolder = BusinessLogicHelper.GetProgramFolder(ControllerTarget, folderService);
      // Takes every block in the program folder and its sub-folders whose BlockExtension is
      // IFPlainLibraryBlock or IFCpuComBlock and passes each through AddChild, so the usual
      // online, failsafe and filter checks still apply.
      foreach (var block in FailsafeObjectFactory.Create<IFolder>(programFolder).FailsafeBlocksDeep.Where(t => t.BlockExtension is IFPlainLibraryBlock|| t.BlockExtension is IFCpuComBlock))
      {
        var core = block.ExtractEncapsulatedCoreObject();
        AddChild(core);
      }
    }

    bool IsSafetyUnitHostingOfflineTarget(ICoreObject controllerTarget)
    {
      // Returns false when the controller target cannot be turned into an IFCpu.
      if (FailsafeObjectFactory.TryCreate<IFCpu>(controllerTarget,out var failsafeCpu))
      {
        return failsafeCpu.GetAllSoftwareUnits().Any(x => x.IsSafetyHost && !x.IsSystemLibraryBlocksHost);
      }
      return false;
    }

    public override bool IsFolderOfType(FailsafeProgramFolderType failsafeProgramFolderType)
    {
      return CurrentFolder.IsOfType(failsafeProgramFolderType);
    }

    /// <summary>
    /// Reads the current folder name again on each access, so a renamed folder shows its new name.
    /// </summary>
    public MultiLanguageString Name
    {
      get
      {
        if (CurrentFolder != null)
          m_FolderName = new MultiLanguageString(CurrentFolder.Name);

        return m_FolderName;
      }
    }

    /// <summary>
    /// Returns a new list with this node's own blocks first, then each sub-folder's blocks
    /// depth-first; hidden and non-failsafe blocks are included.
    /// </summary>
    public List<IFailsafeBlockListElement> GetListElements(bool getSubfolders)
    {
      var elements = new List<IFailsafeBlockListElement>();

      foreach (var block in m_Blocks)
      {
        elements.Add(block);
      }

      if (getSubfolders)
      {
        foreach (var subFolder in m_Subfolders)
        {
          foreach (var sublistblock in subFolder.GetListElements(true))
          {
            elements.Add(sublistblock);
          }
        }
      }

      return elements;
    }

    /// <summary>
    /// Same traversal as GetListElements, keeping only elements whose IsFailsafeBlock returns true.
    /// </summary>
    public List<IFailsafeBlockListElement> GetFailsafeListElements(bool getSubfolders)
    {
      var blocks = GetListElements(getSubfolders);
      var failsafeBlocks = new List<IFailsafeBlockListElement>();

      foreach (var block in blocks)
      {
        if(block.IsFailsafeBlock())
          failsafeBlocks.Add(block);
      }
      return failsafeBlocks;
    }

    public MultiLanguageString[] Path { get; private set; }

    /// <summary>
    /// Subscribing to or unsubscribing from this event throws NotSupportedException;
    /// SignatureCompareStateChanged is the only event a folder supports.
    /// </summary>
    public event EventHandler FuntionInFProgramChanged
    {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }

    public event EventHandler OfflineChecksumChanged
    {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }

    public event EventHandler OnlineChecksumChanged
    {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }

    public event EventHandler SignatureCompareStateChanged;

    public event EventHandler TimeStampChanged
    {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Raises this node's event, then calls the same method on the parent, so every ancestor up to
    /// the root raises its event in turn.
    /// </summary>
    public void UpdateSignatureCompareState()
	  {
		  SignatureCompareStateChanged?.Invoke(this, new EventArgs());
		  if (ParentFolder is IFailsafeBlockListElementEvents listElementEvents)
			  listElementEvents.UpdateSignatureCompareState();
    }

    public event EventHandler UsedAndCompiledChanged
    {
      add { throw new NotSupportedException(); }
      remove { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Each read recomputes the value; the offline side recalculates the folder signature every
    /// time.
    /// </summary>
    public string OfflineSignature => GetOfflineFolderSignature();

    public string OnlineSignature => GetOnlineFolderSignature();

    public void ResetOfflineSignature()
    {
    }

    public void ResetOnlineSignature()
    {
    }

    /// <summary>
    /// With no filter, every node is visible; with a filter, CpuSettings folders are hidden and
    /// other folders need at least one actual child, while blocks pass because AddChild already
    /// checked their runtime group.
    /// </summary>
    bool IsBlockListNodeVisible(IFailsafeBlockListNode node)
    {
      if (!IsRuntimegroupFilterActive())
        return true;

      if (node.IsFolder)
      {
        if (node.IsFolderOfType(FailsafeProgramFolderType.CpuSettings))
        {
          return false;
        }

        return node.ActualChildren.Any();
      }

      return true;
    }

    bool IsRuntimegroupFilterActive()
    {
      return m_Table.FailsafeFilter?.RuntimegroupFilter != null;
    }

    /// <summary>
    /// A null or empty name list means no block belongs to the runtime group.
    /// </summary>
    bool IsInRuntimegroupBlocks(IFailsafeBlockListElement blockElement)
    {
      var runtimegroupBlockNames = m_Table.RuntimegroupBlockNames;

      return
          runtimegroupBlockNames != null &&
          runtimegroupBlockNames.Count != 0 &&
          runtimegroupBlockNames.Contains(blockElement.Block.Name);
    }
    bool IsOnlineObjectAlreadyLoaded(ICoreObject coreObject)
    {
      // The direct cast throws when the core object does not resolve to an IBlock; the lookup in
      // the table is by block type and number.
      var block = (IBlock)IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(coreObject);
      return m_Table.GetBlock(block.Blocktype, block.Number) != null;
    }

    private void FireUpdateSignatureCompareStateEvent(IFailsafeBlockListElement blockListElement)
    {
	    if (blockListElement is IFailsafeBlockListElementEvents listElementEvents)
		    listElementEvents.UpdateSignatureCompareState();
    }

	private void InitOnlyOnlineBlocks(ICoreObject folder, IFailsafeBlockTable table)
	{
		// The online service belongs to the folder's CPU, and nothing happens unless the
		// associated PLC is online.
		var onlineService = m_OnlineDlc.GetOrCreateFailsafeOnlineService(GetControllerTarget(folder));
		if(onlineService.IsAssociatedPlcOnline)
		{
			ICoreObject onlineProgramBlockFolder = null;
			// In the life-list case the folder lookup is skipped through short-circuit evaluation,
			// so the transient blocks are requested with a null folder.
			if(IsLifeList || TryGetOnlineProgramBlockFolder(out onlineProgramBlockFolder))
			{
				//In case of being the LifeList the CreateAndGetTransientBlocks method is used to ensure that all the blocks are being sent by the S7-JV controller
				var onlineBlocks = onlineService.CreateAndGetTransientBlocks(onlineProgramBlockFolder);
				// Temporary connections are closed once the blocks have been fetched, before the
				// returned blocks are processed.
				onlineService.CloseTemporaryConnections();
				foreach (var onlineBlockCoreObject in onlineBlocks)
				{
					if(ExistsOnlyOnOneSide(onlineBlockCoreObject, table))
					{
						// InitializeOnlineBlock adds straight to CompleteList without the
						// visibility check, which fits because ShowOnlyOnlineBlocks has already
						// required that no runtime group filter is set.
						InitializeOnlineBlock(onlineBlockCoreObject, table);
					}
				}
			}
		}
	}

	private bool TryGetOnlineProgramBlockFolder(out ICoreObject onlineProgramBlockFolder)
	{
		// Looks up the online counterpart of the controller's program block folder; the result is
		// null when that folder is not available online.
		onlineProgramBlockFolder = m_OnlineDlc.GetOnlineObject(FailsafeObjectFactory.Create<IProgrammableDevice>(ControllerTarget).ProgamBlockFolder.ExtractEncapsulatedCoreObject());
		if (onlineProgramBlockFolder != null)//Folder available online
		{
			return true;
		}
		return false;
	}

	private ICoreObject GetControllerTarget(ICoreObject folder)
	{
		// Resolves the CPU that owns the folder.
		return FailsafeObjectFactory.Create<IFolder>(folder).Cpu.ExtractEncapsulatedCoreObject();
	}
	
	private bool ExistsOnlyOnOneSide(ICoreObject onlineBlockCore, IFailsafeBlockTable blocksTable)
	{
		// Core objects that do not resolve to an IBlock are never added.
		if (!(IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(onlineBlockCore) is IBlock onlineBlock))
			return false;

		if (!(blocksTable.GetBlock(onlineBlock.Blocktype, onlineBlock.Number) is IFailsafeBlockListNode offlineBlockElement))
		{
			//exists only online
			return true;
		}

		// An offline entry already marked as existing only on one side counts as one-sided, and in
		// the life list every found block counts; for example, an Identical offline entry outside
		// the life list returns false and is skipped.
		if ((offlineBlockElement.CompareState == FailsafeCompareState.ExistsOnlyInOnline || offlineBlockElement.CompareState == FailsafeCompareState.ExistsOnlyInOffline || IsLifeList))
		{
			return true;
		}
		return false;
	}

	private void InitializeOnlineBlock(ICoreObject onlineBlockCoreObject, IFailsafeBlockTable blocksTable)
	{
		var blockElement = FailsafeBlockTableFactoryInternal.GetFailsafeBlockListElement(ControllerTarget);

		// On success the element goes into both m_Blocks and CompleteList; on failure it is not
		// kept.
		if (((IFailsafeBlockListElementInternal)blockElement).Init(onlineBlockCoreObject, blocksTable, this))
		{
			m_Blocks.Add(blockElement);
			CompleteList.Add(blockElement);
		}
	}

    private MultiLanguageString GetMsgNotAvailable()
    {
      // Localized resource text; ConvertFolderSignature returns it for a missing signature, and
      // NodeListCompareState compares against it.
      return new MultiLanguageString("MsgNotAvailable", typeof(FailsafeBlockTableRes));
    }

    string GetOfflineFolderSignature()
    {
      var folderSignature = CurrentFolder.GetSupplement<IFolderSignatureSupplement>();
      if (!folderSignature.ProvidesFolderSignature)
      {
        // An empty string marks a folder that has no signature supplement to offer.
        return string.Empty;
      }
      return ConvertFolderSignature(folderSignature.RecalculateFolderSignature());
    }

    string GetOnlineFolderSignature()
    {
      // Uses the stored online folder signature rather than recalculating it, unlike the offline
      // side.
      var folderSignature = CurrentFolder.GetSupplement<IFolderOnlineSignatureSupplement>();
      if (!folderSignature.ProvidesFolderSignature)
      {
        return string.Empty;
      }
      return ConvertFolderSignature(folderSignature.FolderSignature);
    }

    string ConvertFolderSignature(IFSignatureValue<uint> folderSignature)
    {
	    // A signature without a value becomes the localized not-available text rather than a
	    // converted number.
	    if (!folderSignature.HasValue)
      {
        return GetMsgNotAvailable().ToString();
      }

      var signatureConv = new BlockSignatureConverter();
      return signatureConv.ConvertSignature(folderSignature.Value);
    }
  }
}
