using System.Drawing;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
	/// <summary>
	/// The help of the column headers of a grid: the help key of a column is the property it shows
	/// of the grid's objects (known by the prototype of their type), its tool tip the column's caption.
	/// </summary>
	public class ColumnHeaderHelpSupport : HelpSupport
	{
		public ColumnHeaderHelpSupport(IGrid grid, ResourceManager resourceManager, IHmiObject prototype)
			: this(grid, resourceManager, resourceManager, prototype)
		{
		}

		public ColumnHeaderHelpSupport(IGrid grid, ResourceManager resourceManager, ResourceManager textResourceManager, IHmiObject prototype)
			: base(grid, resourceManager, textResourceManager)
		{
			this.ProtoType = prototype;
		}

		/// <summary>The prototype of the type of the grid's objects.</summary>
		public IHmiObject ProtoType { get; }

		public override string GetHelpKey(object sender, Point ptMouse)
		{
			Cell cell = this.CellAt(ptMouse);
			if (cell == null || cell.AssociatedColumn == null || this.ProtoType == null)
			{
				return null;
			}
			return this.ProtoType.BaseHmiObject.GetType() + "_" + cell.AssociatedColumn.Identifier;
		}

		public override string GetHelpString(object sender, Point ptMouse)
		{
			Cell cell = this.CellAt(ptMouse);
			if (cell == null || cell.AssociatedColumn == null || this.TextResourceManager == null)
			{
				return null;
			}
			try
			{
				return this.TextResourceManager.GetString(cell.AssociatedColumn.Identifier);
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}
	}
}
