/*
 * Builds and maintains a picker tree of project folders and integrated objects that a drop-down
 * object picker shows. Populate creates a root node, and FillTree walks the device folders and
 * their subfolders depth-first through AddNodes, which filters each folder with
 * FolderShouldAppear. System folders are not attached at once: they are parked per bubble folder
 * in systemNodeCash and placed level by level by CreateSystemFolderOrder. Integrated objects are
 * added through PopulateIntegratedObjects, with placeholder children loaded lazily on expand.
 * Folder-manager events keep the tree in step with renames, deletions and creations, and the
 * fields selectedPath, currentFolderLevel, belowDeviceLevelInTree and currentNodeFound carry state
 * between these calls.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	internal class ObjectPickerTreeView : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TreeView
    {
        #region Private Members

        /// <summary>
        /// Set lazily by SetContext or GetIconIndexForFolder when still null, and replaced by
        /// Populate; FolderShouldAppear calls GetService on it, so it must be set before any folder
        /// is filtered.
        /// </summary>
        private IContext context = null;
		private ObjectPickerDropDown objectPicker = null;
		/// <summary>
		/// Handle of the folder to select while filling; FillTree stores it so AddNodes can compare
		/// each new folder's handle Id against it.
		/// </summary>
		private object folderIDToSelect = null;
		/// <summary>
		/// Node recorded by TryToSelect and later expanded to and selected by
		/// SelectAndExpandIntegrated.
		/// </summary>
		private PickerNode selectedIntegratedNode = null;
		/// <summary>
		/// Gates the selection step in SelectAndExpandIntegrated; the ancestor expansion there runs
		/// regardless of it.
		/// </summary>
		private bool doSelect = false;
		private bool browseAllDevices = false;
		/// <summary>
		/// False only while a device folder itself is added in FillTree; FolderShouldAppear applies
		/// different type rules on either side of this level.
		/// </summary>
		private bool belowDeviceLevelInTree = false;
		/// <summary>
		/// The most recent bubble folder added; later system folders are parked in the
		/// systemNodeCash list keyed by this node.
		/// </summary>
		private PickerNode currentBubbleRoot = null;
        private ObjectPickerTypes typeOfPicker = ObjectPickerTypes.Apply;
        private ITypeDescriptorContext currentTypeContext = null;
        private IHmiObjects folderManager = null;
        private IHmiObjectManagerEvents folderManagerEvents = null;
		/// <summary>
		/// Static, so it is shared by every picker tree; AfterSelect updates it only for Browse
		/// pickers.
		/// </summary>
		public static PickerNode LastSelectedBrowserNode = null;
		/// <summary>
		/// Remembered selection that ResetSelectedNode reapplies after system folders have been
		/// moved into place.
		/// </summary>
		private PickerNode cachedSelectedNode = null;
		/// <summary>
		/// Maps each bubble folder node to an ArrayList of system folder nodes awaiting placement
		/// under it.
		/// </summary>
		private Hashtable systemNodeCash = new Hashtable();

		private Cursor originalCursor = Cursors.Default;
		/// <summary>
		/// Name path of the folder that should be reachable; currentFolderLevel is the index of the
		/// next name to match.
		/// </summary>
		private string[] selectedPath = null;
		private int currentFolderLevel = 0;
		/// <summary>
		/// Result slot of FindNode; each event handler clears it first and reads it after the
		/// search.
		/// </summary>
		private PickerNode currentNodeFound = null;
		private IHmiObjects deviceManager = null;
		/// <summary>
		/// Depth counter for PopulateIntegratedObjects, used as the index into the selected path
		/// bits.
		/// </summary>
		private int directoryLevel = 0;
		/// <summary>
		/// Set by HmiTypeValidOnDevice when a folder hidden in the project tree is shown only
		/// because it lies on selectedPath; AddNodes then attaches such a system folder directly
		/// instead of parking it.
		/// </summary>
		private bool notVisibleInProjectTreeButAllowedHere = false;
		/// <summary>
		/// Cache from Icon object to its index in ImageList, created on first use by
		/// IndexFromTheList.
		/// </summary>
		private Hashtable referenceTableForIconIndexes = null;
		#endregion

		#region Ctors
		/// <summary>
		/// Sets the tree's look and starts it hidden; this constructor alone does not subscribe to
		/// any events, which only the other constructor does through HookEvents.
		/// </summary>
		public ObjectPickerTreeView(ObjectPickerDropDown myObjectPicker)
		{
			FullRowSelect = true;
			HideSelection = false;
			BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			// Needs to be here
			ImageIndex = -1;
			SelectedImageIndex = -1;
			ShowLines = true;
			ShowPlusMinus = true;
			ShowRootLines = true;
			ImageList = new ImageList();
			Visible = false;
			objectPicker = myObjectPicker;
			SetAutotestId("34742da7-3919-475d-b6eb-983d62512cec");
		}

		/// <summary>
		/// Chains to the basic constructor, then hooks the tree and folder-manager events;
		/// objectPicker must already be set because HookEvents reads its ManagerHost.
		/// </summary>
		public ObjectPickerTreeView(IContext currentContext, ObjectPickerDropDown myObjectPicker,
			ObjectPickerTypes newTypeOfPicker): this (myObjectPicker)
		{
			this.typeOfPicker = newTypeOfPicker;
			context = currentContext;

			HookEvents();
			SetAutotestId("34742da7-3919-475d-b6eb-983d62512cec");
		}
		#endregion

		#region Methods
        /// <summary>
        /// While true, BeforeExpand does no lazy loading, so expansions made during population do
        /// not trigger reloads.
        /// </summary>
        public bool InPopulateIntegrated { get; set; }

		/// <summary>
		/// Returns the new node, or null when FolderShouldAppear rejects the folder; FillTree and
		/// PopulateChildrenFolders rely on that null to skip or flatten a folder.
		/// </summary>
		public PickerNode AddNodes(PickerNode parentNode, string name, IHmiObject tagObject, IContext currentContext)
		{
			// if no context is set, set from first addNodeCall
			// same goes for contextTreeNode
			SetContext(currentContext);

			if( FolderShouldAppear(tagObject as IHmiFolder) )
			{
				PickerNode newNode = new PickerNode(name, tagObject, this, currentContext, parentNode);

				// A bubble folder starts a new parking list and becomes the target for the system
				// folders that follow it.
				if (newNode.FolderType == FolderTypes.BubbleFolder)
				{
					systemNodeCash.Add(newNode, new ArrayList());
					currentBubbleRoot = newNode;
				}

				// save this to the arraylist

				if (newNode.FolderType == FolderTypes.SystemFolder	&&  notVisibleInProjectTreeButAllowedHere == false)
					{
					// Parked nodes get no tree parent here; CreateSystemFolderOrder attaches them
					// later. If no list exists for currentBubbleRoot, the node is not added
					// anywhere.
					ArrayList packingList = systemNodeCash[currentBubbleRoot] as ArrayList;
					if (packingList != null)
						packingList.Add(newNode);
					}
				else
				{
					// Resets the flag so it applies only to the folder that raised it.
					notVisibleInProjectTreeButAllowedHere = false ;
					if ((newNode != null) && (parentNode != null))
						parentNode.Nodes.Add(newNode);
				}

				// Selects the node whose handle Id matches folderIDToSelect and caches it so the
				// selection survives later reordering.
				if ((tagObject != null) && (folderIDToSelect is HmiObjectHandle) &&
					(HmiObjectHandle)folderIDToSelect != HmiObjectHandle.Empty)									
					if (tagObject.Handle.Id == ((HmiObjectHandle)folderIDToSelect).Id)
						SelectedNode = cachedSelectedNode = newNode;

				return newNode;
			}
			return null;
		}

		/// <summary>
		/// Creates a node for an integrated object; objects that report children get a placeholder
		/// flag so the tree shows an expand box before the children are loaded.
		/// </summary>
		public PickerNode AddNodesIntegrated(PickerNode parentNode, string text, IHmiObject tagObject, 
			IContext currentContext, ITypeDescriptorContext typeContext)
		{
			PickerNode newNode = new PickerNode(text, tagObject, this, currentContext, null, typeContext);
			if( tagObject is IHmiBaseInfo )
			{
				newNode.IsIntegrated = true;
				IHmiBaseInfo baseInfo = (IHmiBaseInfo)tagObject;
				if (baseInfo.HasChildren(null))
					newNode.HasDummie = true;
			}

			if ((newNode != null) && (parentNode != null))
			{
				// A real child replaces the placeholder, so the parent's placeholder flag is
				// cleared before the add.
				if (parentNode.HasDummie == true)
					parentNode.HasDummie = false;
				parentNode.Nodes.Add(newNode);
			}
			return newNode;
		}

		/// <summary>
		/// Resets the selection path matching and the cached selection, then builds the root; with
		/// rootOnly true only the root node is created.
		/// </summary>
		public void Populate(IHmiObject currentDevice, IHmiFolder rootFolder, object selectedFolderID, string[] selPath,
			IContext context, bool browseAllDevices, bool rootOnly)
		{
			selectedPath = selPath;
			currentFolderLevel = 0;
			this.context = context;
			this.browseAllDevices = browseAllDevices;
			cachedSelectedNode = null;

			PickerNode rootNode = CreateRoot(rootFolder);
			if (rootNode != null && rootOnly == false)
				FillTree(currentDevice, rootNode, rootFolder, selectedFolderID);

		}

		/// <summary>
		/// For each device folder, the device node is added at device level, then its subtree is
		/// filled with belowDeviceLevelInTree true. currentFolderLevel goes back to 1 after each
		/// device so selectedPath matching restarts for the next device, and the bubble root's
		/// parked system folders are placed after each pass.
		/// </summary>
		public void FillTree(IHmiObject currentDevice, PickerNode rootNode, IHmiFolder rootFolder, object folderIDToSelect)
		{
			IList devices = DeviceFolders(currentDevice, rootFolder);

			this.folderIDToSelect = folderIDToSelect;

			if (devices != null)
			{
				int tempLevel = 1;

				currentFolderLevel++;
				foreach (IHmiFolder modelFolder in devices)
				{
					belowDeviceLevelInTree = false;
					PickerNode newNode = AddNodes(rootNode, GetDisplayName(modelFolder), modelFolder, context);
					belowDeviceLevelInTree = true;
					PopulateChildrenFolders(newNode, modelFolder);

					currentFolderLevel = tempLevel;

					// Sorting bubble-nodes
					if (currentBubbleRoot != null)
							CreateSystemFolderOrder(currentBubbleRoot, currentBubbleRoot.InternalName);
				}
			}
		}

		/// <summary>
		/// Adds a node for each child item that has children and recurses only into the one whose
		/// name equals selFolderPathBits[directoryLevel], so only the selected branch is loaded and
		/// the rest keep placeholders. Items without children get no node.
		/// </summary>
		public void PopulateIntegratedObjects(PickerNode currentRoot, IEnumerable childrenItems,
			string selFolderPath, string[] selFolderPathBits, IHmiObjectMemberSelector selector, Type defaultType, ITypeDescriptorContext typeContext)
		{
			// No childrenItems no action is needed
			if (childrenItems == null)
				return;

			currentTypeContext = typeContext;
			// Incremented on entry and decremented by the caller after each recursive call
			// returns, so it tracks the current depth. With selFolderPathBits {"Root","A","B"} and
			// directoryLevel starting at 0, the first call compares item names with "A" and the
			// recursion into A compares with "B".
			directoryLevel++;
			foreach( IHmiBaseInfo currentItem in childrenItems )
			{
				PickerNode newNode = null ;

				if (currentItem != null)
				{
					if (currentItem.HasChildren(null))
					{
						newNode = AddNodesIntegrated(currentRoot, currentItem.Name, (IHmiObject)currentItem, context, currentTypeContext);

						if (selFolderPathBits != null)
							if (directoryLevel < selFolderPathBits.Length && currentItem.Name == selFolderPathBits[directoryLevel])
							{
								IHmiObjectCollection childrenCollection = currentItem.GetChildCollection(selector, defaultType, currentTypeContext);
								PopulateIntegratedObjects(newNode, childrenCollection, selFolderPath, selFolderPathBits, selector, defaultType, currentTypeContext);
								directoryLevel--;
							}
					}
				}
				// Each added node is offered to TryToSelect, so the last node whose full hierarchy
				// name matches selFolderPath is recorded.
				if (selFolderPath != null)
					if (newNode != null)
                        TryToSelect(newNode, selFolderPath, currentItem as IHmiObject);
			}
		}


		/// <summary>
		/// Same filtering as PopulateIntegratedObjects but one level only: no recursion and no
		/// change to directoryLevel.
		/// </summary>
		public void PopulateIntegratedObjectsShallow(PickerNode currentRoot, IEnumerable childrenItems,
			string selFolderPath, string[] selFolderPathBits, IHmiObjectMemberSelector selector, Type defaultType, ITypeDescriptorContext typeContext)
		{
			// No childrenItems no action is needed
			if (childrenItems == null)
				return;

			currentTypeContext = typeContext;
			foreach( IHmiBaseInfo currentItem in childrenItems )
			{
				PickerNode newNode = null ;

				if (currentItem != null)
				{
					if (currentItem.HasChildren(null))
						newNode = AddNodesIntegrated(currentRoot, currentItem.Name, (IHmiObject)currentItem, context, currentTypeContext);
				}
				if (selFolderPath != null)
					if (newNode != null)
                        TryToSelect(newNode, selFolderPath, currentItem as IHmiObject);
			}
		}

		/// <summary>
		/// Each call appends the folder's closed icon as a new image and returns its index, or -1
		/// when there is no node info or icon; unlike GetIconIndexForType there is no cache here.
		/// </summary>
		public int GetIconIndexForFolder(IHmiFolder folder, NodePoolInfo nodeInfo)
		{
			if (context == null)
				context = folder.Context;

			int iconIndex = -1;
			
			if (nodeInfo != null)
			{
				Icon folderIcon = nodeInfo.IconFolderClosed;
				if (folderIcon != null)
				{
					// Adding the icon from folderRepository to the ImageList for the Tree.
					ImageList.Images.Add(folderIcon);
					iconIndex = ImageList.Images.Count-1;
				}
			}

			return iconIndex;
		}

        /// <summary>
        /// Returns -1 when info or its icon is missing; otherwise the index comes from the icon
        /// cache in IndexFromTheList.
        /// </summary>
        public int GetIconIndexForType(Type t, IHmiBaseInfo info)
        {            
            int iconIndex = -1;
            if( info != null && info.Icon != null )            
                iconIndex =  IndexFromTheList(info.Icon);
                
            return iconIndex;
        }
		#endregion

		/// <summary>
		/// Like AddNodes, but a named node is inserted at its alphabetical position instead of
		/// being appended.
		/// </summary>
		internal void InsertNode(PickerNode parentNode, string name, IHmiObject tagObject, IContext currentContext)
		{
			SetContext(currentContext);

			if( (name != null) && (name != string.Empty) )
			{
				if( FolderShouldAppear(tagObject as IHmiFolder) )
				{
					PickerNode newNode = new PickerNode(name, tagObject, this, currentContext, parentNode);
					InsertNode(parentNode, newNode);
				}
			}
			else
				AddNodes(parentNode, "", tagObject, currentContext);// This needs to be done when the content of this folder is empty, o/w we won't be able to make workarounds to make the branch get expanded
		}

		/// <summary>
		/// Inserts at the position GetIndex finds, keeping case-insensitive alphabetical order
		/// among siblings that are already sorted.
		/// </summary>
		internal void InsertNode(PickerNode parentNode, PickerNode node)
		{
			int idx = GetIndex(parentNode, node.Text);

			if ((node != null) && (parentNode != null))
				parentNode.Nodes.Insert(idx, node);
		}

		/// <summary>
		/// Shows a wait cursor, suspends painting and empties the tree; it must be paired with
		/// EndUpdates, which restores the cursor and resumes painting.
		/// </summary>
		internal void PrepareUpdates()
		{
			originalCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			BeginUpdate();
			Nodes.Clear();
		}

		/// <summary>
		/// Suspends painting like PrepareUpdates, but only removes children of the first root node
		/// whose handle Id string is not in nodesToClear. It needs at least one root node and must
		/// be paired with EndUpdates.
		/// </summary>
		internal void PrepareUpdatesNoClearNodes (ArrayList nodesToClear)
		{
			originalCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			BeginUpdate();

			//clearing Node-Cash
			ArrayList deleteNodesFromView = new ArrayList();

			foreach (PickerNode currentNode in Nodes[0].Nodes)
			{
				if (currentNode.Tag != null)
				{
					if (currentNode.Tag is HmiObjectHandle)
					{
						// A node tagged with a handle whose Id is not in the list is marked for
						// removal, and the IHmiObject check below is skipped for it.
						if (!(nodesToClear.Contains(((HmiObjectHandle)currentNode.Tag).Id.ToString())))
						{
							deleteNodesFromView.Add(currentNode);
							continue;
						}
					}
				}

				if (currentNode.Tag != null)
				{
					if (currentNode.Tag is  IHmiObject)
					{
						if (!(nodesToClear.Contains(((IHmiObject)currentNode.Tag).Handle.Id.ToString())))
						{
							deleteNodesFromView.Add(currentNode);
						}
					}
				}
			}

			// Removal happens in a second pass because removing nodes while enumerating
			// Nodes[0].Nodes would change the collection being enumerated.
			ArrayList deleteNodesFromViewClone = deleteNodesFromView.Clone() as ArrayList;
			foreach (PickerNode currentNode in deleteNodesFromViewClone)
			{
				Nodes[0].Nodes.Remove(currentNode);
				deleteNodesFromView[deleteNodesFromView.IndexOf(currentNode)] = null;
			}
		}

		internal void EndUpdates()
		{
			Cursor.Current = originalCursor;
			EndUpdate();
		}

		/// <summary>
		/// Re-entrancy guard for BeforeExpand; it is set while the handler loads children so nested
		/// expansions do nothing.
		/// </summary>
		internal bool IgnoreExpandHandler { get; set; }

		/// <summary>
		/// Compares the object's full hierarchy name with selFolderPath and remembers the node on a
		/// match; tagObject must implement IHmiBaseInfo because of the cast.
		/// </summary>
		internal bool TryToSelect(PickerNode node, string selFolderPath, IHmiObject tagObject)
		{
			if (selFolderPath == ((IHmiBaseInfo)tagObject).FullHierarchyName)
			{
				selectedIntegratedNode = node;
				return true;
			}

			return false;
		}

		internal void SelectAndExpandIntegrated()
		{
			if (this.selectedIntegratedNode != null )
			{

				TreeNode currentNode = selectedIntegratedNode.Parent;
				// Expands ancestors from the nearest upward and stops at the first one already
				// expanded, assuming everything above it is expanded too.
				while (currentNode != null && !currentNode.IsExpanded)
				{
					currentNode.Expand();
					currentNode = currentNode.Parent;
				}

			}
			if (doSelect == true)
			{
				SelectedNode = selectedIntegratedNode;
				if (SelectedNode != null)
					SelectedNode.EnsureVisible();
			}

		}

		/// <summary>
		/// Saves the tree size under the picker type; Hashtable.Add throws if that type already has
		/// an entry.
		/// </summary>
		internal void StoreSettings(Hashtable cacheTable, ObjectPickerTypes typeOfPicker)
		{
			cacheTable.Add(typeOfPicker, Size);
		}

		/// <summary>
		/// Restores the saved size only when an entry exists for this picker type.
		/// </summary>
		internal void RestoreSettings(Hashtable cacheTable, ObjectPickerTypes typeOfPicker)
		{
			if (cacheTable.Contains(typeOfPicker))
				Size = (Size) cacheTable[typeOfPicker];
		}

		/// <summary>
		/// Detaches events before releasing the image list and caches, so no folder event can reach
		/// a tree whose resources are gone.
		/// </summary>
		protected override void Dispose( bool disposing )
		{

			if( disposing )
			{
					//unhook events
				UnHookEvents();

				if ( ImageList != null )
				{
					ImageList.Images.Clear();
					ImageList.Dispose();
					ImageList = null;
				}

				//clearing referenceTableForIconIndexes
				if ( referenceTableForIconIndexes != null )
				{
					referenceTableForIconIndexes.Clear();
					referenceTableForIconIndexes = null;
				}

				// Clearing systemNodeCash
				if ( systemNodeCash != null  )
				{
				  systemNodeCash.Clear();
				  systemNodeCash = null;
				}

			}
			currentTypeContext = null;
			this.cachedSelectedNode = null;
			base.Dispose( disposing );
		}



		#region Private Methods
		/// <summary>
		/// Inserts newNode among parentNode's children at a sorted position. System folders
		/// (UseTreeNodeLevel) are grouped by ascending TreeNodeLevel and ordered case-insensitively
		/// within a level; with siblings (1,"a"), (1,"c"), (2,"b") a new (1,"b") counts past "a",
		/// stops at "c" and goes to index 1. Other nodes count past non-deletable siblings and are
		/// placed alphabetically among the deletable ones.
		/// </summary>
		private void AddNodeToParent(PickerNode parentNode, PickerNode newNode)
		{
			TreeNodeCollection curNodes = parentNode.Nodes;

			int idx = 0;
			//Caring for systemFolders
			if (newNode.UseTreeNodeLevel)
			{
				IEnumerator myE = curNodes.GetEnumerator();
				if (myE != null)
				{
					while (myE.MoveNext())
					{
						PickerNode currentNode = myE.Current as PickerNode;
						if (currentNode == null)
							continue;
						if (currentNode.TreeNodeLevel == newNode.TreeNodeLevel)
						{
							// Names are lowercased before the ordinal comparison, so the order
							// ignores case.
							if (String.CompareOrdinal(currentNode.Text.ToLower(), newNode.Text.ToLower()) > 0)
								break;
							idx++;
						}
						else
						{
							// A sibling on a higher level ends the search, so the new node goes
							// before the first node of the next group.
							if (currentNode.TreeNodeLevel > newNode.TreeNodeLevel)
								break;
							else
								idx++;
						}

					}
				}
			}
				
			//Caring for Folder Nodes
			else 
			{
				int cc = 0;

				cc = curNodes.Count;
                for (int i = 0; i < cc; i++)
                {
                    PickerNode currentNode = curNodes[i] as PickerNode;
                    // Non-deletable siblings only move the index forward and are never compared by
                    // name.
                    if (parentNode != null && !currentNode.IsDeletable)
                        idx++;
					else
					{
						if (String.CompareOrdinal(curNodes[i].Text.ToLower(), newNode.Text.ToLower()) > 0)
							break;
						idx++;
					}
				}
			}
			parentNode.Nodes.Insert(idx, newNode);
		}

		/// <summary>
		/// Only the first supplied context is kept; later calls do not replace it.
		/// </summary>
		private void SetContext(IContext currentContext)
		{
			if( context == null )
				context = currentContext;
		}

		/// <summary>
		/// Returns the index of the first child whose lowercased text sorts after name, or the
		/// child count if none does, and 0 for a null parent. For children "Alarms", "Tags" and
		/// name "Screens" it returns 1.
		/// </summary>
		private int GetIndex(PickerNode parentNode, string name)
		{
			int idx = 0;
			if ((parentNode != null) && (parentNode.Nodes != null))
			{
				foreach (PickerNode node in parentNode.Nodes)
				{
					if (String.CompareOrdinal(node.Text.ToLower(), name.ToLower()) > 0)
						break;
					idx++;
				}
			}
			return idx;
		}

		/// <summary>
		/// Adds the root as a top-level node and expands it, so the device folders added later are
		/// visible without a click.
		/// </summary>
		PickerNode CreateRoot(IHmiFolder rootFolder)
		{
			PickerNode	rootNode = new PickerNode(GetDisplayName(rootFolder), rootFolder, this, context, null);
			Nodes.Add(rootNode);
			rootNode.ExpandAll();
			return rootNode;
		}


		/// <summary>
		/// Attaches the system folders parked for instanceNode level by level. At depth 1 a node
		/// with a one-element VisibleNodePath equal to startInternalName goes under the bubble
		/// root; at depth n a node with an n-element path goes under the node placed at depth n-1
		/// whose InternalName equals path[n-1]. The loop ends when a depth places nothing, and any
		/// nodes still parked are then dropped from the list.
		/// </summary>
		private void CreateSystemFolderOrder(PickerNode instanceNode, string startInternalName)
		{
			if (instanceNode != null)
			{
				// Changed to ArrayList to make code in AddNodeToParent() robust
				ArrayList packingList = systemNodeCash[instanceNode] as ArrayList;
				if (packingList != null)
				{
					ArrayList packingListOfCurrentLevel = new ArrayList ();
					// The first level to match against holds only the bubble root itself.
					packingListOfCurrentLevel.Add(instanceNode);

					int myDeg = 1;
					while (packingList.Count != 0)
					{

						ArrayList packingListPartlyUsed = new ArrayList();
						foreach (PickerNode currentNode in packingList)
						{
							foreach (PickerNode currentNodeToCheck in packingListOfCurrentLevel)
							{
								//check if currentnode is on the correct level of subtree
								if (currentNode.VisibleNodePath.GetLength(0) == myDeg)
								{
									// compare node and check if (patch-) children (annoying) are available
									if (currentNodeToCheck != instanceNode)
									{
										//class identifier at the right position, so we have to create the children
										if (String.Compare(currentNodeToCheck.InternalName, currentNode.VisibleNodePath[myDeg-1]) == 0)
										{
											//add currentNode in the right position

											AddNodeToParent(currentNodeToCheck, currentNode);
											// Nodes placed at this depth become the candidate
											// parents for the next depth.
											packingListPartlyUsed.Add(currentNode);
										}
									}
									else
										//check if the first member is equal with the startInternalname
										if ((String.Compare(startInternalName, currentNode.VisibleNodePath[myDeg-1]) == 0))	
									{
										//it's in the right subtree - add
										AddNodeToParent(currentNodeToCheck, currentNode);
										packingListPartlyUsed.Add(currentNode);
									}
								}
							}
						}
						// children were generated so we can continue with the next level
						packingListOfCurrentLevel = packingListPartlyUsed;
						// When nothing is placed at a depth no deeper node can find a parent, so
						// the remaining list is cleared to end the loop.
						if (packingListPartlyUsed.Count == 0)
							packingList.Clear();
						else
						{
							foreach (PickerNode currentNode in packingListPartlyUsed)
							{
							// remove added nodes from collection - we don't want unnecessary comparision
							packingList.Remove(currentNode);
							}	
						}
						myDeg++;
					}
				}
				// Moving nodes can change the tree's selection, so the cached selection is put
				// back.
				ResetSelectedNode();
			}
		}

		private void ResetSelectedNode()
		{
			if (this.cachedSelectedNode != null)
				SelectedNode = this.cachedSelectedNode;
		}
		/// <summary>
		/// Subscribes to the tree's expand and select events and to rename, delete and create
		/// events of the folder manager taken from the picker's manager host; folder events are
		/// hooked only if that manager supports them.
		/// </summary>
		private void HookEvents()
		{
			BeforeExpand += new TreeViewCancelEventHandler(extendedTreeView_BeforeExpand);
			AfterSelect += new TreeViewEventHandler(extendedTreeView_AfterSelect);
			folderManager = objectPicker.ManagerHost[TypeResolver.Folder];
			folderManagerEvents = folderManager as IHmiObjectManagerEvents;
			if (folderManagerEvents != null)
			{
				ObjectRenamedEventHandler objRename = new ObjectRenamedEventHandler(ObjectRenamedEventHandler);
				folderManagerEvents.ObjectRenamedEvent += objRename;
				HmiObjectEventHandler objDelete = new HmiObjectEventHandler(ObjectDeletedEventHandler);
				folderManagerEvents.ObjectDeletedEvent += objDelete;
				HmiObjectEventHandler objCreate = new HmiObjectEventHandler(ObjectCreatingEventHandler);
				folderManagerEvents.ObjectCreatingEvent += objCreate;
			}
		}
		/// <summary>
		/// Removal with new delegate instances works because C# delegates compare equal when they
		/// share target and method.
		/// </summary>
		private void UnHookEvents()
		{
			BeforeExpand -= new TreeViewCancelEventHandler(extendedTreeView_BeforeExpand);
			AfterSelect -= new TreeViewEventHandler(extendedTreeView_AfterSelect);
			if (folderManagerEvents != null)
			{
				ObjectRenamedEventHandler objRename = new ObjectRenamedEventHandler(ObjectRenamedEventHandler);
				folderManagerEvents.ObjectRenamedEvent -= objRename;
				HmiObjectEventHandler objDelete = new HmiObjectEventHandler(ObjectDeletedEventHandler);
				folderManagerEvents.ObjectDeletedEvent -= objDelete;
				HmiObjectEventHandler objCreate = new HmiObjectEventHandler(ObjectCreatingEventHandler);
				folderManagerEvents.ObjectCreatingEvent -= objCreate;
			}
		}

		/// <summary>
		/// Lazy loading: when a node tagged with IHmiBaseInfo is expanded, its placeholder children
		/// are removed and the real children are loaded one branch deep with no selection path. It
		/// is skipped during integrated population and while a load is already running.
		/// </summary>
		private void extendedTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs args)
		{
			if (!InPopulateIntegrated && !IgnoreExpandHandler)
			{
				IgnoreExpandHandler = true;
				PickerNode newNode = args.Node as PickerNode;
				if ((newNode != null) && (newNode.Tag != null) && (newNode.Tag is IHmiBaseInfo))
				{
					// remove dummy
					newNode.Nodes.Clear();
					IHmiObjectMemberSelector selector = objectPicker.UserDefinedSelector;
                    IHmiObjectCollection childrenCollection = ((IHmiBaseInfo)newNode.Tag).GetChildCollection(selector, null, currentTypeContext);
                    PopulateIntegratedObjects(newNode, childrenCollection, null, null, selector, null, currentTypeContext);
				}
				IgnoreExpandHandler = false;
			}
		}

		private void extendedTreeView_AfterSelect(object sender, TreeViewEventArgs args)
		{
			// Reports the selected text for test automation and, for Browse pickers, records the
			// node in the shared LastSelectedBrowserNode.
			PickerNode newNode = args.Node as PickerNode;
			if (newNode != null)
			{
				SetAutotestInfo(newNode.Text);

				if (typeOfPicker == ObjectPickerTypes.Browse && newNode != null)
					LastSelectedBrowserNode = newNode;
			}
		}

		/// <summary>
		/// Resolves the deleted object, searches the whole tree for a node tagged with its handle
		/// and removes that node.
		/// </summary>
		private void ObjectDeletedEventHandler(object Sender, HmiObjectEventArgs e)
		{
			currentNodeFound = null;
			IHmiObject deletedObject = CheckIfHmiObject(e.Object, e.Handle);
			FindNode(Nodes, deletedObject.Handle);
			if (currentNodeFound != null)
				currentNodeFound.RemoveNode(currentNodeFound);

		}

		/// <summary>
		/// After the node's text is updated it is moved so the siblings stay in alphabetical order.
		/// </summary>
		private void ObjectRenamedEventHandler(object Source, ObjectRenamedEventArgs e)
		{
			currentNodeFound = null;
			IHmiObject renamedObject = CheckIfHmiObject(e.Object as IHmiObject, e.Handle);
			FindNode(Nodes, renamedObject.Handle);

			if (currentNodeFound != null)
			{
				currentNodeFound.UpdateAfterRename(e.Object as IHmiFolder);
				PlaceAtRightPosition(currentNodeFound);
			}
		}
		
		/// <summary>
		/// Finds the node of the created object's parent and inserts a node for the new object
		/// there in sorted position.
		/// </summary>
		private void ObjectCreatingEventHandler(object source, HmiObjectEventArgs e)
		{
			currentNodeFound = null;
			IHmiObject createdObject = CheckIfHmiObject(e.Object, e.Handle);
			FindNode(Nodes, createdObject.Parent);
			if( currentNodeFound != null )
				InsertNode(currentNodeFound, GetDisplayName(e.Object), e.Object, context);
		}

		/// <summary>
		/// Returns obj as given; only when obj is null, a context exists and the handle is not
		/// empty is the object looked up from its handle.
		/// </summary>
		private IHmiObject CheckIfHmiObject(IHmiObject obj, HmiObjectHandle handle)
		{
			IHmiObject retObj = obj; 
			if( (obj==null) && (context!=null) && (handle!= HmiObjectHandle.Empty) )
				retObj = handle.GetHmiObject(context);
			return retObj;
		}

		/// <summary>
		/// Depth-first search that visits a node's children before testing the node; only nodes
		/// tagged with an HmiObjectHandle equal to handle can match, and a match is left in
		/// currentNodeFound.
		/// </summary>
		private void FindNode(TreeNodeCollection nodes, object handle)
		{
			if (nodes != null)
			{
				foreach (PickerNode node in nodes)
				{
					if (node.Nodes.Count > 0)
					{
						FindNode(node.Nodes, handle);
					}
					if ((node.Tag is HmiObjectHandle) && (handle is HmiObjectHandle) && (((HmiObjectHandle)node.Tag) == ((HmiObjectHandle)handle)))
					{
						currentNodeFound = node;
						return;
					}
				}
			}
		}
		/// <summary>
		/// Uses a folder's DisplayName when it is set and not empty, otherwise the object's Name.
		/// </summary>
		private string GetDisplayName(IHmiObject obj)
		{
			string retVal = obj.Name;
			if (obj is IHmiFolder && ((IHmiFolder)obj).DisplayName != null && ((IHmiFolder)obj).DisplayName != String.Empty)
				retVal = ((IHmiFolder)obj).DisplayName;
			return retVal;

		}
		/// <summary>
		/// The node is removed before GetIndex runs so it is not compared against its own text,
		/// then reinserted at its sorted index.
		/// </summary>
		private void PlaceAtRightPosition(PickerNode currentNodeFound)
		{
			if ((currentNodeFound.Parent != null) && (currentNodeFound.Parent.Nodes.Contains(currentNodeFound)))
			{
				PickerNode currentParent = currentNodeFound.Parent as PickerNode;
				if (currentParent != null)
				{
					currentParent.Nodes.Remove(this.currentNodeFound);
					int idx = GetIndex(currentParent, currentNodeFound.Text);
					currentParent.Nodes.Insert(idx, currentNodeFound);
				}
			}
		}

		/// <summary>
		/// Fetched from the manager host on first use and cached; it stays null while the picker or
		/// its host is missing.
		/// </summary>
		private IHmiObjects DeviceManager
		{
			get
			{
				if (objectPicker != null && objectPicker.ManagerHost != null && deviceManager == null)
					deviceManager = objectPicker.ManagerHost[TypeResolver.Device];

				return deviceManager;
			}
		}

		/// <summary>
		/// Returns the root's subfolders that stand for devices. With browseAllDevices false, the
		/// loop stops at the folder whose instance Id equals the current device's handle Id, or at
		/// the first device folder when there is no current device, and returns that single folder;
		/// if no folder matches, every device folder stays in the list.
		/// </summary>
		private IList DeviceFolders(IHmiObject currentDevice, IHmiFolder rootFolder )
		{
			ArrayList retList = new ArrayList();
			if( DeviceManager != null )
			{
				// The root folder gives its sub folders itself.
				using (IHmiObjectCollection folders = rootFolder.GetSubHmiObjects(TypeResolver.Folder))
				{
                    if (folders != null)
                    {
                        foreach(object item in folders)
                        {
                            // select only the deviceviews
                            IHmiFolder modelFolder = item as IHmiFolder;
                            if (modelFolder != null && modelFolder.SourceHmiType == TypeResolver.Device)
                            {
                                retList.Add(modelFolder);

                                if (browseAllDevices == false)
                                {
                                    if (currentDevice != null && currentDevice.Handle != HmiObjectHandle.Empty)
                                    {
                                        if (modelFolder.FolderInstance.Id != currentDevice.Handle.Id)
                                            continue;
                                    }
                                    retList.Clear();
                                    retList.Add(modelFolder);
                                    break;
                                }
                            }
                        }
                    }
				}
			}
			return retList;
		}

		/// <summary>
		/// Loads subfolders sorted by name and adds them recursively. When AddNodes rejects a
		/// folder, its subfolders are attached to the current node instead, so descendants of a
		/// hidden folder move up one level.
		/// </summary>
		private void PopulateChildrenFolders(PickerNode newNode, IHmiFolder newFolder)
		{
			if ((objectPicker != null) && (objectPicker.ManagerHost != null))
			{
				IHmiObjectManagerDataAccess folderManager = objectPicker.ManagerHost[TypeResolver.Folder] as IHmiObjectManagerDataAccess;
				MemberSelector selector = ParentSelector.Create(newFolder.Handle, "Name ASC");
                IList children = DAHelper.LoadObjects(folderManager, selector);
                if (children != null)
                {
                    for (int i = 0; i < children.Count; i++)
                    {
                        IHmiFolder nextFolder = children[i] as IHmiFolder;
                        PickerNode childNode = AddNodes(newNode, GetDisplayName(nextFolder), nextFolder, context);
                        if (childNode == null)
                        {
                            childNode = newNode;
                        }
                        PopulateChildrenFolders(childNode, nextFolder);
                    }
                }
			}
		}

		/// <summary>
		/// Device folders always count as visible; other folders use the node pool's tree
		/// visibility, or are made visible when their name is the next entry of selectedPath. A
		/// visible folder is valid only if the device proxy service confirms its type, so without
		/// that service the result is false.
		/// </summary>
		private bool HmiTypeValidOnDevice(IHmiFolder modelFolder)
		{
			bool validOnDevice = false;
			notVisibleInProjectTreeButAllowedHere = false;
			bool isTreeNodeVisible = false;

			if (modelFolder.FolderType != FolderTypes.DeviceFolder)
			{
				NodePoolInfo nodeInfo = FolderInfoHelper.GetNodeInfoPool(modelFolder);
				if (nodeInfo != null)
					isTreeNodeVisible = nodeInfo.IsTreeVisible;
				// if Folder of right type is not visible here, but is allowed to be dragged to this folder - we need still to show it
				if (!isTreeNodeVisible
					&& selectedPath != null
					&& currentFolderLevel < selectedPath.Length)
				{
					if (selectedPath[currentFolderLevel] == modelFolder.Name)
						isTreeNodeVisible = notVisibleInProjectTreeButAllowedHere = true;

				}
			}
			else
				isTreeNodeVisible = true;

			if (isTreeNodeVisible)
			{
				IDeviceProxyService proxySvc = objectPicker.ProjectContext.GetService(typeof(IDeviceProxyService)) as IDeviceProxyService;
				if (proxySvc != null)
				{
					validOnDevice = proxySvc.IsHmiTypeValidOnDevice(modelFolder, modelFolder.SourceHmiTypeFullName);
				}
			}
			return validOnDevice;
		}

		/// <summary>
		/// An IFolderIsVisibleInObjectPickerService, when present and returning true, decides on
		/// its own through retVal. Otherwise a folder valid on the device appears for a Browse
		/// picker whose default type is Project, or by type rules that differ above and below
		/// device level, or when it lies on selectedPath.
		/// </summary>
		private bool FolderShouldAppear(IHmiFolder modelFolder)
		{
			bool retVal = false;

			IFolderIsVisibleInObjectPickerService visibleService = context.GetService(typeof(IFolderIsVisibleInObjectPickerService)) as IFolderIsVisibleInObjectPickerService;
			if (visibleService == null || !visibleService.IsVisible(objectPicker, modelFolder, ref retVal))
			{
				if (HmiTypeValidOnDevice(modelFolder))
				{
					if ((typeOfPicker == ObjectPickerTypes.Browse) && (objectPicker.DefaultType == TypeResolver.Project))
						retVal = true;
					else
					{
						// At device level a folder appears if its source type is the default type,
						// or if it is a device folder and the default type is not Symbol.
						if ((belowDeviceLevelInTree == false)
							&& ((modelFolder.SourceHmiType == objectPicker.DefaultType)
							|| (modelFolder.SourceHmiType == TypeResolver.Device
							&& objectPicker.DefaultType != TypeResolver.Symbol)))
							retVal = true;
						else if ((belowDeviceLevelInTree == true) && (modelFolder.SourceHmiType == objectPicker.DefaultType))
							retVal = true;
						else if ((selectedPath != null) && (currentFolderLevel < selectedPath.Length) && (modelFolder.Name == selectedPath[currentFolderLevel]))
							retVal = true;
					}
					// Moving along the selection path: with selectedPath {"Screens","Sub"} at
					// level 0, a valid folder named "Screens" advances currentFolderLevel to 1 so
					// its children are checked against "Sub".
					if ((selectedPath != null) && (currentFolderLevel < selectedPath.Length) && (modelFolder.Name == selectedPath[currentFolderLevel]))
						currentFolderLevel++;
				}
			}
			
		return retVal;

		}

		/// <summary>
		/// Returns the cached index for an icon seen before; otherwise the icon is appended to
		/// ImageList and its new index is stored under that Icon object.
		/// </summary>
		private int IndexFromTheList(Icon icon)
		{
			int retIndex = -1;
			if(referenceTableForIconIndexes!=null && referenceTableForIconIndexes.ContainsKey(icon))
				retIndex = (int)referenceTableForIconIndexes[icon];
			else
			{
				ImageList.Images.Add(icon);
				retIndex = ImageList.Images.Count-1;
				if(referenceTableForIconIndexes==null)
					referenceTableForIconIndexes = new Hashtable();
				if(referenceTableForIconIndexes!=null)
					referenceTableForIconIndexes[icon] = retIndex;
			}
			return retIndex;
		}
        #endregion
	}
}
