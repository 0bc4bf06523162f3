using System;
using System.Collections;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// Summary description for VirtualTreeNode.
	/// </summary>
	public class VirtualTreeNode : TreeNode, IDisposable
	{
		#region private member variables

		private bool nodeAlreadyRenamed;
		private bool wasExpanded = false;
		private bool notHandleInstances = false;
		private ArrayList visibleInstanceTypes = null;
		private bool flagCollectionNode = false;		// managed: true, created by user: false

		private TreeNodeInstances treeNodeInstances	= null; // do not serialize!

		private bool disposed;

		#endregion
		#region public member variables

		/// <summary>
		/// The model object (evtalinbel via model object handle)
		/// </summary>
		private HmiObjectHandle modelObjectHandle = HmiObjectHandle.Empty;

		/// <summary>
		/// The context object.
		/// </summary>
		protected IContext context;

		/// <summary>
		/// Show that was the order of children or not
		/// </summary>
		private bool flagOrderOfChildren = true;

		#endregion
		#region constructors

		public VirtualTreeNode(string treeNodeName, IContext context, IHmiObject modelObject)
			: base(treeNodeName)
		{			
			this.context = context;
			this.modelObjectHandle = (modelObject != null) ? modelObject.Handle : HmiObjectHandle.Empty;
		}

		public VirtualTreeNode(string treeNodeName, IContext context, HmiObjectHandle modelObjectHandle)
			: base(treeNodeName)
		{			
			this.context = context;
			this.modelObjectHandle = modelObjectHandle;
		}

		#endregion
		#region overrides

		#region IDisposable Members

		public void Dispose()
		{
			Dispose( true );
			System.GC.SuppressFinalize( this );
		}

		#endregion
		#region IDisposable Members

		/// <summary>
		/// Disposes the resources of the current object.
		/// </summary>
		/// <param name="disposing">specifies whether called from
		/// <see cref="Dispose()">Dispose</see>.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			if ( !disposed )
			{
				// If disposing equals true, dispose all managed  
				// and unmanaged resources.
				if (disposing && null != treeNodeInstances)
				{                    
					// Only the instance list is released; the node stays in its tree and keeps its
					// children.
					treeNodeInstances.Dispose();
					treeNodeInstances = null;
				}
			}
			// The flag is set on every call, so once a dispose has run, later calls do nothing
			// even if the first one was made without disposing.
			disposed = true;
		}

		#endregion

		#endregion
		#region public accessors

		/// <summary>
		/// If true, the node was renamed and the renaming should be prevented.
		/// </summary>
		public bool NodeAlreadyRenamed
		{
			get
			{
				return nodeAlreadyRenamed;
			}
			set
			{
				nodeAlreadyRenamed = value;
			}
		}

		/// <summary>
		/// The model object the TreeNode instance represents.
		/// </summary>
		public HmiObjectHandle ModelObjectHandle
		{
			get
			{
				return modelObjectHandle;
			}
		}

		/// <summary>
		/// The model object the TreeNode instance represents.
		/// </summary>
		public IHmiObject ModelObject
		{
			get
			{
				return (modelObjectHandle != HmiObjectHandle.Empty ) ? modelObjectHandle.GetHmiObject(context) : null;
			}
		}

		public bool NotHandleInstances
		{
			get { return notHandleInstances; }
			set 
			{
				// recursive call every child if this node was expanded before
				IEnumerator iterator = Nodes.GetEnumerator();
				if ( null != iterator ) 
				{
					while (iterator.MoveNext())
					{
						VirtualTreeNode item = iterator.Current as VirtualTreeNode;
						// Children that were expanded, or were collapsed during collection event
						// handling, carry the new value so they can be expanded again later.
						if(null != item && item.IsExpanded || null != item && item.wasExpanded)
						{
							item.NotHandleInstances = value;
						}
					}
				}

				// if node was collapsed by handling collection event, reset wasExpanded flag to show nodes if they were expanded before
				if (!value && wasExpanded)
				{
					wasExpanded = false;
					// The flag is cleared before Expand so that this node is re-expanded only
					// once, after collection handling ends.
					Expand();
				}

				// prepare reexpansion of node during collection event handling
				if(value && IsExpanded)
					wasExpanded = true;

				notHandleInstances = value; 
			}
		}

		public System.Collections.ArrayList VisibleInstanceTypes
		{
			set { visibleInstanceTypes = value; }
			get { return visibleInstanceTypes; }
		}

		/// <summary>
		/// This flag show that, node is managed by system or created by user. Managed nodes will be collapsed, if
		/// collection event is occured.
		/// </summary>
		public bool FlagCollectionNode
		{
			set { flagCollectionNode = value; }
			get { return flagCollectionNode; }
		}

		#endregion
		#region public methods

		/// <summary>
		/// Creates a new treeno from the type of the tree view
		/// </summary>
		/// <param name="treeNodeName">name of the new treenode</param>
		/// <param name="hmiObjectHanldle">hmi object handle to the hmi object marked by the </param>
		/// <returns>a new tree node instance a the type of the tree view</returns>
		internal VirtualTreeNode CreateNewTreeNode( string treeNodeName, HmiObjectHandle hmiObjectHanldle )
		{
			VirtualTreeNode ptvNodeNew = null;
			if( HmiObjectHandle.Empty != hmiObjectHanldle )
			{
				ptvNodeNew = OnCreateNewTreeNode(treeNodeName, hmiObjectHanldle);
				// The node is marked as managed, so CopyAllUserNode treats it as a boundary and
				// BeforeCollapseNode drops it on collapse.
				ptvNodeNew.flagCollectionNode = true;
			}
			return ptvNodeNew;
		}

		/// <summary>
		/// Create a new tree node
		/// </summary>
		/// <param name="newNodeName">name of the new tree node</param>
		/// <param name="hmiObjectHandle">hmi object handle to access the hmi object being marked by the tree node</param>
		/// <returns>a new VirtualTreeNode instance (or a instance within a derived calss of VirtualTreeNode)</returns>
		protected virtual VirtualTreeNode OnCreateNewTreeNode(string newNodeName, HmiObjectHandle hmiObjectHandle)
		{
			VirtualTreeNode ptvNodeNew = null;

			if( HmiObjectHandle.Empty != hmiObjectHandle )
			{
				ptvNodeNew = new VirtualTreeNode(newNodeName, context, hmiObjectHandle);
			}
			return ptvNodeNew;
		}

		/// <summary>
		/// Inserts instance nodes if the tree node becomes expanded
		/// </summary>
		public void BeforeExpand()
		{
			if(notHandleInstances == false)
			{
				IEnumerator iterator = Nodes.GetEnumerator();
				if ( null != iterator ) 
				{
					while (iterator.MoveNext())
					{
						VirtualTreeNode item = iterator.Current as VirtualTreeNode;
						// Expanded children refresh their instance nodes first, then this node
						// inserts its own.
						if( null != item && item.IsExpanded )
						{
							item.BeforeExpand();
						}
					}
				}
			
				// The instance list is created lazily, and only when instance types are set;
				// without types nothing is inserted.
				if (visibleInstanceTypes != null && treeNodeInstances == null)
				{
					treeNodeInstances = new TreeNodeInstances( this, context, visibleInstanceTypes );
				}

				if (treeNodeInstances != null )
					treeNodeInstances.InsertNodes();
			}
		}

		/// <summary>
		/// Inserts Export instance nodes
		/// </summary>
		public void InsertNodeExport()
		{
			if (visibleInstanceTypes != null && treeNodeInstances == null)
			{
				treeNodeInstances = new TreeNodeInstances( this, context, visibleInstanceTypes );
			}

			if (treeNodeInstances != null )
				treeNodeInstances.InsertExportNodes();
		}

		/// <summary>
		/// Removes all children and subsequent subnodes if the tree node becomes collapsed.
		/// FlagCollectionNode flag should be true.
		/// </summary>
		public void BeforeCollapseNode()
		{
			// User nodes are gathered before Clear, because Clear also removes the managed nodes
			// that are to be discarded.
			ArrayList tmpNode = CopyAllUserNode();

			// recursive call
			System.Collections.IEnumerator iterator = tmpNode.GetEnumerator();
			while(iterator.MoveNext())
			{
				VirtualTreeNode item = iterator.Current as VirtualTreeNode;
				if(true == item.IsExpanded)
				{
					item.BeforeCollapseNode();
				}
			}

			// InstanceNodeExists is reset after clearing, so a later expand inserts the instance
			// nodes again.
			Nodes.Clear();
			if (treeNodeInstances!=null)
				treeNodeInstances.InstanceNodeExists = false;

			for(int cnt = 0; cnt < tmpNode.Count; cnt++)
			{
				VirtualTreeNode vNode = tmpNode[cnt] as VirtualTreeNode;
				if (vNode != null)
					Nodes.Add(vNode);
			}

			if (treeNodeInstances!=null)
			{
				treeNodeInstances.Dispose();
				treeNodeInstances = null;
			}
		}

		/// <summary>
		/// Releases pending collection events in this tree node
		/// </summary>
		public void FlushCollectionEvents()
		{
			if( null != treeNodeInstances )
			{
				treeNodeInstances.FlushCollectionEvents();
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// This method used to collect all user defined nodes (except flagCollectionNode).
		/// </summary>
		/// <returns>the user defined child nodes</returns>
		private ArrayList CopyAllUserNode()
		{
			ArrayList returnValue = new System.Collections.ArrayList();
			if(flagOrderOfChildren == true)
			{
				// in case of normal order, the point of check is started from the first
				for(int i = 0; i < base.Nodes.Count; i++)
				{
					VirtualTreeNode tmpNode = base.Nodes[i] as VirtualTreeNode;
					if(tmpNode == null)
						break;
					if(tmpNode.flagCollectionNode == true)
						break;
					returnValue.Add(tmpNode);
				}
			}
			else
			{
				// in opposite order check is started from end
				for(int i = base.Nodes.Count-1; i >= 0; i--)
				{
					VirtualTreeNode tmpNode = base.Nodes[i] as VirtualTreeNode;
					if(tmpNode == null)
						break;
					if(tmpNode.flagCollectionNode == true)
						break;
					// Inserting at the front keeps the original order while scanning backward.
					returnValue.Insert(0,tmpNode);
				}
			}

			return returnValue;
		}

		#endregion
	}
}
