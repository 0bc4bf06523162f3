using System.Drawing;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
	/// <summary>
	/// The help of the cells of a grid body: the help key of the cell under the mouse (the object's
	/// type and the property of the cell), its tool tip (the object's name) and its rectangle.
	/// </summary>
	public class HelpSupport : IHmiHelpObjectSupport
	{
		public HelpSupport(IGrid grid, ResourceManager resourceManager)
			: this(grid, resourceManager, resourceManager)
		{
		}

		public HelpSupport(IGrid grid, ResourceManager resourceManager, ResourceManager textResourceManager)
		{
			this.Grid = grid;
			this.ResourceManager = resourceManager;
			this.TextResourceManager = textResourceManager;
		}

		public IGrid Grid { get; }

		/// <summary>The resources of the grid's view (its column captions).</summary>
		public ResourceManager ResourceManager { get; }

		/// <summary>The resources the help texts are taken from.</summary>
		public ResourceManager TextResourceManager { get; }

		public virtual HelpSupportType GetSupportType()
		{
			return HelpSupportType.CONTEXTUAL_SUPPORT_ONLY;
		}

		public virtual string GetHelpKey(object sender, Point ptMouse)
		{
			Cell cell = this.CellAt(ptMouse);
			if (cell == null)
			{
				return null;
			}
			if (cell.AssociatedRow != null && cell.AssociatedRow.Identifier == AreaDescription.DefaultRow)
			{
				return "FRAMEWORK_GRID_DEFAULTROW";
			}
			ObjectAttribute attribute = cell.CellData == null ? null : cell.CellData.Content as ObjectAttribute;
			if (attribute == null || attribute.ReferringObject == null)
			{
				return null;
			}
			IHmiObject hmiObject = attribute.ReferringObject as IHmiObject;
			object owner = hmiObject != null ? hmiObject.BaseHmiObject : attribute.ReferringObject;
			return owner.GetType() + "_" + attribute.MemberName;
		}

		public virtual string GetHelpString(object sender, Point ptMouse)
		{
			Cell cell = this.CellAt(ptMouse);
			ObjectAttribute attribute = cell == null || cell.CellData == null ? null : cell.CellData.Content as ObjectAttribute;
			IHmiObject hmiObject = attribute == null ? null : attribute.ReferringObject as IHmiObject;
			return hmiObject == null ? null : hmiObject.BaseHmiObject.DisplayNameLocalized;
		}

		public virtual string GetActualValue(object sender, string key)
		{
			return null;
		}

		/// <summary>The rectangle of the selected cell (the first of the last selected area); empty for none.</summary>
		public virtual Rectangle GetHelpObjectRectangle(object sender)
		{
			Selection selection = this.Grid == null ? null : this.Grid.Selection;
			AreaDescription area = selection == null ? null : selection.Last;
			if (area == null || area.ColumnIdentifiers == null || area.ColumnIdentifiers.Length == 0
				|| area.RowIdentifiers == null || area.RowIdentifiers.Length == 0)
			{
				return Rectangle.Empty;
			}
			Column column = this.Grid.VisibleColumns[area.ColumnIdentifiers[0]];
			Row row = this.Grid.Rows[area.RowIdentifiers[0]];
			if (column == null || row == null)
			{
				return Rectangle.Empty;
			}
			return new Rectangle(column.XOffset, row.YOffset,
				column.Width == -1 ? this.Grid.ColumnWidth : column.Width,
				row.Height == -1 ? this.Grid.RowHeight : row.Height);
		}

		public virtual string HelpFile(object sender)
		{
			return null;
		}

		/// <summary>The cell under the mouse (in screen coordinates); null for none.</summary>
		protected Cell CellAt(Point ptMouse)
		{
			if (this.Grid == null || this.Grid.BaseControl == null)
			{
				return null;
			}
			return this.Grid.HitTest(this.Grid.BaseControl.PointToClient(ptMouse));
		}
	}
}
