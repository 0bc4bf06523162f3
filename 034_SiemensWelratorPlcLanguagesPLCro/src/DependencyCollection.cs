using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Umac.BL.Services.RepresentationHandling;

using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Common;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using static Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade;
using Siemens.Automation.Umac.BL.Services;
namespace Siemens.Welrator.PlcLanguages.PLCrossRef;


/// <summary>
/// collection of domain grid objects 
/// </summary>
internal class DependencyCollection : PSCollectionBase
{
	#region Variables

	private DependencyTreeItem m_ParentTreeItem;
	private DependencyFactory m_DependencyFactory;
	private DependencyStructureFilter m_DependencyFilter;
	protected readonly Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.IIdentQueryService
		m_IdentQueryService;

	/// <summary>
	/// static stack to store all found objects of the search process
	/// </summary>
	static Stack<DependencyTreeItem> m_FoundDomainGridObjects = new Stack<DependencyTreeItem>();

	/// <summary>
	/// indicates that the gridSearchCounter represents 0 for the collection in which the search process started
	/// </summary>
	static bool m_SearchInNextCollection = true;

	/// <summary>
	/// static counter to indicate the distance between the starting collection and the current collection
	/// </summary>
	static int m_DomainGridSearchCounter = -1;

	/// <summary>
	/// storing blocks and their unique id to avoid double checking
	/// </summary>
	protected readonly Dictionary<ICoreObject, ICoreObject>
		m_BlocksReferencedByOb = new Dictionary<ICoreObject, ICoreObject>();

	#endregion

	#region Properties

	#region Overrides

	/// <summary>
	/// Property to get/set a filter
	/// </summary>
	/// <value>The filter.</value>
	public override object Filter
	{
		get
		{
			// Filtering is not used so just return null
			return null;
		}

		set
		{
			DependencyFilter = value as DependencyStructureFilter;
		}
	}

	#endregion

	/// <summary>
	/// Gets or sets the DependencyFilter
	/// </summary>
	/// 
	internal DependencyStructureFilter DependencyFilter
	{
		get { return m_DependencyFilter; }
		set { m_DependencyFilter = value; }
	}

	/// <summary>
	/// Gets or sets the DependencyFactory
	/// </summary>
	/// 
	internal DependencyFactory DependencyFactory
	{
		get { return m_DependencyFactory; }
		set { m_DependencyFactory = value; }
	}

	/// <summary>
	/// Gets or sets the parent tree item
	/// </summary>
	/// 
	internal DependencyTreeItem ParentTreeItem
	{
		get { return m_ParentTreeItem; }
		set { m_ParentTreeItem = value; }
	}
	#endregion

	#region ctors / finalizer

	/// <summary>
	/// Initializes a new instance of the <see cref="DependencyCollection"/> class.
	/// </summary>
	/// <param name="dependencyFactory">The object factory.</param>
	/// <param name="parent">The parent.</param>
	/// <param name="block">The block.</param>
	/// <param name="policy">The policy.</param>
	/// <param name="workingContext">The working context.</param>
	/// <param name="gridCollection">The grid collection.</param>
	/// <param name="filter">Filter values</param>
	internal DependencyCollection(DependencyFactory dependencyFactory, DependencyTreeItem parent,
		ICoreObject block, string policy, IWorkingContext workingContext,
		IDomainGridObjectCollectionContext gridCollection, DependencyStructureFilter filter) :
		base(dependencyFactory, parent, block, policy, workingContext, gridCollection, filter)
	{
		if (block != null && parent != null)
		{
			Block = block;
			ParentTreeItem = parent;
			CurrentHierarchyLevel = parent.HierarchyLevel + 1;
		}
		DependencyFilter = filter;
		DependencyFactory = dependencyFactory;
		m_IdentQueryService = DependencyFactory.FrameInformation.IdentQueryService;
	}


	#endregion

	#region Methods


	/// <summary>
	/// Executes the query for retrieving the dependency structure collection
	/// </summary>
	public override void ExecuteQuery()
	{
		if ((DependencyFactory.FrameInformation.TargetProgram != null &&
			!DependencyFactory.FrameInformation.TargetProgram.IsDeleting &&
			!DependencyFactory.FrameInformation.TargetProgram.IsDeleted) ||
			(DependencyFilter != null && DependencyFilter.CallPath))
		{
			switch (Policy)
			{
				case ("DependencyStructure"):
					DependencyFactory.Duplicates.Clear();
					ICoreObject[]? ObBlocks = GetObBlocks(Context as ICoreObject);
					if (ObBlocks != null)
					{
						foreach (ICoreObject block in ObBlocks)
						{
							CheckObReferencedBlocks(block);

						}

					}
					GetUdts();
					GetBlocks(Context as ICoreObject);
					GetAllObBlocks(Context as ICoreObject);

					break;

				case ("DependencyChildren"):
					GetDependencyReferencedBlocks(ParentTreeItem, Block);
					break;
			}
		}
	}

	/// <summary>
	/// Gets the child grid object at the given index
	/// </summary>
	public override IDomainGridObject this[int index]
	{
		get
		{
			if (ChildrenCollection.Count > index && ChildrenCollection.Count > 0)
			{
				return ChildrenCollection[index];
			}
			return null;
		}
	}

	/// <summary>
	/// Override the Remove method of the base class
	/// </summary>
	/// <param name="value">object to remove</param>
	public override void Remove(Siemens.Automation.DomainServices.IDomainGridObject value)
	{
		if (value is DependencyTreeItem readObject)
		{
			ObjectId readId = readObject.Key;
			int deleteIndex = -1;
			foreach (DependencyTreeItem item in ChildrenCollection)
			{
				if (item.Key == readId)
				{
					deleteIndex = ChildrenCollection.IndexOf(item);
					break;
				}
			}
			if (deleteIndex != -1)
			{
				ChildrenCollection.RemoveAt(deleteIndex);
			}

		}

	}

	/// <summary>
	/// This method is used to recursively find the dependency tree item representing the given dependency
	/// link object in the sub grid collections of the parent collection.
	/// </summary>
	/// <param name="value">dependency link bl object</param>
	/// <returns>index of the found tree item in the children collection of the collection, -1 if not found</returns>
	public override int FindDeep(object value)
	{
		// Entry counts as step 0; Lookup resets the counter to -1, so the collection where the
		// search starts reads 0 and each nested FindDeep adds one more level of distance.
		m_DomainGridSearchCounter += 1;
		// Once a match has ended the search, every later collection returns -1 at once without
		// scanning its children.
		if (!m_SearchInNextCollection)
		{
			// Immediate abort when no further search process is required
			return (-1);
		}
		if (value is ICoreObject)
		{
			PSGridObjectBase? rootObj = null;
			if (m_FoundDomainGridObjects.Count > 0)
			{
				rootObj = m_FoundDomainGridObjects.Peek();
				// Walks up from the last found item by (its level minus the current distance) so
				// rootObj becomes that item's ancestor at this collection's depth. Example: found
				// item at level 3 and counter 1 gives two steps up.
				int deep = (rootObj.HierarchyLevel - m_DomainGridSearchCounter);
				for (int run = deep; run > 0; run--)
				{
					if (rootObj.Parent != null)
						rootObj = rootObj.Parent;
				}
			}

			// Compares by core object id, so a collection holding an ancestor of the found item
			// returns that ancestor's index and the search goes on down that branch.
			int index = FindDependencyTreeItem(ChildrenCollection, rootObj);
			return index;
		}
		// Values that are not core objects are reported as index 0, not -1.
		return 0;
	}

	private static int FindDependencyTreeItem(ICollection<IDomainGridObject> childrenCollection, PSGridObjectBase? rootObj)
	{
		int index = -1;
		// The index goes up for every child, so it stays the position in childrenCollection even
		// when the checks below skip an item.
		foreach (DependencyTreeItem item in childrenCollection)
		{
			index += 1;
			if (rootObj != null && childrenCollection.Count > 0 &&
				m_FoundDomainGridObjects.Count > 0 && m_FoundDomainGridObjects.Peek().CoreIecplObject != null &&
				item.CoreIecplObject != null)
			{
				// rootObj.CoreIecplObject is dereferenced here without its own null check; only
				// item's core object and the top of the stack are checked above.
				if (item.CoreIecplObject.Id == rootObj.CoreIecplObject.Id)
				{
					// Both items carry an ident and share the found item's core object, so this is
					// the found item itself and deeper collections have nothing left to search.
					if (item.Ident != null && m_FoundDomainGridObjects.Peek().Ident != null &&
						item.CoreIecplObject.Id == m_FoundDomainGridObjects.Peek().CoreIecplObject.Id)
					{
						// Item has an ident so it's not an xref block, 
						// but it's the object that is going to be deleted
						m_SearchInNextCollection = false;
					}
					// At the starting collection, a found item with no parent is a top-level entry
					// and needs no further descent.
					if (m_DomainGridSearchCounter == 0 && m_FoundDomainGridObjects.Peek().Parent == null)
					{
						m_SearchInNextCollection = false;
					}
					return index;
				}
				// The loop only returns early on a leaf once the search is already stopped.
				if (!item.HasChildren && !m_SearchInNextCollection)
					return -1; // no need to look at children - result would be -1 anyway.
			}
		}
		{
			// When no child matches, the method returns -1.
			return -1;
		}
	}


	/// <summary>
	/// Searches for the first occurrence of a string using a certain search strategy (includes case sensitive search)
	/// Defines a search strategy using a "do and replace" principle.
	/// In the first step we search for the object to replace recursively using the search direction and match case option.
	/// In the second step we replace away (see Lookup methods of subcollections).
	/// </summary>
	/// <param name="id">
	/// A dictionary with the <see cref="FindReplaceDataContainerDefault"/> as a key and a result <see cref="IDomainGridObject"/> as value
	/// </param>
	/// <returns>
	/// The found object or null when the object could not have been found
	/// </returns>
	public override IDomainGridObject Lookup(object id)
	{
		// The distance counter is static and shared by all collections; each Lookup restarts it so
		// the following FindDeep calls count from the collection where the search began.
		m_DomainGridSearchCounter = -1;
		IDomainGridObject? findObject = null;
		IDomainGridObject? lastFindObject = null;
		// this search iterator could only point to subtrees 'f0', 'f1', ... not having child trees 'f0.f1', 'f0.f2', ...
		if (id is IDictionary<FindReplaceDataContainerDefault, IDomainGridObject> iteratorCollection)
		{
			// Only a single find iterator is handled; any other count returns null without
			// searching.
			if (iteratorCollection.Count == 1)
			{
				// Re-arms the static stop flag that FindDeep and FindDependencyTreeItem clear
				// after the previous hit.
				m_SearchInNextCollection = true;
				FindReplaceDataContainerDefault? findReplaceData = null;
				foreach (KeyValuePair<FindReplaceDataContainerDefault, IDomainGridObject> entry in iteratorCollection)
				{
					findReplaceData = entry.Key;
					if (entry.Value != null)
					{
						lastFindObject = entry.Value;
					}
					else
						m_FoundDomainGridObjects.Clear();
				}

				DependencyTreeItem? dependencyTreeItem = null;
				if (findReplaceData != null)
				{
					if (findReplaceData.SearchDirection == SearchDirection.forward)
					{
						// Depth-first, pre-order: each item is tested before its children, and a
						// child collection is filled and searched recursively before the next
						// sibling.
						foreach (DependencyTreeItem treeItem in this)
						{
							dependencyTreeItem = Search(treeItem.CoreIecplObject, findReplaceData, treeItem, ref lastFindObject);
							if (dependencyTreeItem != null)
							{
								return dependencyTreeItem;
							}
							if (treeItem.HasChildren)
							{
								if (treeItem.GetChildren("", GridCollection) is DependencyCollection dc)
								{
									// Child collections are filled on demand, so they must be
									// populated before the recursive Lookup can see their items.
									dc.GetDependencyReferencedBlocks(dc.ParentTreeItem, treeItem.CoreIecplObject);
									findObject = dc.Lookup(iteratorCollection);
									if (findObject != null)
										return findObject;
								}
							}
						}
					}
					if (findReplaceData.SearchDirection == SearchDirection.backward)
					{
						// Mirror of the forward walk: siblings go from last to first, but each
						// item is still tested before its children.
						for (int i = (Count - 1); i >= 0; i--)
						{
							if (this[i] is DependencyTreeItem treeItem)
							{
								dependencyTreeItem = Search(treeItem.CoreIecplObject, findReplaceData, treeItem, ref lastFindObject);
								if (dependencyTreeItem != null)
								{
									return dependencyTreeItem;
								}
								if (treeItem.HasChildren)
								{
									if (treeItem.GetChildren("", GridCollection) is DependencyCollection dc)
									{
										dc.GetDependencyReferencedBlocks(dc.ParentTreeItem, treeItem.CoreIecplObject);
										findObject = dc.Lookup(iteratorCollection);
										if (findObject != null)
											return findObject;
									}
								}
							}
						}
					}
				}
			}
		}
		return findObject;
	}

	private static DependencyTreeItem? Search(ICoreObject iCoreObject,
		FindReplaceDataContainerDefault findReplaceData, DependencyTreeItem dependencyTreeItem,
		ref IDomainGridObject? lastFindObject)
	{
		DependencyTreeItem? result = null;
		ICoreAttributes? coreAttributes = iCoreObject.GetAttributeSet<ICoreAttributes>(false);
		ICoreAttributes? lastFindObjectAttributes = null;
		// This cast throws when lastFindObject is an IDomainGridObject that is not a
		// DependencyTreeItem.
		if (lastFindObject != null && ((DependencyTreeItem?)lastFindObject).CoreIecplObject != null)
		{
			lastFindObjectAttributes = ((DependencyTreeItem?)lastFindObject).CoreIecplObject.GetAttributeSet<ICoreAttributes>(false);
		}
		if (coreAttributes != null)
		{
			// A changed search text makes the previous hits meaningless, so the stack of found
			// objects is cleared.
			if (lastFindObject != null && lastFindObjectAttributes != null &&
				lastFindObjectAttributes.Name.ToLowerInvariant() !=
					findReplaceData.FindText.ToLowerInvariant())
			{
				m_FoundDomainGridObjects.Clear();
			}
			// Names are compared after ToLowerInvariant when match case is off; with match case
			// on, Name is compared exactly.
			string blockName = coreAttributes.Name.ToLowerInvariant();
			if (findReplaceData.MatchCase == false)
			{

				if (blockName.Equals(findReplaceData.FindText.ToLowerInvariant()))
				{
					bool containsItem = true;
					foreach (DependencyTreeItem stackItem in m_FoundDomainGridObjects)
					{
						// Checks whether this hit was already reported: two ident-less items count
						// as a candidate match, as do items with idents on the same core object
						// and level. Only a candidate under the same top-level root counts as
						// already found.
						if ((stackItem.Ident == null && dependencyTreeItem.Ident == null) ||
							(stackItem.Ident != null && dependencyTreeItem.Ident != null &&
							stackItem.CoreIecplObject.Id == dependencyTreeItem.CoreIecplObject.Id &&
							(stackItem.HierarchyLevel == dependencyTreeItem.HierarchyLevel)))
						{
							if (CheckSearchRootBlock(stackItem, dependencyTreeItem))
							{
								containsItem = false;
								break;
							}
						}
					}
					// Only new hits are pushed. The stack holds every hit of the current search,
					// so repeated Find calls move on to the next occurrence.
					if (containsItem)
					{
						lastFindObject = dependencyTreeItem;
						m_FoundDomainGridObjects.Push(dependencyTreeItem);
						result = dependencyTreeItem;
					}
				}
			}
			else
			{
				// Case-sensitive search removes duplicates by tree-item identity alone, not by
				// object id or root.
				if (coreAttributes.Name.Equals(findReplaceData.FindText) &&
					!m_FoundDomainGridObjects.Contains(dependencyTreeItem))
				{
					lastFindObject = dependencyTreeItem;
					m_FoundDomainGridObjects.Push(dependencyTreeItem);
					result = dependencyTreeItem;
				}
			}
		}
		return result;
	}

	private static bool CheckSearchRootBlock(DependencyTreeItem stackItem, DependencyTreeItem dependencyTreeItem)
	{
		bool result = false;
		PSGridObjectBase stackRoot = stackItem;
		// Climbs to the top-level item of each tree; the two items share a root only when both
		// climbs end on the same object.
		while (stackRoot.Parent != null)
		{
			stackRoot = stackRoot.Parent;
		}

		// highest dependency tree item reached as stack root
		PSGridObjectBase item = dependencyTreeItem;
		while (item.Parent != null)
		{
			item = item.Parent;
		}

		if (item.Equals(stackRoot))
		{
			//highest dependency tree item of the item equals highest dependency tree item of stack root --> same parent block
			result = true;
		}
		return result;
	}


	/// <summary>
	/// Adds a new child tree item
	/// </summary>
	/// <param name="blockForNewItem">The <see cref="CoreObject"/> to add</param>
	/// <param name="newGridObject">The <see cref="DependencyTreeItem"/> to update</param>
	/// <param name="parentGridObject">The <see cref="DependencyTreeItem"/> to which to add the child</param>
	/// <param name="parentIdent">The <see cref="IIdent"/> of the calling block in case of adding a dependency structure variation</param>
	/// <param name="doSetLevelLimit">if true performance is limited</param>
	/// <param name="xrefLocations"><see cref="XRefLocationInfoContainer"/></param>
	/// <param name="previousMfbUdt"><see cref="ICoreObject"/></param>
	protected void AddChildItem(ICoreObject blockForNewItem, DependencyTreeItem newGridObject,
		PSGridObjectBase parentGridObject, IIdent parentIdent, bool doSetLevelLimit,
		IList<XRefLocationInfoContainer> xrefLocations, ICoreObject previousMfbUdt)
	{
		// Null blocks are skipped quietly, while null grid objects below are treated as caller
		// errors.
		if (blockForNewItem == null)
		{
			return;
		}
		if (newGridObject == null)
		{
			throw new ArgumentNullException("newGridObject");
		}
		if (parentGridObject == null)
		{
			throw new ArgumentNullException("parentGridObject");
		}
		// set block to grid object
		newGridObject.CoreIecplObject = blockForNewItem;
		// The key is the block's object id. CheckRecursion and
		// TryGetGridObjectByCoreObjectIdAndXRefBlockType compare these keys.
		newGridObject.Key = blockForNewItem.Id;
		newGridObject.XRefLocations = xrefLocations;

		// set parent to grid object
		newGridObject.Parent = parentGridObject;

		// Check for recursion
		if (CheckRecursion(newGridObject, blockForNewItem.Id))
		{
			// A recursive item is still added but gets no children, because
			// GetDependencyReferencedBlocks returns early when RecFlag is set.
			newGridObject.RecFlag = true;
		}
		bool blockHasChildren = HasChildren(blockForNewItem);

		// Check whether block has children
		if (!blockHasChildren || doSetLevelLimit)
		{
			newGridObject.HasChildren = false;
		}

		// Conflict-only mode applies to blocks whose protection value is at or below KnowHow;
		// these return inside this branch and never reach the xref loop below.
		if (DependencyFilter != null && DependencyFilter.ShowOnlyConflicts &&
			(int)blockForNewItem.GetCoreAttributes().Protection <= (int)ProtectionMode.KnowHow &&
			!newGridObject.TobeCompiled)
		{
			// block is lower or equal to know how protected
			if (CheckBlockCompileState(GetParent(parentIdent)))
			{
				// set to be compiled
				newGridObject.TobeCompiled = true;
			}
			// A leaf that needs no compile stays visible only when some ancestor needs compiling;
			// otherwise its parent is removed from the parent collection as having no conflicts.
			if (!newGridObject.TobeCompiled && !newGridObject.HasChildren && DependencyFilter.ShowOnlyConflicts)
			{
				bool found = false;
				// parentGridObject is reused as a cursor for the ancestor walk, so the argument's
				// value is no longer available after this point.
				parentGridObject = newGridObject.Parent;
				while (parentGridObject != null)
				{
					if (parentGridObject.TobeCompiled)
					{
						found = true;
						break;
					}
					parentGridObject = parentGridObject.Parent;
				}
				if (found)
				{
					// add as child but don't query for children since performance comes first!
					Add(newGridObject);
					return;
				}
				if (GridCollection != null && newGridObject.Parent != null)
				{
					GridCollection.ParentCollection.Remove(newGridObject.Parent);
					FireItemDeletedEvent(0);
					newGridObject.Parent.HasChildren = false;
					newGridObject.Parent.FireDeleteObjectEvent("ObjectTree");

				}
				return;
			}
			else
			{
				newGridObject.PathDeep = CurrentHierarchyLevel;
				Add(newGridObject);
				return;

			}
		}
		// i counts handled locations. In combine mode only the first one (i == 0) makes the single
		// entry; the others are skipped.
		int i = 0;
		foreach (XRefLocationInfoContainer xri in xrefLocations)
		{
			if ((DependencyFilter != null) && (DependencyFilter.CombineMultipleCalls))
			{
				// i is never incremented in this branch, because a pass always returns or breaks
				// first.
				if (i != 0)
				{
					continue;
				}
				newGridObject.Details = xri.Location;
				newGridObject.OperationId = xri.OperationId;
				((DependencyTreeItem?)newGridObject.Parent).Child = newGridObject;
				newGridObject.Ident = parentIdent;
				// With a previous block equal to the new item, or at the level limit, the loop
				// breaks and nothing is added.
				if (((previousMfbUdt != null) && (previousMfbUdt.Equals(newGridObject.CoreIecplObject) || !DependencyFilter.CombineMultipleCalls)) || doSetLevelLimit)
				{
					break;
				}
				newGridObject.PathDeep = CurrentHierarchyLevel;
				// Add as child
				Add(newGridObject);

				return; // so next block is beeing handled

			}
			else //multiple entries instead of <OperationId>
			{
				// At the level limit no per-location entries are added, so the block does not
				// appear under this parent.
				if (doSetLevelLimit)
				{
					break;
				}
				// One tree item per call location. All copies share the full location list, and
				// only Details, OperationId, NetId and Uid are location-specific.
				DependencyTreeItem xrefEntry = new
					DependencyTreeItem(DependencyFactory, WorkingContext, DependencyFilter)
				{
					RecFlag = newGridObject.RecFlag, //Careful: Recursion flag must be set to false for next recursive search
					NetId = xri.NetID,
					Uid = xri.UID,
					XRefLocationInfo = xri,
					XRefLocations = xrefLocations, //All xref locations from the code block searched for this dependency
					XRefBlockType = newGridObject.XRefBlockType,
					HasChildren = newGridObject.HasChildren,
					HierarchyLevel = newGridObject.HierarchyLevel,
					Key = newGridObject.Key,
					TobeCompiled = newGridObject.TobeCompiled,
					DirtyFlag = newGridObject.DirtyFlag,
					Interface = newGridObject.Interface,
					CoreIecplObject = newGridObject.CoreIecplObject,
					Ident = newGridObject.Ident,
					IsMfbUdtIdent = newGridObject.IsMfbUdtIdent,
					Details = xri.Location,
					OperationId = xri.OperationId,
					Parent = newGridObject.Parent,
					BlockUsed = m_BlocksReferencedByOb.ContainsKey(newGridObject.CoreIecplObject),
					PathDeep = CurrentHierarchyLevel
				};
				((DependencyTreeItem?)xrefEntry.Parent).Child = newGridObject;
				// The parent's Child points at the template item, not at the xrefEntry that is
				// added.
				Add(xrefEntry);
			}
			i++;
		}
	}

	/// <summary>
	/// Checks if the block is a type of code block, unit type or data block to determine if further actions should be limited.
	/// Checking the size of the idents of a code or data block are quite performance intensive.  
	/// </summary>
	/// <param name="block"><see cref="ICoreObject"/></param>
	/// <returns>true if further actions and checks make sense</returns>
	protected bool HasChildren(ICoreObject block)
	{
		if (block == null)
		{
			throw new ArgumentNullException("block");
		}

		switch (block)
		{
			// Only data blocks, user types and code blocks can have children; every other kind
			// returns false.
			case var _ when block.IsTypeOf(DataBlockData.FullName):
			case var _ when block.IsTypeOf(UserTypeData.FullName):
			case var _ when block.IsTypeOf(CodeBlockData.FullName):
				IIECPLObject? callerBlock = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IIECPLObject;
				// Throws when no business-logic block can be loaded, instead of reporting no
				// children.
				if (callerBlock == null)
					throw new CrossRefException("could not load block BL - TRef?", "callerBlock");
				// The registration holds the ident manager for the queries below and is disposed
				// at the end of the using block.
				using (IIdentManagerCookie registration = callerBlock.IdentManager.Register(IdentManagerRegisterMode.HoldVolatileAndWritable))
				{
					Type[] types = new Type[] { typeof(ITypeOperand) };
					bool bResult = m_IdentQueryService.TryGetAllIdentsReferencingToBlock(types,
						callerBlock.IdentManager, out IEnumerable<IIdent>? identsReferencingToBlock);
					if (bResult == true)
					{
						// any ident that is not an unspecified type operand is a child
						foreach (IIdent ident in identsReferencingToBlock!)
						{
							// An ident with an unspecified block type does not count as a child;
							// any other reference makes the block expandable.
							if (!(ident is ITypeOperand typeOperand) ||
 typeOperand.BlockType != BlockClass.cTypeUnspecified)
							{
								return true;
							}
						}
					}

					IEnumerable<InterfaceModelHelper.XRefUsage> usages =
						InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsedForXRef(block);
					foreach (InterfaceModelHelper.XRefUsage usage in usages)
					{
						// EFBs are library blocks and don't need to be queried for references
						if (!usage.ReferencedBlock.IsTypeOf(FunctionBlockTemplateData.FullName))
						{
							return true;
						}
					}
					ICoreObject? instruction = block.GetLinkedObject(SWObjectData.IsDerivedFrom);
					if (instruction != null && instruction.IsTypeOf(IECPLInstructionProxyData.FullName))
					{
						bResult = m_IdentQueryService.TryGetAllInstructionsUsingInstructionProxy(instruction, out IEnumerable<IIdent>? instructionsReferencedByProxy);
						if (bResult == true)
						{
							// check if any instruction is in use
							return CheckIfAnyInstructionInUse(block, instructionsReferencedByProxy);
						}
					}
				}
				// A UDT with no references still gets children when data blocks are generated from
				// it.
				if (block.IsTypeOf(UserTypeData.FullName))
				{
					using ICoreObjectCollection dbList = block.GetLinkedObjects(DataTypeData.GeneratedByThis);
					return dbList.Count > 0;
				}
				break;

		}
		return false;
	}

	/// <summary>
	/// Gets all OB blocks that have to be handled
	/// </summary>
	/// <param name="parent">The parent CoreObject</param>
	/// <returns>OBs</returns>
	protected ICoreObject[]? GetObBlocks(ICoreObject? parent)
	{
		ICoreObject[]? scopeCoreObjects = GetScopeObject(parent);

		// GetScopeObject always returns one element, so this only tests whether a target program
		// was found.
		if (scopeCoreObjects == null || scopeCoreObjects[0] == null)
			return null;

		bool bResult;
		IEnumerable? coreObjects;
		bResult = m_IdentQueryService.TryGetAllBlocksOfTypeOB(out coreObjects);
		if (!bResult)
		{
			return null;
		}
		List<ICoreObject> coreObjList = new List<ICoreObject>();
		foreach (ICoreObject enumerationObject in coreObjects!)
		{
			// TRef objects are skipped here and in the other block lists.
			if (enumerationObject.IsTRef == false)
			{
				coreObjList.Add(enumerationObject);
			}
		}
		return coreObjList.ToArray();
	}

	/// <summary>
	/// Checks if there are referenced blocks. These blocks (DB, FB, FC) will be added to a dictionary.
	/// Fill <see cref="m_BlocksReferencedByOb"/> with referenced blocks.
	/// </summary>
	/// <param name="obBlock"><see cref="ICoreObject"/></param>
	protected void CheckObReferencedBlocks(ICoreObject? obBlock)
	{
		// only object blocks make sense
		if (obBlock == null)
		{
			return;
		}
		// Fills m_BlocksReferencedByOb, which marks blocks reachable from an OB. GetBlocks reads
		// it later to set BlockUsed, so this must run first.
		IIECPLObject? ecplObject = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(obBlock) as IIECPLObject;
		if (ecplObject == null)
			throw new CrossRefException("could not load block BL - TRef?", "callerBlock");

		using var registration = ecplObject.IdentManager.Register(IdentManagerRegisterMode.HoldVolatileAndWritable);

		var identTypes = new List<Type>() { typeof(ITypeOperand), typeof(IInstruction) };
		IEnumerable<IIdent>? result = m_IdentQueryService.TryGetAllRelatedIdentsFromBlock(identTypes, ecplObject.IdentManager);
		// result is dereferenced without a null check; a null return throws here.
		foreach (IIdent ident in result!)
		{
			ICoreObject? callingBlock = GetProgramBlock(ident);
			if (callingBlock != null && !m_BlocksReferencedByOb.ContainsKey(callingBlock))
			{
				// Data block idents count only when generated from a non-TRef block, generated
				// from a master, or global with neither link.
				if (ident is IAufDBBlock dbIdent)
				{
					ICoreObject? generatedFromBlock = callingBlock.GetLinkedObject(DataBlockData.IsGeneratedFrom);
					ICoreObject? generatedFromMaster = callingBlock.GetLinkedObject(DataBlockData.GeneratedFromMaster);
					if ((generatedFromBlock != null && !generatedFromBlock.IsTRef) ||
						(generatedFromBlock == null && generatedFromMaster != null))
					{
						if (!m_BlocksReferencedByOb.ContainsKey(callingBlock))
						{
							m_BlocksReferencedByOb.Add(callingBlock, callingBlock);
						}
					}
					if ((generatedFromBlock == null && generatedFromMaster == null) &&
						(dbIdent.Scope == OperandScope.Global) &&
						!m_BlocksReferencedByOb.ContainsKey(callingBlock))
					{
						m_BlocksReferencedByOb.Add(callingBlock, callingBlock);
					}
				}
				else
				{
					// Instruction proxies stand for library code, so the code blocks they derive
					// to are recorded instead of the proxy. SFB/SFC data blocks are left out.
					if (callingBlock.IsTypeOf(IECPLInstructionProxyData.FullName))
					{
						// add a code block
						using ICoreObjectCollection derivesTo = callingBlock.GetLinkedObjects(IECPLInstructionProxyData.DerivesTo, GetLinkedObjectsFlags.Other);
						foreach (ICoreObject derivation in derivesTo)
						{
							if (derivation.IsTypeOf(CodeBlockData.FullName) && !m_BlocksReferencedByOb.ContainsKey(derivation))
							{
								if (!CheckSFBSFCB(derivation))
									m_BlocksReferencedByOb.Add(derivation, derivation);
							}
						}
					}
					else if (!m_BlocksReferencedByOb.ContainsKey(callingBlock))
					{
						m_BlocksReferencedByOb.Add(callingBlock, callingBlock);
					}
				}

			}
			// Recurses into what the referenced block itself references, whether or not the block
			// was newly added.
			GetObTreeReferences(ident);
		}
	}

	/// <summary>
	/// Checks if referenced code blocks and the ones they are referenced by are located
	/// </summary>
	/// <param name="parentTreeItem"><see cref="DependencyTreeItem"/></param>
	/// <param name="block"><see cref="ICoreObject"/></param>
	protected virtual void GetDependencyReferencedBlocks(DependencyTreeItem? parentTreeItem, ICoreObject? block)
	{
		if (block == null || parentTreeItem == null || block.IsDeleting || block.IsDeleted)
		{
			return;
		}
		bool setLevelLimit = false;
		// Past the configured depth in call-path mode, children are added as leaves and generated
		// DBs are not listed.
		if (parentTreeItem.DependencyFilter != null &&
			DependencyFilter.CallPath &&
			CurrentHierarchyLevel > parentTreeItem.DependencyFilter.HierarchyLevels)
		{
			setLevelLimit = true;
		}
		else
		{
			AddDBfromUdt(parentTreeItem, block, false);
			// Instance DBs are left out of call paths.
			if (!DependencyFilter.CallPath)
			{
				AddInstanceDBfromFb(parentTreeItem, block, false);
			}
		}

		// recursion flag prevents further recursive search
		if (parentTreeItem.RecFlag)
		{
			return;
		}

		// check if branch has children i.e. is no leaf
		if (!parentTreeItem.HasChildren)
		{
			return;
		}

		// The three kinds of children are added in this order: referencing code and data,
		// interface uses, then instruction users.
		LookForTypeOperandAndAddAsChild(parentTreeItem, block, setLevelLimit);
		LookForMfbUdtAndAddAsChild(parentTreeItem, block, setLevelLimit);
		LookForInstructionAndAddAsChild(parentTreeItem, block, setLevelLimit);
	}
	#region Helper Methods

	/// <summary>
	/// Gets the CoreObject from an IIdent structure
	/// </summary>
	/// <param name="ident"><see cref="IIdent"/></param>
	/// <returns>The <see cref="ICoreObject"/> for the given ident or null</returns>
	protected static ICoreObject? GetParent(IIdent? ident)
	{
		if (ident == null)
		{
			return null;
		}
		return ident.IdentManager?.ExternalContext?.ContextObject;
	}

	private static ICoreObject? GetProgramBlock(IIdent calleeIdent)
	{
		ICoreObject? callingBlock = null;

		if (calleeIdent is IInstruction callerInstruction)
		{
			// For an instruction, the linked library proxy stands in as the calling block.
			callingBlock = ((IInstructionInternal)callerInstruction).GetLinkedLibraryProxy(); // forwarding accesses to libraries

		}
		else
		{
			// Global accesses yield no block; only type operands and instructions do.
			if (!(calleeIdent is IGlobalAccess globalAccess))
			{
				if (calleeIdent is ITypeOperand typeOperand)
				{
					{
						callingBlock = typeOperand.GetBlock();
					}
				}
			}
		}
		return callingBlock;

	}

	private void LookForInstructionAndAddAsChild(DependencyTreeItem parentTreeItem, ICoreObject block,
		bool setLevelLimit)
	{
		// Only blocks derived from an instruction proxy have instruction users to list.
		ICoreObject? calleeInstruction = block.GetLinkedObject(SWObjectData.IsDerivedFrom);
		if (calleeInstruction == null || !calleeInstruction.IsTypeOf(IECPLInstructionProxyData.FullName))
		{
			return;
		}
		// callerBlock is used only as a load check here.
		IIECPLObject? callerBlock = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IIECPLObject;
		if (callerBlock == null)
			throw new CrossRefException("could not load block BL - TRef?", "callerBlock");

		bool bResult = m_IdentQueryService.TryGetAllInstructionsUsingInstructionProxy(calleeInstruction,
					out IEnumerable<IIdent>? blocksWhereInterfaceIsUsed);
		if (!bResult)
		{
			return;
		}

		foreach (IIdent ident in blocksWhereInterfaceIsUsed!)
		{
			if (ident is IInstruction instruction)
			{
				ICoreObject? calleeBlock = GetParent(ident);
				if ((calleeBlock != null) && (calleeBlock.IsTypeOf(CodeBlockData.FullName)))
				{
					DependencyTreeItem childItem = new DependencyTreeItem(
						DependencyFactory, WorkingContext, DependencyFilter);
					List<XRefLocationInfoContainer> xrefTreeItems = new List<XRefLocationInfoContainer>();
					childItem.HierarchyLevel = CurrentHierarchyLevel;
					childItem.Ident = ident;
					childItem.CoreIecplObject = calleeBlock;
					childItem.Parent = parentTreeItem;
					childItem.PathDeep = CurrentHierarchyLevel;

					// iterate on all locations this instruction is used
					var xrefLocations = GetXrefLocationsForUsedInstruction(instruction, block);
					// Only locations whose instruction implementation has the same original part
					// name as this block are kept.
					foreach (CrossRefLocation xrefLocation in xrefLocations)
					{
						XRefLocationInfoContainer? container = CreateXrefLocationInfoContainer(childItem.Ident, childItem.CoreIecplObject, xrefLocation);
						if (container != null)
							xrefTreeItems.Add(container);
					}
					AddChildItem(calleeBlock, childItem, parentTreeItem, ident, setLevelLimit, xrefTreeItems, null);
				}
			}
		}
	}

	private void LookForTypeOperandAndAddAsChild(DependencyTreeItem parentTreeItem, ICoreObject block, bool setLevelLimit)
	{
		IIECPLObject? callerBlock = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IIECPLObject;
		if (callerBlock == null)
			throw new CrossRefException("could not load block BL - TRef?", "callerBlock");

		using (var registration = callerBlock.IdentManager.Register(IdentManagerRegisterMode.HoldVolatileAndWritable))
		{
			var identTypes = new List<Type>() { typeof(ITypeOperand) };
			bool bResult = m_IdentQueryService.TryGetAllIdentsReferencingToBlock(identTypes,
				callerBlock.IdentManager, out IEnumerable<IIdent>? identsReferencingToBlock);

			if (!bResult)
			{
				return;
			}
			foreach (IIdent ident in identsReferencingToBlock!)
			{
				// prepare the child tree item for the call between the program blocks
				DependencyTreeItem childItem = new DependencyTreeItem(DependencyFactory, WorkingContext, DependencyFilter);
				childItem.HierarchyLevel = CurrentHierarchyLevel;
				ICoreObject? identParent = GetParent(ident);
				if (identParent != null)
				{
					if ((identParent.IsTypeOf(CodeBlockData.FullName)) ||
						(identParent.IsTypeOf(DataBlockData.FullName)) ||
						(identParent.IsTypeOf(UserTypeData.FullName)))
					{
						childItem.Ident = ident;
						childItem.CoreIecplObject = identParent;
						childItem.Parent = parentTreeItem;
						childItem.PathDeep = CurrentHierarchyLevel;
						List<XRefLocationInfoContainer> xrefTreeItems = GetAllLocations(childItem.Ident, childItem.CoreIecplObject);
						// Idents whose locations are all hidden and filtered out add no child.
						if (xrefTreeItems.Count > 0)
						{
							AddChildItem(identParent, childItem, parentTreeItem, ident, setLevelLimit, xrefTreeItems, null);
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// Retrieves blocks whose interface uses the given block and adds them
	/// </summary>
	/// <param name="parentTreeItem">The parent DependencyTreeItem</param>
	/// <param name="block">The parent CoreObject</param>
	/// <param name="setLevelLimit">boolean indicating sub levels are not checked to increase performance</param>
	private void LookForMfbUdtAndAddAsChild(DependencyTreeItem parentTreeItem,
		ICoreObject block, bool setLevelLimit)
	{
		IEnumerable<InterfaceModelHelper.XRefUsage> usages =
			InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsedForXRef(block);
		foreach (InterfaceModelHelper.XRefUsage usage in usages)
		{
			// EFBs are library blocks and don't need to be queried for references
			if (!usage.ReferencedBlock.IsTypeOf(FunctionBlockTemplateData.FullName))
			{
				// Returns at the first non-template usage when there is no filter, so no interface
				// children are added.
				if (DependencyFilter == null)
				{
					return;
				}
				// The explicit cast throws when the block has no general source data.
				bool isBrivobexBlock = ((IGeneralBlockSourceData)usage.ReferencedBlock.GetAttributeSet<IGeneralBlockSourceData>()).BlockLanguage == Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage.BRIVOBEX;
				bool hidden = usage.IsHiddenMember;
				if (isBrivobexBlock)
				{ // for BRIVOBEX block set access kind always to none to avoid hidden access kind classification
					hidden = true;
				}
				XRefLocationInfoContainer xrefTreeItem = new XRefLocationInfoContainer
				{
					AccessKind = $"{usage.AccessKind}",
					Name = usage.MemberName,
					UID = usage.UID,
					Location = DependencyFactory.ResourceManager.GetString("Interface"),
					XRefHidden = hidden
				};
				DependencyTreeItem childItem = new DependencyTreeItem(
					DependencyFactory, WorkingContext, DependencyFilter)
				{
					Ident = null,
					CoreIecplObject = usage.ReferencedBlock,
					Key = usage.ReferencedBlock.Id,
					Parent = parentTreeItem,
					HierarchyLevel = CurrentHierarchyLevel,
					Details = string.Empty, // default UDT is referenced at multiple locations and various netIds
					XRefBlockType = PSConstants.XRefDependencyBlockType.Interface,
					XRefLocationInfo = xrefTreeItem,
					Uid = -1,
					NetId = -1,
					IsMfbUdtIdent = true,
				};
				bool blockHasChildren = HasChildren(childItem.CoreIecplObject);
				childItem.TobeCompiled = CheckBlockCompileState(childItem.CoreIecplObject);
				// check if new tree item is allowed to have children
				if (!blockHasChildren || setLevelLimit)
				{
					childItem.HasChildren = false;
				}

				// In conflict-only mode an interface user that needs no compile is never added.
				if (DependencyFilter.ShowOnlyConflicts && !childItem.TobeCompiled)
				{
					if (GridCollection != null)
					{
						GridCollection.ParentCollection.Remove(childItem);
					}
				}
				else if (DependencyFilter.CombineMultipleCalls)
				{
					((DependencyTreeItem?)childItem.Parent).Child = childItem;
					// In combine mode, repeat uses of the same block as an interface are merged
					// into one item by adding to its location list.
					if (TryGetGridObjectByCoreObjectIdAndXRefBlockType(childItem.Key, childItem.XRefBlockType, out DependencyTreeItem? foundItem))
					{
						foundItem.XRefLocations.Add(childItem.XRefLocationInfo);
						// Clears the name of the merged item.
						foundItem.Name = string.Empty;
					}
					else
					{
						InsertSortedByName(childItem);
					}
				}
				else if (!DependencyFilter.CallPath)
				{
					InsertSortedByName(childItem);
				}
			}
		}
	}


	/// <summary>
	/// Inserts a GridObject ordered by Name so user sees Data Blocks first and then Function Blocks
	/// </summary>
	/// <param name="newGridObject"><see cref="DependencyTreeItem"/></param>
	private void InsertSortedByName(DependencyTreeItem newGridObject)
	{
		string name = newGridObject.Name;
		bool foundInsertPosition = false;

		foreach (IDomainGridObject obj in ChildrenCollection)
		{
			// Items whose address starts with "DB" are never insertion points, so new items are
			// placed among the other items by an invariant-culture name compare.
			if (!((DependencyTreeItem)obj).Address.StartsWith("DB"))
			{
				string? compareName = ((DependencyTreeItem?)obj).Name;

				int compare = string.Compare(compareName, name, false, CultureInfo.InvariantCulture);
				// insert before the first item whose name sorts after the new one
				if (compare > 0)
				{
					int index = ChildrenCollection.IndexOf(obj);
					ChildrenCollection.Insert(index, newGridObject);
					foundInsertPosition = true;
					break;
				}
			}
		}
		if (!foundInsertPosition)
		{
			// Position not found so append
			Add(newGridObject);
		}
	}

	/// <summary>
	/// Gets corresponding DependencyTreeItem 
	/// </summary>
	/// <param name="key">Core object id to find</param>
	/// <param name="xrefBlockType">XRef block type to find</param>
	/// <param name="foundItem">Item found</param>
	/// <returns>Boolean indicating if item has been found</returns>
	private bool TryGetGridObjectByCoreObjectIdAndXRefBlockType(ObjectId key, PSConstants.XRefDependencyBlockType xrefBlockType, out DependencyTreeItem? foundItem)
	{
		foreach (DependencyTreeItem item in ChildrenCollection)
		{
			// Matches on both key and block type, so one block can appear both as an interface
			// user and under another relation.
			if (item.Key == key)
			{
				if (item.XRefBlockType.Equals(xrefBlockType))
				{
					foundItem = item;
					return true;
				}
			}
		}
		foundItem = null;
		return false;
	}

	/// <summary>
	/// Retrieves Instance DBs stored in blocks and adds them
	/// </summary>
	/// <param name="parentGridObject">The parent DependencyTreeItem</param>
	/// <param name="parentBlock">The parent CoreObject</param>
	/// <param name="doSetLevelLimit">boolean indicating sub levels are not checked to increase performance</param>
	private void AddInstanceDBfromFb(DependencyTreeItem parentGridObject, ICoreObject parentBlock, bool doSetLevelLimit)
	{
		// Only code blocks can have generated instance DBs.
		if (!(parentBlock.IsTypeOf(typeof(CodeBlockData).FullName)))
		{
			return;
		}

		using ICoreObjectCollection linkedObjects = parentBlock.GetLinkedObjects(Siemens.Automation.DomainModel.FunctionalObjectData.GeneratedByThis);
		foreach (ICoreObject objLinked in linkedObjects)
		{
			if (objLinked != null && objLinked.IsTypeOf(DataBlockData.FullName))
			{
				DependencyTreeItem newGridObject = new DependencyTreeItem(
				DependencyFactory, WorkingContext, DependencyFilter)
				{
					HierarchyLevel = CurrentHierarchyLevel,
					CoreIecplObject = objLinked,
					Parent = parentGridObject,
					XRefBlockType = PSConstants.XRefDependencyBlockType.InstanceDB,
					Key = objLinked.Id,
					Uid = -1,
					NetId = -1,
					GeneratedFromBlock = parentGridObject.CoreIecplObject
				};
				// Child points at the last instance DB added.
				parentGridObject.Child = newGridObject;
				bool blockHasChildren = HasChildren(objLinked);
				// check if new tree item is allowed to have children
				if (doSetLevelLimit || !blockHasChildren)
				{
					newGridObject.HasChildren = false;
				}
				else
				{
					newGridObject.HasChildren = true;
				}
				newGridObject.PathDeep = CurrentHierarchyLevel;
				// add as child
				Add(newGridObject);
			}
		}
	}



	/// <summary>
	/// Retrieves DBs based on UDTs stored in blocks and adds them
	/// </summary>
	/// <param name="parent">The parent DependencyTreeItem</param>
	/// <param name="parentBlock">The parent CoreObject</param>
	/// <param name="doSetLevelLimit">boolean indicating sub levels are not checked to increase performance</param>
	private void AddDBfromUdt(DependencyTreeItem parent, ICoreObject parentBlock, bool doSetLevelLimit)
	{
		if (!(parentBlock.IsTypeOf(typeof(UserTypeData).FullName)))
		{
			return;
		}
		// lastObject remembers only the previous entry, so combine mode drops a DB only when it
		// repeats the one right before it.
		ICoreObject? lastObject = null;

		using ICoreObjectCollection linkedDBs = parentBlock.GetLinkedObjects(DataTypeData.GeneratedByThis);
		foreach (ICoreObject objLinked in linkedDBs) // 0..* relations
		{
			if (objLinked.IsTypeOf(DataBlockData.FullName))
			{
				DependencyTreeItem newGridObject = new DependencyTreeItem(
				DependencyFactory, WorkingContext, DependencyFilter)
				{
					CoreIecplObject = objLinked,
					Key = objLinked.Id,
					GeneratedFromBlock = parent.CoreIecplObject,
					Parent = parent,
					HierarchyLevel = CurrentHierarchyLevel,
					XRefBlockType = PSConstants.XRefDependencyBlockType.DBFromUDT,
					Details = string.Empty,
					Uid = -1,
					NetId = -1,
				};
				parent.Child = newGridObject;
				bool blockHasChildren = HasChildren(objLinked);
				// check if new tree item is allowed to have children
				if (doSetLevelLimit || !blockHasChildren)
				{
					newGridObject.HasChildren = false;
				}
				else
				{
					newGridObject.HasChildren = true;
				}
				if (!(DependencyFilter != null && DependencyFilter.CombineMultipleCalls &&
					(lastObject != null && lastObject.Equals(newGridObject.CoreIecplObject))))
				{
					newGridObject.PathDeep = CurrentHierarchyLevel;
					// add as child
					Add(newGridObject);
				}
				lastObject = objLinked;
			}
		}
	}


	/// <summary>
	/// This method retrieves the target object which is the parent program for a particular child
	/// </summary>
	/// <param name="child"> CoreIecplObject carrying the target object</param>
	/// <returns>The target <see cref="ICoreObject"/></returns>
	protected ICoreObject? GetTargetObject(ICoreObject? child)
	{
		ICoreObject? targetObject = null;

		if ((DependencyFactory != null) && (child != null))
		{
			// For a non-folder the target is always the factory's program; a folder uses its
			// Target link, or itself when it is a controller target.
			if (!(child.IsTypeOf(FolderData.FullName)))
			{
				targetObject = DependencyFactory.FrameInformation.TargetProgram;
			}
			else
			{
				ICoreObject? target = child.GetLinkedObject("Siemens.Automation.ObjectFrame.CoreObject.Target", GetLinkedObjectsFlags.Other);
				if (target != null)
				{
					targetObject = target;
				}
				else if (child.IsTypeOf(typeof(ControllerTargetData).FullName) ||
					child.IsTypeOf(typeof(S7ControllerTargetData).FullName))
				{
					targetObject = child;
				}
			}
		}
		return targetObject;
	}

	/// <summary>
	/// Retrieves all OBs
	/// </summary>
	/// <param name="parent">The parent ICoreObject</param>
	private void GetAllObBlocks(ICoreObject? parent)
	{
		// Unlike GetObBlocks, a null result from GetScopeObject is not checked here. It always
		// returns one element, so only the element is tested.
		ICoreObject[] scopeCoreObjects = GetScopeObject(parent);
		if (scopeCoreObjects[0] != null)
		{
			DependencyTreeItem? oldLink = null;
			bool bResult = m_IdentQueryService.TryGetAllBlocksOfTypeOB(out IEnumerable? coreObjects);

			if (!bResult)
			{
				return;
			}
			foreach (ICoreObject enumerationObject in coreObjects!)
			{
				if (enumerationObject.IsTRef == false)
				{
					// only index not overwritten OBs
					DependencyTreeItem newGridObject =
						new DependencyTreeItem(DependencyFactory, WorkingContext, DependencyFilter);
					newGridObject.XRefBlockType = PSConstants.XRefDependencyBlockType.OB;
					newGridObject.IsFirstLevel = true;
					newGridObject.CoreIecplObject = enumerationObject;
					newGridObject.Key = enumerationObject.Id;
					if (DependencyFilter != null && DependencyFilter.CheckConsistency)
					{
						newGridObject.TobeCompiled = CheckBlockCompileState(enumerationObject);
						if (enumerationObject.IsTypeOf(CodeBlockData.FullName))
						{
							// check flags first to performance slowing down process
							IdentStates blockState = CheckTagTimeStamps(enumerationObject);
							// The first two tests are the same, so effectively two flags mark the
							// OB for compile and keep the state as its dirty flag.
							if (((blockState & IdentStates.OtherBlockTimeStampsMissmatch) > 0) ||
								((blockState & (IdentStates.OtherBlockTimeStampsMissmatch)) > 0) ||
								((blockState & IdentStates.InstanceBlockTimeStampMissmatch) > 0))
							{
								newGridObject.TobeCompiled = true;
								newGridObject.DirtyFlag = blockState;
							}
							if (((blockState & IdentStates.BlockNotCompiled) > 0))
							{
								newGridObject.TobeCompiled = true;
							}
						}
					}
					bool blockHasChildren = HasChildren(enumerationObject);
					if (!blockHasChildren)
					{
						newGridObject.HasChildren = false; // initial node optimized
					}
					// Duplicates are found only by comparing each address with the one before, so
					// equal addresses must come one after another in the query result.
					if (oldLink != null && newGridObject.Address == oldLink.Address &&
						!DependencyFactory.Duplicates.Contains(newGridObject.CoreIecplObject))
					{
						DependencyFactory.Duplicates.Add(newGridObject.CoreIecplObject);
						DependencyFactory.Duplicates.Add(oldLink.CoreIecplObject);
					}
					// With no filter set, no OB is added.
					if (DependencyFilter != null &&
						(DependencyFilter.ShowOnlyConflicts == false ||
						newGridObject.TobeCompiled == true))
					{
						newGridObject.PathDeep = 1;
						// OBs count as used by definition.
						newGridObject.BlockUsed = true; //array and global data blocks can also be used which is not respected in fast search method
						Add(newGridObject);
						oldLink = newGridObject;
					}
				}
			}
		}
	}

	/// <summary>
	/// Checks whether any change occurend since last build
	/// </summary>
	/// <param name="block"> <see cref="ICoreObject"/></param>
	/// <returns>true if block has to be compiled</returns>
	private static bool CheckBlockCompileState(ICoreObject? block)
	{
		if (block != null)
		{
			IBusinessLogicConnector? connector = block as IBusinessLogicConnector;
			if (connector != null)
			{
				if (connector.GetBusinessLogic("PlcLanguages.BlockLogic.BlockService") is IBlock plcBlock)
				{
					// AP data-config and application-param blocks never need compiling.
					if (plcBlock.Blocktype == BlockClass.cAPDataConfig ||
						plcBlock.Blocktype == BlockClass.cAPApplicationParam)
					{
						return false;
					}
					ChangeState state = plcBlock.CurrentChangeState;
					if (state != ChangeState.cHasNotBeenChanged)
					{
						// CompleteCompile needed, i.e. ChangeState is 
						// Changed, Structure_Changed or Exchanged
						return true;
					}
				}
			}
			return false;
		}
		// A null block is reported as needing compile.
		return true;
	}

	/// <summary>
	/// Gets the scope object
	/// </summary>
	/// <param name="parent">The parent ICoreObject</param>
	/// <returns>An <see cref="ICoreObject"/> representing the scope</returns>
	private ICoreObject[]? GetScopeObject(ICoreObject? parent)
	{
		return new ICoreObject[1] { GetTargetObject(parent) };
	}


	/// <summary>
	/// Gets blocks, either Funtions (FCs), Data Blocks (DBs) or Function Blocks (FBs)
	/// </summary>
	/// <param name="parent">The parent CoreObject</param>
	private void GetBlocks(ICoreObject? parent)
	{
		ICoreObject[]? scopeCoreObjects = GetScopeObject(parent);
		if (scopeCoreObjects[0] == null)
		{
			return;
		}

		// OBs are left out here and listed by GetAllObBlocks.
		var blockTypes = new List<string> { "CodeBlockData", "DataBlockData" };
		bool bResult = m_IdentQueryService.TryGetAllBlocksByTypeExceptOBs(blockTypes,
			out IEnumerable? blocks);

		if (!bResult)
		{
			return;
		}
		DependencyTreeItem? oldLink = null;
		foreach (ICoreObject block in blocks!)
		{
			// TRefs and SFB/SFC data blocks are kept off the top level.
			if (block.IsTRef == false && !CheckSFBSFCB(block))
			{
				// no TRef / no ISPs which are used by other dependency structure blocks
				DependencyTreeItem treeBlock = new DependencyTreeItem(DependencyFactory,
				WorkingContext, DependencyFilter);
				treeBlock.CoreIecplObject = block;
				treeBlock.Key = block.Id;
				treeBlock.IsFirstLevel = true;
				// DependencyFilter is dereferenced without a null check on this path.
				if (DependencyFilter.CheckConsistency)
				{
					treeBlock.TobeCompiled = CheckBlockCompileState(block);
					IdentStates blockState = CheckTagTimeStamps(block);
					if (((blockState & IdentStates.OtherBlockTimeStampsMissmatch) > 0) ||
						((blockState & (IdentStates.InstanceBlockTimeStampMissmatch)) > 0))
					{
						treeBlock.TobeCompiled = true;
						treeBlock.DirtyFlag = blockState;
					}
					if (((blockState & IdentStates.BlockNotCompiled) > 0))
					{
						treeBlock.TobeCompiled = true;
					}
				}
				// A DB is classed in this order: instance DB, DB from UDT, array DB, global DB.
				if (block.IsTypeOf(DataBlockData.FullName))
				{
					ICoreObject? blockGeneratedFrom = block.GetLinkedObject(CanBeGeneratedFromFunctionalObjectData.IsGeneratedFrom);
					if (blockGeneratedFrom != null)
					{
						treeBlock.XRefBlockType = PSConstants.XRefDependencyBlockType.InstanceDB;
						treeBlock.GeneratedFromBlock = blockGeneratedFrom;
					}
					else
					{
						blockGeneratedFrom = block.GetLinkedObject(DataBlockData.GeneratedFromMaster,
								GetLinkedObjectsFlags.Other);
						if (blockGeneratedFrom != null)
						{
							treeBlock.XRefBlockType = PSConstants.XRefDependencyBlockType.DBFromUDT;
							treeBlock.GeneratedFromBlock = blockGeneratedFrom;
						}
						else
						{
							IGeneralDataBlockSourceData? dataBlockData = treeBlock.CoreIecplObject.GetAttributeSet<IGeneralDataBlockSourceData>(false);
							if (dataBlockData != null && dataBlockData.Type == Siemens.Welrator.Lang.Model.Blocks.DatablockType.ArrayDB)
							{
								treeBlock.XRefBlockType = PSConstants.XRefDependencyBlockType.ArrayDB;
							}
							else
							{
								treeBlock.XRefBlockType = PSConstants.XRefDependencyBlockType.GlobalDB;
							}
						}
					}
				}
				bool blockHasChildren = HasChildren(block);
				if (!blockHasChildren)
				{
					// A code block without references is still expandable when it has generated
					// instance DBs.
					if (block.IsTypeOf(CodeBlockData.FullName))
					{
						using ICoreObjectCollection linkedObjects = block.GetLinkedObjects(Siemens.Automation.DomainModel.FunctionalObjectData.GeneratedByThis);

						if (linkedObjects != null && linkedObjects.Count > 0)
						{
							treeBlock.HasChildren = true;
						}
						else
						{
							treeBlock.HasChildren = false;
						}
					}
					else
					{
						treeBlock.HasChildren = false; // initial node optimized
					}
				}
				else if (DependencyFilter.IsGridCollapsed && DependencyFilter.CheckConsistency && (treeBlock.DirtyFlag == IdentStates.OK))
				{
					treeBlock.DirtyFlag = CheckRootInterfaceTimeStamps(treeBlock, treeBlock.CoreIecplObject); // first check root if there is a timestamp mismatch
				}
				// check duplicates
				if (oldLink != null && treeBlock.Address == oldLink.Address &&
					!DependencyFactory.Duplicates.Contains(treeBlock.CoreIecplObject))
				{
					DependencyFactory.Duplicates.Add(treeBlock.CoreIecplObject);
					DependencyFactory.Duplicates.Add(oldLink.CoreIecplObject);
				}
				if (m_BlocksReferencedByOb.ContainsKey(treeBlock.CoreIecplObject))
				{
					// block is called by an OB
					treeBlock.BlockUsed = true;
				}
				treeBlock.PathDeep = 1;
				// Conflict-only mode keeps blocks that are unused, need compiling or are
				// duplicates.
				if (DependencyFilter.ShowOnlyConflicts)
				{
					if (treeBlock.BlockUsed == false || treeBlock.TobeCompiled == true ||
						treeBlock.Duplicate == true)
					{
						Add(treeBlock);
					}
				}
				else
				{
					// show all blocks
					Add(treeBlock);

				}
				oldLink = treeBlock;
			}
		}
		return;
	}

	/// <summary>
	/// check DB of SFB/SFC
	/// </summary>
	/// <param name="block">block</param>
	/// <returns>
	/// holds the result of this operation.
	/// Returns true, if block is SFB or SFC.
	/// Otherwise, result will be false.
	/// </returns>
	internal bool CheckSFBSFCB(ICoreObject? block)
	{
		// check DB of SFB/SFC
		if (block != null && block.IsDeleting == false && block.IsDeleted == false &&
			block.IsTRef == false)
		{
			if (IecplUtilities.GetIECPLObject(block) is IBlock iblock)
			{
				if (iblock.Blocktype == BlockClass.cAPDataConfig || iblock.Blocktype == BlockClass.cAPApplicationParam)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Gets all UDTs
	/// </summary>
	private void GetUdts()
	{
		// Unlike the other lists, the scope is always the factory's target program, not the
		// context.
		ICoreObject[]? scopeCoreObjects = new ICoreObject[1] { DependencyFactory.FrameInformation.TargetProgram };
		if (scopeCoreObjects[0] == null)
		{
			return;
		}

		bool bResult = m_IdentQueryService.TryGetAllUDTs(out IEnumerable? coreObjects, false);

		if (!bResult)
		{
			return;
		}
		foreach (ICoreObject enumerationObject in coreObjects!)
		{
			if (enumerationObject.IsTRef == false)
			// no TRef
			{
				DependencyTreeItem newGridObject = new DependencyTreeItem(DependencyFactory,
					WorkingContext, DependencyFilter);
				newGridObject.IsFirstLevel = true;
				newGridObject.Key = enumerationObject.Id;
				newGridObject.PathDeep = 1;
				newGridObject.CoreIecplObject = enumerationObject;
				// A UDT without references is still expandable when DBs are generated from it.
				if (!HasChildren(enumerationObject))
				{
					// optimize initial node due to performance
					using ICoreObjectCollection objLinked = enumerationObject.GetLinkedObjects(Siemens.Welrator.Lang.Model.Blocks.DataTypeData.GeneratedByThis);
					newGridObject.HasChildren = objLinked.Count > 0;
				}
				newGridObject.XRefBlockType = PSConstants.XRefDependencyBlockType.UDT;
				Add(newGridObject);
			}
		}
	}


	/// <summary>
	/// Checks if a block is recursive
	/// </summary>
	/// <param name="treeItem">The newly added DependencyTreeItem DependencyTreeItem</param>
	/// <param name="lastAddedKey">Key to compare the several levels</param>
	/// <returns>A bool indicating whether the parent item is recursive</returns>
	private static bool CheckRecursion(PSGridObjectBase treeItem, ObjectId lastAddedKey)
	{
		if (treeItem.Parent != null)
		{
			// Below the first level the walk goes up until a matching ident-carrying ancestor or a
			// first-level item. Interface (MfbUdt) items do not count as recursion.
			if (!((DependencyTreeItem)treeItem.Parent).IsFirstLevel)
			{
				if (lastAddedKey == treeItem.Parent.Key && treeItem.Parent.Ident != null &&
					!treeItem.Parent.IsMfbUdtIdent)
				{
					return true;
				}
				return CheckRecursion(treeItem.Parent, lastAddedKey);
			}
			else
			{
				// first level, compare parent key to last added one
				if (treeItem.Parent.Key == lastAddedKey)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Checks if block is used by a code block as referenced by a OB block
	/// </summary>
	/// <param name="blockIdent"> <see cref="IIdent"/></param>
	private void GetObTreeReferences(IIdent? blockIdent)
	{
		ICoreObject? referencedBlock = null;

		// Only FC, FB and DB type operands are followed. The dictionary check before each
		// recursion stops endless loops on cycles.
		if (blockIdent is IFCBlock ||
			blockIdent is IFBBlock ||
			blockIdent is IDBBlock)
		{
			// in case of a "normal" typeoperand block, the block is the refered one
			referencedBlock = ((ITypeOperand)blockIdent).GetBlock();
		}
		if (referencedBlock == null || referencedBlock.IsTRef ||
			referencedBlock.IsDeleted || referencedBlock.IsDeleting)
		{
			return;
		}

		IIECPLObject? callerBlock = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(referencedBlock) as IIECPLObject;
		if (callerBlock == null)
			throw new CrossRefException("could not load block BL - TRef?", "callerBlock");

		using var registration = callerBlock.IdentManager.Register(IdentManagerRegisterMode.HoldVolatileAndWritable);
		var identTypes = new List<Type>() { typeof(ITypeOperand), typeof(IGlobalAccess), typeof(IInstruction) };
		IEnumerable<IIdent>? result = m_IdentQueryService.TryGetAllRelatedIdentsFromBlock(identTypes,
			callerBlock.IdentManager);


		foreach (IIdent ident in result!)
		{
			if (!(ident is IGlobalAccess))
			{
				// library call
				if (ident is IInstruction instruction)
				{
					// forward this access to the library part
					ICoreObject? proxyBlock = GetLibraryPartFromInstructionIdent((IInstruction?)ident);
					if (proxyBlock != null && (!m_BlocksReferencedByOb.ContainsKey(proxyBlock)))
					{
						m_BlocksReferencedByOb.Add(proxyBlock, proxyBlock);
						GetObTreeReferences(ident);
					}
				}
				else
				{
					// normal typeoperand i.e. FB, FC or DB call
					ITypeOperand typeOperandIdent = (ITypeOperand)ident;
					ICoreObject? dbIdentBlock = typeOperandIdent.GetBlock();
					if (dbIdentBlock != null && !m_BlocksReferencedByOb.ContainsKey(dbIdentBlock))
					{
						m_BlocksReferencedByOb.Add(dbIdentBlock, dbIdentBlock);
						GetObTreeReferences(ident);
					}
				}
			}
		}
	}

	/// <summary>
	/// Iterates on all locations the the interface is accessed or called, resp.
	/// </summary>
	/// <param name="ident">block ident</param>
	/// <param name="identParent">ICore object of the referencing block</param>
	/// <returns></returns>
	private List<XRefLocationInfoContainer> GetAllLocations(IIdent? ident, ICoreObject? identParent)
	{
		// This cast throws when the ident does not implement IIdentXRefInfo.
		if (ident == null || ident.Locations == null || identParent == null)
		{
			return new List<XRefLocationInfoContainer>();
		}
		List<XRefLocationInfoContainer> identTreeItems = new List<XRefLocationInfoContainer>();
		foreach (CrossRefLocation xrefLocation in ident.Locations)
		{
			XRefLocationInfoContainer? xrefTreeItem = CreateXrefLocationInfoContainer(ident, identParent, xrefLocation);
			if (xrefTreeItem != null)
				identTreeItems.Add(xrefTreeItem);
		}
		return identTreeItems;
	}

	private XRefLocationInfoContainer? CreateXrefLocationInfoContainer(IIdent? ident, ICoreObject identParent, CrossRefLocation xrefLocation)
	{
		// We dont want to have UDT and instructions as hidden dependency blocks
		if (xrefLocation.Hidden)
		{
			if (ident is IDataTypeBlock || ident is IInstruction || ident is IAufDBBlock || ident is IDepDBBlock)
			{
				return null;
			}
			if (ident is IFBBlock && xrefLocation.AccessKind != CrossRefAccessKind.Unspecified)
			{
				return null;
			}
		}

		MultilingualText locationText = (MultilingualText)DependencyFactory.ResourceManager.GetString("ToolTip.InterfaceCall");

		// Only locations with a network id get their own text; the rest keep the interface-call
		// tooltip.
		if (xrefLocation.NetId > 0)
		{
			locationText = LocationTextService.GetXRefLocationUIText(identParent, xrefLocation.NetId, xrefLocation.UId);

		}
		// Operation Id 0 is text "no entry" --> so set 64 (Name, Symbol, etc.) respectively
		int operationId = (xrefLocation.OperationId == 0) ? 64 : xrefLocation.OperationId;
		XRefLocationInfoContainer xrefTreeItem = new XRefLocationInfoContainer
		{
			Location = locationText.ToString(),
			OperationId = operationId,
			UID = xrefLocation.UId,
			NetID = xrefLocation.NetId,
			AccessKind = $"{xrefLocation.AccessKind}",
			Name = xrefLocation.Name,
			LineID = xrefLocation.LineNo.ToString(CultureInfo.InvariantCulture),
			XRefHidden = xrefLocation.Hidden
		};
		return xrefTreeItem;
	}

	/// <summary>
	/// Gets all location where the given <see cref="IInstruction"/> is used
	/// </summary>
	/// <param name="instruction">usage in code block</param>
	/// <param name="instructionBlock">code block</param>
	/// <returns></returns>
	private List<CrossRefLocation> GetXrefLocationsForUsedInstruction(IInstruction instruction, ICoreObject? instructionBlock)
	{
		List<CrossRefLocation> xrefLocations = new List<CrossRefLocation>();
		foreach (CrossRefLocation location in instruction.Locations)
		{
			IInstructionUsage usage = instruction.GetInstructionUsageForLocation(location.NetId, location.UId);
			IInstructionImplementationDetails implementation = usage.InstructionImplementation.GetImplementationDetails();
			// instructionBlock is dereferenced although the parameter type allows null.
			if (implementation.OriginalPartName == instructionBlock.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName)
			{
				xrefLocations.Add(location);
			}
		}
		return xrefLocations;
	}

	/// <summary>
	/// Checks if any instruction is in use at all
	/// </summary>
	/// <param name="block">code block which has to be checked</param>
	/// <param name="proxyIdents">enumerations of IIdents for given ecp</param>
	/// <returns>true if xref information of instruction is given (not a cross reference independent instruction)</returns>
	private bool CheckIfAnyInstructionInUse(ICoreObject block, IEnumerable<IIdent>? proxyIdents)
	{
		// Throws when proxyIdents is null.
		foreach (IIdent ident in proxyIdents!)
		{
			if (ident is IInstruction instruction)
			{
				var xrefLocations = GetXrefLocationsForUsedInstruction(instruction, block);
				if (xrefLocations.Count > 0)
				{
					return true;
				}

			}
		}
		return false;
	}

	/// <summary>
	/// Checks the time stamps of the idents of a block
	/// </summary>
	/// <param name="block"><see cref="ICoreObject"/></param>
	/// <returns>
	/// <see cref="IdentStates.OtherBlockTimeStampsMissmatch"/> in case of a timestamp missmatch of another block,
	/// <see cref="IdentStates.OK"/> for no or global blocks, otherwise <see cref="IdentStates.BlockTimeStampMissmatch"/>
	/// </returns>
	private static IdentStates CheckTagTimeStamps(ICoreObject? block)
	{
		// Null blocks and global-data objects report OK without a check.
		if (block == null || block.IsTypeOf(GlobalAccData.FullName))
		{
			return IdentStates.OK;
		}
		IBlock? plcBlock = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IBlock;
		if (plcBlock != null)
		{
			IIdentManagerExternal identManager = plcBlock.IdentManager;
			using (identManager.Register(IdentManagerRegisterMode.HoldVolatile))
			{
				IList<IdentCheckResult> checkResult = identManager.CheckIdents();
				foreach (IdentCheckResult result in checkResult)
				{
					// Returns at the first mismatch in another block. Any other result, even when
					// every ident checks out, reports BlockTimeStampMissmatch.
					if (result.IdentState == IdentStates.OtherBlockTimeStampsMissmatch)
					{
						return IdentStates.OtherBlockTimeStampsMissmatch;
					}
				}
			}
		}

		// Also returned when no business-logic block loads.
		return IdentStates.BlockTimeStampMissmatch;
	}

	/// <summary>
	/// sets Flag for tobecompiled to true
	/// </summary>
	/// <param name="parent">parent to confirm state</param>
	internal void SetCompileFlag(DependencyTreeItem? parent)
	{
		if (parent != null)
		{
			parent.SetAttributeState("ObjectTree", 1L);
			parent.FireCellChangedEvent("ObjectTree");
			// Walks up to the root so every ancestor shows the compile state.
			SetCompileFlag((DependencyTreeItem?)parent.Parent);
		}
	}

	/// <summary>
	/// Checks the Interfaces of a dependency structure taking care of time stamps.
	/// Always reports no change.
	/// </summary>
	/// <returns>boolean indicating whether interface has changed or not</returns>
	internal IdentStates CheckInterfaceTimeStamps()
	{
		return IdentStates.OK;
	}

	/// <summary>
	/// Checks if the root entry is valid and recursively repairs the search process until first discrepancy of time stamps
	/// </summary>
	/// <param name="parent">parent to confirm state</param>
	/// <param name="block"><see cref="ICoreObject"/></param>
	/// <returns><see cref="IdentStates"/></returns>
	private IdentStates CheckRootInterfaceTimeStamps(DependencyTreeItem? parent,
		ICoreObject? block)
	{
		IdentStates result = IdentStates.OK;

		if (block != null && parent != null && !block.IsDeleting && !block.IsDeleted)
		{
			if (!parent.RecFlag && parent.HasChildren)
			{
				using var objColl = block.GetLinkedObjects(TypeOperandData.InRelations.SWObjectData2TypeOperandData, GetLinkedObjectsFlags.Other);
				foreach (ICoreObject typeOperand in objColl)
				{
					// CheckInterfaceTimeStamps always returns OK, so this loop never returns
					// early.
					result = CheckInterfaceTimeStamps();
					if ((result & IdentStates.InterfaceBlockTimeStampMissmatch) > 0)
					{
						// break as soon as a timestamp dicrepancy occurs
						return result;
					}
				}
			}
		}
		return result;
	}

	#endregion
	#endregion
}
