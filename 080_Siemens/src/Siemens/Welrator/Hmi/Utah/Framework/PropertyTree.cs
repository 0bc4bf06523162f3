/*
 * A Windows Forms tree of property categories (General, Advanced Properties, Animations, Events)
 * for the object held by PropertyClass, with a table linking each added TreeNode to its
 * PropertyNodeInfo. UpdateAllTreeNodes clears and rebuilds the tree from the sheet descriptions
 * plus the animation and event lists of PropertyClass while selection notifications are blocked,
 * then resets fonts and restores the selection remembered for the object's type. A user selection
 * runs through OnBeforeSelect, OnAfterSelect and NotifySelectedNodeChanged, which stores the
 * choice per type and hands the node info, or its substitute, to
 * PropertyClass.SelectedPropertyPageNode. Image indexes 0 to 3 are the closed folder, opened
 * folder, properties and arrow icons loaded in RequiredImageListInitializations, and click
 * handlers swap them to show expansion and selection. Caught exceptions go to
 * PropertySnapIn.CheckRethrowGlobalExceptions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.UI.ControlID;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.GraphX;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Summary description for PropertyTree.
	/// </summary>
	public class PropertyTree : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TreeView, ICommandTarget
	{
		/// <summary>
		/// Created in InitializeCustomTree before the image list, which is registered with it, and
		/// disposed in Dispose.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// class members
		private string selectedNodeString;

		/// <summary>
		/// Display text for root categories, indexed by RootNodesEnum; AddRootNode reads it, and
		/// CultureChanged replaces it.
		/// </summary>
		private RootNodes rootNodesLocalized;

		// meta information for the property tree
		// is stored in the property class

		// the data as it is shown to the user
		private PropertyClass propertyClass;

		// a font for tree items
		private Font fontRegular;
		/// <summary>
		/// The tree font with bold added; new nodes and projected nodes use it, and ResetBoldState
		/// gives non-projected nodes fontRegular.
		/// </summary>
		private Font fontBold;

		private static TimeSpan MinimumObjectAgeForOldAgeObjects = new TimeSpan(0, 0, 0, 5);
		/// <summary>
		/// Remembered selection per object type, keyed by NodeMemoryStorageTypeKey. Values are new
		/// PropertyNodeInfoBase copies, not the live infos, so they remain usable after ClearNodes
		/// disposes the infos held in the table.
		/// </summary>
		private Dictionary<Type, PropertyNodeInfoBase> selectedNodesMemory;
		/// <summary>
		/// Owns the PropertyNodeInfo of every node added by this class and disposes them when
		/// entries are removed or cleared. Lookups use the indexer, which throws
		/// KeyNotFoundException for a node without an entry.
		/// </summary>
		private Dictionary<TreeNode, PropertyNodeInfo> treeNodeToNodeInfoTable;
		/// <summary>
		/// True while the tree is being rebuilt, so that the selection changes caused by clearing
		/// and refilling are not passed to PropertyClass; OnBeforeSelect, OnNodeMouseClick and
		/// NotifySelectedNodeChanged check it.
		/// </summary>
		private bool bBlockSelectionNotifications = false;
		/// <summary>
		/// Top-level ancestor of the node selected before the current change, captured in
		/// OnBeforeSelect and compared in OnAfterSelect.
		/// </summary>
		private TreeNode lastSelectedRootNode = null;


		// end of class members

		private bool eventsVisibleInTree = true;
		private bool animationsVisibleInTree = true;

		/// <summary>
		/// Set by OnNodeMouseClick when a left click hit the icon of a top-level node with
		/// children. OnBeforeSelect then skips its work, and OnAfterSelect returns early and clears
		/// the flag, so toggling a folder by its icon is not treated as a selection.
		/// </summary>
		private bool isImageSelected = false;
		/// <summary>
		/// To create a tree view with a rooted constructor, experimental for now
		/// </summary>
		/// <param name="container"></param>
		public PropertyTree(System.ComponentModel.IContainer container)
		{
			DoubleBuffered = true;
			// Required for Windows.Forms Class Composition Designer support
			container.Add(this);

			InitializeCustomTree();
		}

		public PropertyTree()
		{
			DoubleBuffered = true;

			InitializeCustomTree();
		}

		/// <summary>
		/// Order matters: the fonts must exist before Font is set, and components must exist before
		/// the image list is built. The lookup tables are created only when still null.
		/// </summary>
		private void InitializeCustomTree()
		{
			fontRegular = FontMetrics.TreeView_Font;
			fontBold = FontGenerator.GenerateFont(FontMetrics.TreeView_Font, FontMetrics.TreeView_Font.Style | FontStyle.Bold);
			
			// Makes bold the control default, so a node without its own NodeFont also shows bold.
			Font = fontBold;

			CultureChanged();

			if (null == selectedNodesMemory)
			{
				selectedNodesMemory = new Dictionary<Type, PropertyNodeInfoBase>();
			}

			if (null == treeNodeToNodeInfoTable)
			{
				treeNodeToNodeInfoTable = new Dictionary<TreeNode, PropertyNodeInfo>();
			}

			// automatic inserting a call to dispose the desing-time container:
			components = new System.ComponentModel.Container();

			// Fills image indexes 0 to 3 used throughout the class; if loading fails the tree has
			// no image list.
			RequiredImageListInitializations();

			// set required parameters
			this.HideSelection = false;
			// Index 0 is the closed-folder icon, used as the default for nodes.
			this.ImageIndex = 0;
			this.ShowLines = false;
			ShowRootLines = false;
			BorderStyle = BorderStyle.None;
			HideSelection = false;
			HotTracking = true;
		}

		/// <summary>
		/// ClearNodes(true) disposes the node infos and empties the table but leaves Nodes alone,
		/// so the tree nodes are not cleared here before base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (false == IsDisposed)
				{
					ClearNodes(disposing);
				}

				if (null != components)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Only root nodes created afterwards get the new text; existing node captions are not
		/// changed here.
		/// </summary>
		public void CultureChanged()
		{			
			rootNodesLocalized = new RootNodes(RootNodesEnum.Animations);
		}

		#region Properties

		internal PropertyClass PropertyClass
		{
			get { return propertyClass; }
			set { propertyClass = value; }
		}

		/// <summary>
		/// Counts top-level nodes only.
		/// </summary>
		internal bool IsEmptyTree
		{
			get { return (0 == Nodes.Count) ? true : false; }
		}

		internal string SelectedNodeString
		{
			get { return selectedNodeString; }
			set { selectedNodeString = value; }
		}

		/// <summary>
		/// Null when the control is disposed or nothing is selected; throws if the selected node
		/// was added without a table entry.
		/// </summary>
		internal PropertyNodeInfo SelectedPropertyPageNode
		{
			get
			{
				if (!IsDisposed)
				{
                    TreeNode selectedTreeNode = SelectedNode;
                    if (null != selectedTreeNode)
					{
						return (PropertyNodeInfo)treeNodeToNodeInfoTable[selectedTreeNode];
					}
				}
				return null;
			}
		}
		
		#endregion Properties

		/// <summary>
		/// Null or empty names are ignored. The first table entry whose InternalName matches
		/// becomes SelectedNode, which raises the normal select events and so notifies
		/// PropertyClass unless notifications are blocked.
		/// </summary>
		internal void ActivateCategoryPage(string categoryToActivate)
		{
			if (false == IsDisposed &&
				(null != categoryToActivate) && 
				(string.Empty != categoryToActivate) &&
				(null != treeNodeToNodeInfoTable))
			{
				// find the node in the table and activate it
				foreach (KeyValuePair<TreeNode, PropertyNodeInfo> kvp in treeNodeToNodeInfoTable)
				{
					if (null != kvp.Key && null != kvp.Value && categoryToActivate == kvp.Value.InternalName)
					{
						SelectedNode = kvp.Key;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Each Dispose has its own try, so one failure does not stop the others, and the table is
		/// cleared in finally even if enumeration throws. The tree nodes are removed only when
		/// disposing is false.
		/// </summary>
		private void ClearNodes(bool disposing)
		{
			if (null != treeNodeToNodeInfoTable)
			{
				// clean the NodeData objects
				try
				{
					foreach (KeyValuePair<TreeNode, PropertyNodeInfo> kvp in treeNodeToNodeInfoTable)
					{
						try
						{
							IDisposable disposableObject = (IDisposable)kvp.Value;
							if (null != disposableObject)
							{
								disposableObject.Dispose();
							}
						}
						catch (Exception ex)
						{
							PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
						}
					}
				}
				finally
				{
					treeNodeToNodeInfoTable.Clear();
				}
			}

			if (false == disposing)
			{
				// Clear the nodes
				if ((null != Nodes) && (0 != Nodes.Count))
				{
					Nodes.Clear();
				}
			}
		}

		/// <summary>
		/// Disposes and removes only the table entry; callers still have to remove the TreeNode
		/// from the tree themselves.
		/// </summary>
		private void RemoveNodeFromInfoTable(TreeNode treeNode)
		{
			if (null != treeNode && treeNodeToNodeInfoTable.ContainsKey(treeNode))
			{
				IDisposable disposableObject = treeNodeToNodeInfoTable[treeNode];
                if (null != disposableObject)
				{
                    disposableObject.Dispose();
				}

				treeNodeToNodeInfoTable.Remove(treeNode);
			}
		}

		/// <summary>
		/// The node info's internal name is the enum name, so RootNodesEnum.Events gives "Events".
		/// If Nodes.Add throws, the method returns null and no table entry is made. Duplicate roots
		/// are not checked here; GetOrAddRootNode does that.
		/// </summary>
		private TreeNode AddRootNode(RootNodesEnum precNode)
		{
			TreeNode was = new TreeNode(rootNodesLocalized[precNode]);
			was.ImageIndex = 0;
			was.NodeFont = fontBold;
			try
			{
				Nodes.Add(was);
			}
			catch (Exception ex)
			{
				was = null;
				PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
			}

			if (null != was)
			{
				treeNodeToNodeInfoTable.Add(was, new PropertyNodeInfo(was, precNode, precNode.ToString(), rootNodesLocalized[precNode]));
			}

			return was;
		}

		/// <summary>
		/// The child inherits the NodeType of its parent's info and gets the properties and arrow
		/// icons. A null rootNode returns null, and a rootNode without a table entry makes the
		/// indexer throw.
		/// </summary>
		private TreeNode AddChildNode(TreeNode rootNode, string displayString, string internalName)
		{
			TreeNode wasc = null;

			if (null != rootNode)
			{
				wasc = new TreeNode(displayString);
				wasc.ImageIndex = 2;
				wasc.SelectedImageIndex = 3;
				wasc.NodeFont = fontBold;

				try
				{
					rootNode.Nodes.Add(wasc);
				}
				catch (Exception ex)
				{
					wasc = null;
					PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
				}

				if (null != wasc)
				{
					PropertyNodeInfo nodeInfoForRootNode = treeNodeToNodeInfoTable[rootNode];
					if (null != nodeInfoForRootNode)
					{
                        treeNodeToNodeInfoTable.Add(wasc, new PropertyNodeInfo(wasc, nodeInfoForRootNode.NodeType, internalName, displayString));
					}
				}
			}

			return wasc;
		}

		/// <summary>
		/// Reuses an existing root of the category, so repeated calls give one root per category;
		/// exceptions are reported and give null.
		/// </summary>
		internal TreeNode GetOrAddRootNode(RootNodesEnum nodeCategory)
		{
			TreeNode resTreeNode = null;			
			try
			{
				resTreeNode = GetRootNode(nodeCategory);
				if (null == resTreeNode)
				{
					resTreeNode = AddRootNode(nodeCategory);
				}
			}
			catch (Exception ex)
			{
				PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
			}

			return resTreeNode;
		}

		/// <summary>
		/// Scans top-level nodes only and returns the first whose info has the requested NodeType,
		/// or null.
		/// </summary>
		internal TreeNode GetRootNode(RootNodesEnum nodeCategory)
		{
			TreeNode returnTN = null;

			foreach (TreeNode resTreeNode in Nodes)
			{
				PropertyNodeInfo ni = (PropertyNodeInfo)treeNodeToNodeInfoTable[resTreeNode];
				if (null != ni && nodeCategory == ni.NodeType)
				{
					returnTN = resTreeNode;
					break;
				}
			}

			return returnTN;
		}

		// Class-wide method for refreshing tree nodes
		// Every internal update method is called here
		internal void UpdateAllTreeNodes(PropertySheetTreeInfo[] treeSheetInfo, bool bShowAnimations, bool bShowEvents)
		{
			// check object to ensure not being disposed of
			if (!IsDisposed)
			{
				// In finally the order is needed: EndUpdate, ResetBoldState, then unblock
				// notifications, and only then RestoreSelectedNode, so the restored selection
				// reaches PropertyClass.
				BeginUpdate();
				try
				{
					bBlockSelectionNotifications = true;
					// clear tree before adding NEW nodes
					ClearNodes(false);
					FillTreeNodes(treeSheetInfo, bShowAnimations, bShowEvents);
				}
				finally
				{
					EndUpdate();
					ResetBoldState();
					bBlockSelectionNotifications = false;
					RestoreSelectedNode();
				}
			}
		}

		/// <summary>
		/// Nodes start bold; only infos with IsProjected false are set to fontRegular here.
		/// Projected ones keep their font, and nothing is set back to bold.
		/// </summary>
		private void ResetBoldState()
		{
			if (null != treeNodeToNodeInfoTable)
			{
				foreach (KeyValuePair<TreeNode, PropertyNodeInfo> kvp in treeNodeToNodeInfoTable)
				{
					if (null != kvp.Key && null != kvp.Value)
					{
						if (kvp.Value.IsProjected == false)
						{
							kvp.Key.NodeFont = fontRegular;
						}
					}
				}
			}
		}

		/// <summary>
		/// True when the key type's full name ends with "Softkey", e.g. a type named "XSoftkey".
		/// </summary>
		private bool ShouldIgnoreObjectAge(object objInQuestion)
		{
			bool bShouldIgnore = false;

			Type checkType = NodeMemoryStorageTypeKey(objInQuestion);

			if ((null != checkType) && checkType.ToString().EndsWith("Softkey"))
				bShouldIgnore = true;

			return bShouldIgnore;
		}

		/// <summary>
		/// With bReRead false, every Animations info in the table is marked projected through
		/// UpdateAnimationNode(info, true), which only touches those not already projected.
		/// </summary>
		internal void UpdateAnimationNodes(bool bReRead)
		{
			// check object to ensure not being disposed of
			if (!IsDisposed)
			{
				// reread the animation names from the property class
				if (bReRead)
				{
					bBlockSelectionNotifications = true;
					BeginUpdate();
					try
					{
					}
					finally
					{
						EndUpdate();
						bBlockSelectionNotifications = false;
						RestoreSelectedNode();
					}
				}
				else
				{
					if (null != treeNodeToNodeInfoTable)
					{
						foreach (PropertyNodeInfo kvpValue in treeNodeToNodeInfoTable.Values)
						{
							PropertyNodeInfo defaultNodeData = kvpValue as PropertyNodeInfo;
							if (null != defaultNodeData && (RootNodesEnum.Animations == defaultNodeData.NodeType))
							{
								UpdateAnimationNode(defaultNodeData, true);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Takes the first Animations info with that InternalName; if none is found, null is passed
		/// on and ignored by the private overload.
		/// </summary>
		internal void UpdateAnimationNode(string internalAnimationName, bool bIsProjected)
		{
			// check object to ensure not being disposed of
			if (!IsDisposed)
			{
				if ((null != treeNodeToNodeInfoTable) && (null != internalAnimationName))
				{
					PropertyNodeInfo animationNodeInfo = null;
					foreach (KeyValuePair<TreeNode, PropertyNodeInfo> kvp in treeNodeToNodeInfoTable)
					{
						if ((null != kvp.Value) && 
							(RootNodesEnum.Animations == kvp.Value.NodeType) && 
							kvp.Value.InternalName == internalAnimationName)
						{
							animationNodeInfo = kvp.Value;
							break;
						}
					}

					UpdateAnimationNode(animationNodeInfo, bIsProjected);
				}
			}
		}

		/// <summary>
		/// Acts only when the state actually changes: projected nodes are bold, others regular.
		/// </summary>
		private void UpdateAnimationNode(PropertyNodeInfo animationNodeInfo, bool bIsProjected)
		{
			if ((null != animationNodeInfo) && 
				(null != animationNodeInfo.TreeNode) && 
				animationNodeInfo.IsProjected != bIsProjected)
			{
				animationNodeInfo.IsProjected = bIsProjected;
				try
				{
					animationNodeInfo.TreeNode.NodeFont = (bIsProjected) ? fontBold : fontRegular;
				}
				catch (Exception ex)
				{
					PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
				}
			}
		}

		/// <summary>
		/// With bReRead set, only the event group is rebuilt through
		/// AddAnimationAndEventNodes(false, true), then fonts are reset and the selection restored
		/// as in UpdateAllTreeNodes. Nothing happens when propertyClass is null.
		/// </summary>
		internal void UpdateAllEventNodes(bool bReRead)
		{
			// check object to ensure not being disposed of
			if (!IsDisposed)
			{
				if (null != propertyClass)
				{
					// reread the event names from the property class
					if (bReRead)
					{
						bBlockSelectionNotifications = true;
						BeginUpdate();
						try
						{
							AddAnimationAndEventNodes(false, true);
						}
						finally
						{
							EndUpdate();
							ResetBoldState();
							bBlockSelectionNotifications = false;
							RestoreSelectedNode();
						}
					}
					else
					{
						PropertyNodeInfo[] eventNodes = propertyClass.EventNodes;
						if (null != eventNodes && 0 != eventNodes.Length)
						{
							for (int i = 0; i < eventNodes.Length; ++i)
							{
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Takes the first Events info whose InternalName matches and updates its font state.
		/// </summary>
		internal void UpdateEventNode(string internalEventName, bool bIsProjected)
		{
			// check object to ensure not being disposed of
			if (!IsDisposed)
			{
				if (null != treeNodeToNodeInfoTable)
				{
					foreach (KeyValuePair<TreeNode, PropertyNodeInfo> kvp in treeNodeToNodeInfoTable)
					{
						if (null != kvp.Value && (RootNodesEnum.Events == kvp.Value.NodeType) && (kvp.Value.InternalName == internalEventName))
						{
							UpdateEventNode(kvp.Value, bIsProjected);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same rule as the animation overload: acts only on a state change; bold marks projected.
		/// </summary>
		private void UpdateEventNode(PropertyNodeInfo eventNodeInfo, bool bIsProjected)
		{
			if (null != eventNodeInfo && null != eventNodeInfo.TreeNode && eventNodeInfo.IsProjected != bIsProjected)
			{
				eventNodeInfo.IsProjected = bIsProjected;
				
				try
				{
					eventNodeInfo.TreeNode.NodeFont = (bIsProjected) ? fontBold : fontRegular;
				}
				catch (Exception ex)
				{
					PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
				}
			}
		}

		/// <summary>
		/// Example: sheets General, X and Y, with X and Y having ParentName "OtherProperties",
		/// produce a General root and an AdvancedProperties root with children X and Y, whose
		/// SubstituteNode is X's info. Sheets with any other ParentName add nothing. Null or empty
		/// input skips straight to the animation and event groups.
		/// </summary>
		private void FillTreeNodes(PropertySheetTreeInfo[] treeSheetInfo, bool bEvaluateAnimationNodes, bool bEvaluateEventNodes)
		{
			if ((null != treeSheetInfo) && (0 != treeSheetInfo.Length))
			{
				foreach (PropertySheetTreeInfo psti in treeSheetInfo)
				{
					if (null != psti)
					{
						// always add the general tab first
						if (RootNodesEnum.General.ToString() == psti.InternalName)
						{
							GetOrAddRootNode(RootNodesEnum.General);
						}
						else
						{
							// find the category node with or without a valid sub type
							TreeNode categoryTreeNode = null;

							// Sheets of the OtherProperties parent are grouped under the
							// AdvancedProperties root; categoryTreeNode stays null otherwise, so
							// the substitute step below is skipped.
							if (RootNodesEnum.OtherProperties.ToString() == psti.ParentName)
							{
								categoryTreeNode = GetOrAddRootNode(RootNodesEnum.AdvancedProperties);
								AddChildNode(categoryTreeNode, psti.DisplayName, psti.InternalName);
							}

							// the first child node becomes the substitute node
							// of the category node (if it is not already set)
							if (
								null != categoryTreeNode &&
								null != categoryTreeNode.Nodes &&
								0 < categoryTreeNode.Nodes.Count &&
								null != treeNodeToNodeInfoTable
							   )
							{
								// The substitute is set once, from the first child, so later
								// children do not replace it.
								PropertyNodeInfo nodeInfo = (PropertyNodeInfo)treeNodeToNodeInfoTable[categoryTreeNode];
								if (null != nodeInfo && null == nodeInfo.SubstituteNode)
								{
									nodeInfo.SubstituteNode = (PropertyNodeInfo)treeNodeToNodeInfoTable[categoryTreeNode.Nodes[0]];
								}
							}
						}
					}
				}
			}

			AddAnimationAndEventNodes(bEvaluateAnimationNodes, bEvaluateEventNodes);

			// fix the image indexes!
			foreach (TreeNode node in Nodes)
			{
				// A root without children, such as General, gets the properties and arrow icons
				// like a leaf.
				if (null != node.Nodes && 0 == node.Nodes.Count)
				{
					node.ImageIndex = 2;
					node.SelectedImageIndex = 3;
				}
			}
		}

		/// <summary>
		/// A group's root is removed when the group is hidden or when its Add method reports
		/// nothing added. Because of short-circuiting, a hidden group's Add method is not called at
		/// all. Event children are removed from the table before their root.
		/// </summary>
		private void AddAnimationAndEventNodes(bool bEvaluateAnimationNodes, bool bEvaluateEventNodes)
		{
			if (bEvaluateAnimationNodes)
			{
				if (false == animationsVisibleInTree || false == AddAnimationNodes())
				{
					// remove the animation root node
					TreeNode resTreeNode = GetRootNode(RootNodesEnum.Animations);
					if (null != resTreeNode)
					{
						RemoveNodeFromInfoTable(resTreeNode);
						Nodes.Remove(resTreeNode);
					}
				}
			}

			if (bEvaluateEventNodes)
			{
				if (false == eventsVisibleInTree || false == AddEventNodes())
				{
					TreeNode resTreeNode = GetRootNode(RootNodesEnum.Events);
					if (null != resTreeNode)
					{
						if (0 != resTreeNode.Nodes.Count)
						{
							foreach (TreeNode child in resTreeNode.Nodes)
							{
								RemoveNodeFromInfoTable(child);
							}
							resTreeNode.Nodes.Clear();
						}
						RemoveNodeFromInfoTable(resTreeNode);
						Nodes.Remove(resTreeNode);
					}
				}
			}
		}

		/// <summary>
		/// Returns false without touching the tree when PropertyClass, its DynamicClass or its
		/// animation list is missing or empty. Otherwise the old children are disposed and removed,
		/// and one bold child is built per animation info from PropertyClass. Each info is
		/// registered in the table, which then owns it, and the first becomes the root's
		/// substitute.
		/// </summary>
		private bool AddAnimationNodes()
		{
			bool bAddedAnimationNodes = false;
			if ((null != propertyClass) && (null != propertyClass.DynamicClass))
			{
				PropertyNodeInfo[] animNodes = propertyClass.AnimationNodes;
				if (null != animNodes && 0 != animNodes.Length)
				{
					// find the included animation root node
					TreeNode resTreeNode = GetOrAddRootNode(RootNodesEnum.Animations);
					if (null != resTreeNode)
					{
						// always use an icon present in our icon file in the property tree
						// an icon shown in a group maybe not unique!
						resTreeNode.ImageIndex = 0;

						if (0 != resTreeNode.Nodes.Count)
						{
							foreach (TreeNode child in resTreeNode.Nodes)
							{
								RemoveNodeFromInfoTable(child);
							}
							resTreeNode.Nodes.Clear();
						}

						for (int i = 0; i < animNodes.Length; ++i)
						{
							TreeNode addNewNode = new TreeNode(animNodes[i].DisplayName, 2, 3);
							addNewNode.NodeFont = fontBold;
							resTreeNode.Nodes.Add(addNewNode);

							// The back reference lets UpdateAnimationNode,
							// NotifySelectedNodeChanged and RestoreSelectedNode reach the visible
							// node from the info.
							animNodes[i].TreeNode = addNewNode;

							treeNodeToNodeInfoTable.Add(addNewNode, animNodes[i]);

							if ((i == 0) && (null != treeNodeToNodeInfoTable))
							{
								PropertyNodeInfo animationGroupNodeInfo = (PropertyNodeInfo)treeNodeToNodeInfoTable[resTreeNode];
								if (null != animationGroupNodeInfo)
								{
									animationGroupNodeInfo.SubstituteNode = animNodes[i];
								}
							}
						}

						bAddedAnimationNodes = true;
					}
				}
			}

			return bAddedAnimationNodes;
		}

		/// <summary>
		/// Unlike the animation path, old event children are cleared before checking the list. An
		/// empty list therefore leaves the root childless and returns false, and the caller then
		/// removes that root.
		/// </summary>
		private bool AddEventNodes()
		{
			bool bAddedEventNodes = false;
			if (propertyClass != null)
			{
				PropertyNodeInfo[] eventNodes = propertyClass.EventNodes;

				// first clean out the nodes that were added previously:
				TreeNode tempTreeNode = GetRootNode(RootNodesEnum.Events);
				if (null != tempTreeNode && 0 != tempTreeNode.Nodes.Count)
				{
					foreach (TreeNode child in tempTreeNode.Nodes)
					{
						RemoveNodeFromInfoTable(child);
					}
					tempTreeNode.Nodes.Clear();
				}

				if (null != eventNodes && 0 != eventNodes.Length)
				{
					// Find the event root node
					TreeNode curTreeNode = GetOrAddRootNode(RootNodesEnum.Events);
					if (null != curTreeNode)
					{
						// always use an icon present in our icon file in the property tree
						// an icon shown in a group maybe not unique!
						curTreeNode.ImageIndex = 0;

						for (int i = 0; i < eventNodes.Length; ++i)
						{
							TreeNode addNewNode = new TreeNode(eventNodes[i].DisplayName, 2, 3);
							addNewNode.NodeFont = fontBold;
							curTreeNode.Nodes.Add(addNewNode);

							eventNodes[i].TreeNode = addNewNode;

							treeNodeToNodeInfoTable.Add(addNewNode, eventNodes[i]);

							if ((i == 0) && (null != treeNodeToNodeInfoTable))
							{
								PropertyNodeInfo eventGroupNodeInfo = treeNodeToNodeInfoTable[curTreeNode];
								if (null != eventGroupNodeInfo)
								{
									eventGroupNodeInfo.SubstituteNode = eventNodes[i];
								}
							}
						}

						bAddedEventNodes = true;
					}
				}
			}
			return bAddedEventNodes;
		}

		/// <summary>
		/// Unregisters while Handle is still valid, before the base call.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			ControlID.RemoveID(Handle);
			ControlID.RemoveTestInfo(Handle);
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Registration follows the base call so Handle exists; NotifySelectedNodeChanged later
		/// replaces the test info with the selected node's InternalName and resets it to this text
		/// when nothing is selected.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			ControlID.SetID(Handle, "ac0631e7-212e-4d4f-a3d3-44df67c5151d");
			ControlID.SetTestInfo(Handle, "PropertyView - Tree");
		}

		/// <summary>
		/// Triggers the <see cref="Forms.TreeView.BeforeSelect"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="System.Windows.Forms.TreeViewCancelEventArgs"/> that contains
		/// the event data.
		/// </param>
		/// <seealso cref="OnAfterSelect"></seealso>		
		protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
		{
			// Undoes the arrow icon (3 back to 2) on the outgoing node and on its substitute's
			// node. It then walks up to the top-level ancestor and stores it for OnAfterSelect.
			if (!IsDisposed && !bBlockSelectionNotifications && !isImageSelected)
			{
				lastSelectedRootNode = SelectedNode;
				if (null != lastSelectedRootNode)
				{
					if (lastSelectedRootNode.ImageIndex == 3)
					{
                        lastSelectedRootNode.ImageIndex = 2;
					}

					// Throws if the outgoing node has no table entry; the caller is not shielded
					// here.
					PropertyNodeInfo nodeInfo = (PropertyNodeInfo)treeNodeToNodeInfoTable[lastSelectedRootNode];
					if (null != nodeInfo)
					{
						PropertyNodeInfoBase substitutionNode = nodeInfo.SubstituteNode;
						if (null != substitutionNode)
						{
							// Only a full node info carries its tree node.
							TreeNode tempTreeNode = (substitutionNode as PropertyNodeInfo)?.TreeNode;
							if (null != tempTreeNode)
							{
								try
								{
									if (tempTreeNode.ImageIndex == 3)
									{
										tempTreeNode.ImageIndex = 2;
									}
								}
								catch (Exception ex)
								{
									PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
								}
							}
						}
					}

					while (null != lastSelectedRootNode.Parent)
					{
						lastSelectedRootNode = lastSelectedRootNode.Parent;
					}
				}
			}

			base.OnBeforeSelect(e);
		}

		/// <summary>
		/// A TreeNode has been selected.
		/// <see cref="Forms.TreeView.AfterSelect"/>
		/// <seealso cref="SelectedNode"/>
		/// <seealso cref="OnBeforeSelect"/>
		/// </summary>
		/// <param name="e"></param>
		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			// An icon click ends here without calling base, so AfterSelect subscribers and
			// PropertyClass do not see it.
			if (isImageSelected == true)
			{
				isImageSelected = false;

				return;
			}

			base.OnAfterSelect(e);

			if (IsDisposed)
			{
				// Exit silently
				return;
			}

			// The root is expanded only when the selection moved to another root that has
			// children; e.g. moving from General to an animation child expands the Animations
			// root.
			TreeNode topNodeInChain = SelectedNode;
			while ( (null != topNodeInChain) && (null != topNodeInChain.Parent))
			{
				topNodeInChain = topNodeInChain.Parent;
			}
			if ((topNodeInChain != lastSelectedRootNode) && (null != topNodeInChain) &&
				(null != topNodeInChain.Nodes) && (0 < topNodeInChain.Nodes.Count))
			{
				topNodeInChain.Expand();
			}


			try
			{
				NotifySelectedNodeChanged();
			}
			catch (Exception ex)
			{
				PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
			}
		}

		/// <summary>
		/// Top-level nodes only. Expansion is read after the base call: expanded shows the opened
		/// folder (1), collapsed the closed one (0), and a childless root gets the arrow (3).
		/// </summary>
		protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
		{
			base.OnNodeMouseDoubleClick(e);
			if (e.Node.Level <= 0)
			{
				if (e.Node.Nodes.Count > 0)
				{
					if (e.Node.IsExpanded)
					{
						e.Node.ImageIndex = 1;
						e.Node.SelectedImageIndex = 1;
					}
					else
					{
						e.Node.ImageIndex = 0;
						e.Node.SelectedImageIndex = 0;
					}
				}
				else
				{
					e.Node.ImageIndex = 3;
					e.Node.SelectedImageIndex = 3;
				}
			}
		}

		/// <summary>
		/// A left click on the icon of a top-level node with children toggles it, swaps the folder
		/// icon and returns without calling base. Other clicks go to base. For a child node, its
		/// root is then expanded and switched from the closed to the opened icon. propertyClass is
		/// dereferenced on that child path, so it must be set by then.
		/// </summary>
		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			TreeViewHitTestInfo h = e.Node.TreeView.HitTest(e.X, e.Y);
			if (h.Node != null && e.Node.Level <= 0)
				if (e.Node.Nodes.Count > 0)
					if (e.Button == MouseButtons.Left)
						if (h.Location == TreeViewHitTestLocations.Image)
						{
							if (h.Node.IsExpanded)
							{
								h.Node.Collapse();
								e.Node.ImageIndex = 0;
								e.Node.SelectedImageIndex = 0;
							}
							else
							{
								h.Node.Expand();
								e.Node.ImageIndex = 1;
								e.Node.SelectedImageIndex = 1;
							}


							isImageSelected = true;
							return;
						}

			isImageSelected = false;

			// base class can handle disposed (shows an empty tree) and selected nodes
			base.OnNodeMouseClick(e);

			// check object to ensure not being disposed of or not yet containing a selected object
			if ((e.Node.Level <= 0) || IsDisposed || bBlockSelectionNotifications 
				|| propertyClass.SelectedObject == null || treeNodeToNodeInfoTable == null)
				return;
			// Default level 0 gives the top-level ancestor.
			TreeNode root = GetParentTreeNodeByLevel(e.Node);
			root.Expand();

			try
			{
				PropertyNodeInfo defaultNodeData = (PropertyNodeInfo)treeNodeToNodeInfoTable[root];
				if (defaultNodeData.TreeNode.ImageIndex == 0)
				{
					defaultNodeData.TreeNode.ImageIndex = 1;
				}
			}
			catch (Exception ex)
			{
				// catch an unexpected exception !

				PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
			}
		}

		/// <summary>
		/// Steps: remember the selection for the object's type, write its InternalName as test info
		/// and swap in the substitute if there is one. Then refresh root icons and pass the result
		/// to PropertyClass. Example: selecting the AdvancedProperties root hands over its first
		/// child X and gives X the arrow icon. When SelectedObject or SelectedNode is null,
		/// PropertyClass receives null. propertyClass must be non-null.
		/// </summary>
		private void NotifySelectedNodeChanged()
		{
			// check object to ensure not being disposed of
			if (IsDisposed || bBlockSelectionNotifications)
			{
				// exit silently
				return;
			}

			PropertyNodeInfo newSelectedNodeData = null;
			if ((null != propertyClass.SelectedObject) && 
				(null != SelectedNode) &&
				null != treeNodeToNodeInfoTable)
			{
				newSelectedNodeData = (PropertyNodeInfo)treeNodeToNodeInfoTable[SelectedNode];

				if (null != newSelectedNodeData)
				{
					Type nodeGroupKey = NodeMemoryStorageTypeKey(propertyClass.SelectedObject);
					if (null != nodeGroupKey)
					{
						// Remove before Add, because Dictionary.Add throws on an existing key.
						if (selectedNodesMemory.ContainsKey(nodeGroupKey))
						{
							selectedNodesMemory.Remove(nodeGroupKey);
						}
						selectedNodesMemory.Add(nodeGroupKey, new PropertyNodeInfoBase(
							newSelectedNodeData.NodeType,
							newSelectedNodeData.InternalName,
							newSelectedNodeData.DisplayName));
					}
				}

				if (null != newSelectedNodeData)
				{
					try
					{
						ControlID.SetTestInfo(Handle, newSelectedNodeData.InternalName);
					}
					catch (Exception ex)
					{
						PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
					}
				}

				if (null != newSelectedNodeData && null != newSelectedNodeData.SubstituteNode)
				{
					newSelectedNodeData = newSelectedNodeData.SubstituteNode;
					if (null != newSelectedNodeData && null != newSelectedNodeData.TreeNode)
					{
						try
						{
							if (newSelectedNodeData.TreeNode.ImageIndex == 2)
							{
								newSelectedNodeData.TreeNode.ImageIndex = 3;
							}
						}
						catch (Exception ex)
						{
							PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
						}
					}
				}
				// Top-level ancestor of the node being handed on, or null; a childless root
				// matching it gets the arrow icon below.
				TreeNode nodeType = GetParentTreeNodeByLevel(newSelectedNodeData?.TreeNode);
				foreach (TreeNode parent in Nodes)
				{
					try
					{
						// Each root's icon follows its expansion state; the indexer throws for a
						// root without an entry, and the catch reports this per root so the loop
						// continues.
						var data = (PropertyNodeInfo)treeNodeToNodeInfoTable[parent];
						if (data.TreeNode.IsExpanded)
						{
							data.TreeNode.ImageIndex = 1;
							data.TreeNode.SelectedImageIndex = 1;
						}
						else
						{
							data.TreeNode.ImageIndex = 0;
							data.TreeNode.SelectedImageIndex = 0;
						}
						if (data.TreeNode == nodeType)
						{
							if (data.TreeNode.Nodes.Count == 0)
							{
								data.TreeNode.ImageIndex = 3;
								data.TreeNode.SelectedImageIndex = 3;
							}
						}
					}
					catch (Exception ex)
					{
						PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
					}
				}
			}

			try
			{
				propertyClass.SelectedPropertyPageNode = newSelectedNodeData;
			}
			catch (Exception ex)
			{
				// A failing setter is traced with category, names and selected object type before
				// reporting, so the log shows which node could not be shown.
				UtahTraceSwitch traceSwitcher = new UtahTraceSwitch(GetType());
				string output = "Error while trying to select a category node!\n";
				string selectedObjType = (null == propertyClass ||
					null == propertyClass.SelectedObject) ? "" : propertyClass.SelectedObject.GetType().ToString();
				if (null != newSelectedNodeData)
				{
					output += 
						"    Category: " + newSelectedNodeData.NodeType.ToString() + ", " +
						"DisplayName: " + ((null == newSelectedNodeData.DisplayName) ? "" : newSelectedNodeData.DisplayName) + ", " +
						"InternalName: " + ((null == newSelectedNodeData.InternalName) ? "" : newSelectedNodeData.InternalName) + ", " +
						"selected object: " + selectedObjType; 
				}
				else
				{
					output += "    Could not obtain a valid node! Selected object: " + selectedObjType; 
				}
				UtahTrace.WriteLine(output, System.Diagnostics.TraceLevel.Error, traceSwitcher);
				
				PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
			}
			if (null == newSelectedNodeData)
			{
				try
				{
					ControlID.SetTestInfo(Handle, "PropertyView - Tree");
				}
				catch (Exception ex)
				{
					PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
				}
			}
		}

		/// <summary>
		/// Returns the ancestor at the given depth; a node already at or above that depth is
		/// returned itself, and null gives null. Example: a Level 2 node with level 0 walks up
		/// twice to its root.
		/// </summary>
		private TreeNode GetParentTreeNodeByLevel(TreeNode node, int level = 0)
		{
			if (node == null)
				return null;
			if (level >= node.Level)
				return node;
			var result = node;
			while (result.Level > level)
				result = result.Parent;
			return result;
		}

		/// <summary>
		/// Match rules: an Animations memory matches by DisplayName, an Events memory by
		/// InternalName, and any other memory by InternalName against nodes of any type; the first
		/// match found wins. Without a match the first root is selected. If nothing ends up
		/// selected, NotifySelectedNodeChanged is called directly so that PropertyClass receives
		/// null.
		/// </summary>
		private void RestoreSelectedNode()
		{
			// restore selected node from memory
			if (propertyClass.SelectedObject != null)
			{
				PropertyNodeInfo validNodeForSelection = null;
				Type nodeGroupKey = NodeMemoryStorageTypeKey(propertyClass.SelectedObject);
				if (null != nodeGroupKey && selectedNodesMemory.ContainsKey(nodeGroupKey))
				{
					PropertyNodeInfoBase storedData = (PropertyNodeInfoBase)selectedNodesMemory[nodeGroupKey];
					if (null != storedData)
					{
						foreach (PropertyNodeInfo nodeData in treeNodeToNodeInfoTable.Values)
						{
							if (nodeData != null)
							{
								switch (storedData.NodeType)
								{
									case RootNodesEnum.Animations:
										if ((RootNodesEnum.Animations == nodeData.NodeType) && (storedData.DisplayName == nodeData.DisplayName))
										{
											validNodeForSelection = nodeData;
										}
										break;
									case RootNodesEnum.Events:
										if ((RootNodesEnum.Events == nodeData.NodeType) && (storedData.InternalName == nodeData.InternalName))
										{
											validNodeForSelection = nodeData;
										}
										break;
									default:
										if (storedData.InternalName == nodeData.InternalName)
										{
											validNodeForSelection = nodeData;
										}
										break;
								}

							}
							if (null != validNodeForSelection)
								break;
						}
					}
				}
				if (null != validNodeForSelection && null != validNodeForSelection.TreeNode)
				{
					SelectedNode = validNodeForSelection.TreeNode;
				}
				else if (0 < Nodes.Count)
				{
					SelectedNode = Nodes[0];
				}
			}
			if (null == SelectedNode)
			{
				try
				{
					NotifySelectedNodeChanged();
				}
				catch (Exception ex)
				{
					PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
				}
			}
		}

		/// <summary>
		/// Null gives null; an object that is not an HMI object is keyed by its runtime type. For
		/// HMI objects the SubType is used if present, else HmiType. A screen item whose SubType
		/// differs keeps the SubType only when its name ends with "Softkey", so other sub types
		/// share one remembered selection per HmiType.
		/// </summary>
		private Type NodeMemoryStorageTypeKey(object typeKeyObject)
		{
			Type retType = null;
			if (null != typeKeyObject)
			{
				IHmiObject hmiObj = HmiObjectHelper.IHmiObjectFromObject(typeKeyObject, true);
				if (null != hmiObj)
				{
					Type subType = hmiObj.SubType;
					Type hmiType = hmiObj.HmiType;

					retType = (null != subType) ? subType : hmiType;

					// if possible ignore the SubType - not interesting in this case
					if ((null != subType) && 
						(hmiType != subType) &&
						(hmiObj is IHmiScreenItem))
					{
						retType = (!subType.ToString().EndsWith("Softkey")) ? hmiType : subType;
					}
				}
				else
				{
					retType = typeKeyObject.GetType();
				}
			}
			return retType;
		}

		/// <summary>
		/// The add order defines the indexes used throughout: 0 FolderClosed, 1 FolderOpened, 2
		/// Properties, 3 Arrow. A missing resource makes the cast or ToBitmap throw; the catch
		/// reports it and ImageList stays unset.
		/// </summary>
		private void RequiredImageListInitializations()
		{
			//Required image-list initializations
			try
			{
				var myImageList = new ImageList(components);
				if (null != myImageList)
				{
					myImageList.ColorDepth = ColorDepth.Depth8Bit;
					myImageList.ImageSize = new Size(16, 16);
					myImageList.TransparentColor = Color.Transparent;

					System.Resources.ResourceManager resManager = new System.Resources.ResourceManager(GetType());
					if (null != resManager)
					{
						myImageList.Images.Add(((System.Drawing.Icon)resManager.GetObject("FolderClosed")).ToBitmap());
						myImageList.Images.Add(((System.Drawing.Icon)resManager.GetObject("FolderOpened")).ToBitmap());
						myImageList.Images.Add(((System.Drawing.Icon)resManager.GetObject("Properties")).ToBitmap());
						myImageList.Images.Add(((System.Drawing.Icon)resManager.GetObject("Arrow")).ToBitmap());

						ImageList = myImageList;
					}
				}
			}
			catch (Exception ex)
			{
				PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
			}
		}

		protected override void WndProc(ref Message m)
		{
			try
			{
				// Exceptions raised while handling any window message are reported here instead of
				// propagating to the message loop.
				base.WndProc(ref m);
			}
			catch (Exception ex)
			{
				PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
			}
		}

		//SEC:WORKAROUND_18762_START
		bool ICommandTarget.OnCommand(object sender, CommandArgs args)
		{
			// Forwards the command to the first target found among the controls of Parent.Parent,
			// skipping this tree's own Parent, and returns false when none handles it. Parent and
			// Parent.Parent must be set.
			ICommandTarget cmdTarget = SearchICommandTargetInViewOnRightSide(Parent.Parent.Controls);
			return cmdTarget != null && cmdTarget.OnCommand(sender, args);
		}

		/// <summary>
		/// Depth-first search that skips this tree's Parent. A control that is itself an
		/// ICommandTarget wins; an IServiceProvider is asked for the service, and failing that the
		/// search goes into its children and returns that result even if null. Controls that are
		/// neither are passed over without looking inside them.
		/// </summary>
		private ICommandTarget SearchICommandTargetInViewOnRightSide(Control.ControlCollection start)
		{
			if (start != null)
			{
				foreach (Control element in start)
				{
					if (Parent != element)
					{
						if (element is ICommandTarget)
						{
							return element as ICommandTarget;
						}
						else if (element is IServiceProvider)
						{
							var provider = ((IServiceProvider)element);
							ICommandTarget cmdTarget = provider.GetService(typeof(ICommandTarget)) as ICommandTarget;
							if (cmdTarget != null)
								return cmdTarget;

							if (element.Controls.Count != 0)
								return SearchICommandTargetInViewOnRightSide(element.Controls);
						}
					}
				}
			}
			return null;
		}
		//SEC:WORKAROUND_18762_END
	}
}
