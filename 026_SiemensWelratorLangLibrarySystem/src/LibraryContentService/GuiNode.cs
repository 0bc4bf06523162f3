using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
	#region Using Directives


	#endregion

	/// <summary>
	/// Implementation of IGuiNode, the basic library node, for a library content.
	/// </summary>
	/// <seealso cref="IGuiNode">.</seealso>
	internal class GuiNode : IGuiNode
	{
		#region Constructors

		/// <summary>
		/// Creates a new argument LibraryInfo Node instance
		/// </summary>
		/// <param name="internalNode">
		/// The represented library node
		/// </param>
		public GuiNode(InternalNode internalNode)
		{
			// The internal node is kept, not copied, so setters below change it for every holder.
			m_InternalNode = internalNode;
		}

		#endregion

		#region IGuiNode Members

		/// <summary>
		/// Gets the internal Node property
		/// </summary>
		public InternalNode InternalNodeProperty
		{
			get
			{
				return m_InternalNode;
			}
		}

		/// <summary>
		/// Gets the tooltip resource id, only for structure and 
		/// element nodes, not for InternalInfoNodeImpl
		/// </summary>
		public virtual string ToolTipResId
		{
			get
			{
				// Plain nodes have no tooltip; structure and element nodes override this.
				return null;
			}
		}

		/// <summary>
		/// Gets the type of a tree.
		/// </summary>
		public string TreeType
		{
			get
			{
				return m_InternalNode.TreeType;
			}
			internal set
			{
				m_InternalNode.TreeType = value;
			}
		}

		/// <summary>
		/// Gets the resource assembly of this node.
		/// </summary>
		public string StringResourceAssembly
		{
			get
			{
				return m_InternalNode.StringResourceAssembly;
			}
			internal set
			{
				m_InternalNode.StringResourceAssembly = value;
			}
		}

		/// <summary>
		/// Gets the resource name of this node.
		/// </summary>
		public string StringResourceName
		{
			get
			{
				return m_InternalNode.StringResourceName;
			}
			internal set
			{
				m_InternalNode.StringResourceName = value;
			}
		}

		/// <summary>
		/// Gets the position of the element-specific symbol used in the catalog (when is only one NodeSymbol possible)
		/// </summary>
		public string ImageResourceID
		{
			get
			{
				return m_InternalNode.ImageResourceID;
			}
			internal set
			{
				m_InternalNode.ImageResourceID = value;
			}
		}

		/// <summary>
		/// Gets the resource id of the name.
		/// </summary>
		public string NameResId
		{
			get
			{
				return m_InternalNode.NameResId;
			}
			internal set
			{
				m_InternalNode.NameResId = value;
			}
		}

		/// <summary>
		/// Gets the small resource assembly
		/// </summary>
		public string SmallImageResourceAssembly
		{
			// The small and big image resources have no setters here and come only from the
			// internal node.
			get
			{
				return m_InternalNode.SmallImageResourceAssembly;
			}
		}

		/// <summary>
		/// Gets the small resource name
		/// </summary>
		public string SmallImageResourceName
		{
			get
			{
				return m_InternalNode.SmallImageResourceName;
			}
		}

		/// <summary>
		/// Gets the small icon index
		/// </summary>
		public int SmallIconIndex
		{
			get
			{
				return m_InternalNode.SmallIconIndex;
			}
			internal set
			{
				m_InternalNode.SmallIconIndex = value;
			}
		}

		/// <summary>
		/// Gets the big icon index
		/// </summary>
		public int BigIconIndex
		{
			get
			{
				return m_InternalNode.BigIconIndex;
			}
			internal set
			{
				m_InternalNode.BigIconIndex = value;
			}
		}

		/// <summary>
		/// Gets the big resource assembly
		/// </summary>
		public string BigImageResourceAssembly
		{
			get
			{
				return m_InternalNode.BigImageResourceAssembly;
			}
		}

		/// <summary>
		/// Gets the big resource name
		/// </summary>
		public string BigImageResourceName
		{
			get
			{
				return m_InternalNode.BigImageResourceName;
			}
		}

		/// <summary>
		/// Gets the command id.
		/// </summary>
		public string CommandId
		{
			get
			{
				return m_InternalNode.CommandId;
			}
			internal set
			{
				m_InternalNode.CommandId = value;
			}
		}

		/// <summary>
		/// Gets the argument key.
		/// </summary>
		public string ArgumentKey
		{
			get
			{
				return m_InternalNode.ArgumentKey;
			}
			internal set
			{
				m_InternalNode.ArgumentKey = value;
			}
		}

		/// <summary>
		/// Gets the sort string for the legacy tree
		/// </summary>
		public string TreeSortString
		{
			get
			{
				// Sort string used to order nodes in the legacy tree.
				return m_InternalNode.TreeSortString;
			}
		}

		#endregion

		#region Private Fields

		private readonly InternalNode m_InternalNode;

		#endregion
	}
}
