using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
	#region Using Directives
	#endregion

	/// <summary>
	/// Implementation for IGuiStructureNode, a library structure node
	/// </summary>
	/// <seealso cref="IGuiStructureNode">.</seealso>
	internal sealed class GuiStructureNode : GuiNode, IGuiStructureNode
	{
		#region Constructors

		/// <summary>
		/// Creates a new argument LibraryInfo Node instance
		/// </summary>
		/// <param name="internalStructureNode">
		/// The represented library structure node
		/// </param>
		public GuiStructureNode(InternalStructureNode internalStructureNode)
			: base(internalStructureNode)
		{
		}
		#endregion

		#region IGuiStructureNode Members

		/// <summary>
		/// Gets the type of a structure node
		/// </summary>
		public LCSStructureTypes StructureType
		{
			get
			{
				return ((InternalStructureNode)InternalNodeProperty).StructureType;
			}
		}

		/// <summary>
		/// Gets the tooltip resource id
		/// </summary>
		public override string ToolTipResId
		{
			get
			{
				return ((InternalStructureNode)InternalNodeProperty).ToolTipResId;
			}
		}

		/// <summary>
		/// Gets the list of all GuiNode
		/// </summary>
		public List<GuiNode> GuiNodeList
		{
			get
			{
				// Returns the live list, so callers can add children directly.
				return m_GuiNodeList;
			}
		}

		/// <summary>
		/// Gets the list of all child nodes
		/// </summary>
		public IGuiNode[] Children
		{
			get
			{
				// Children is a copy, so changes to the returned array do not alter the node.
				IGuiNode[] childArray = m_GuiNodeList.ToArray();
				return childArray;
			}
		}

		public override string ToString()
		{
			return "Library=" + this.GetDisplayName().ToString();
		}

		#endregion

		#region Private fields

		/// <summary>
		/// list of child nodes
		/// </summary>
		private readonly List<GuiNode> m_GuiNodeList = new List<GuiNode>();

		#endregion
	}
}
