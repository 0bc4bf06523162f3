/*
 * Defines the three columns of the udas grid, Name, Type and Value. Each is bound to a UdaProperty
 * path, uses string painting and editing, and takes its localized header from one resource table.
 * The column list is built on the first access to ColumnInfos and then reused. There is no default
 * sorter and no per-column painter or editor factory.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using CellEditor = Siemens.Automation.FrameApplication.BrowsableGridSupport.CellEditor;
using CellPainter = Siemens.Automation.FrameApplication.BrowsableGridSupport.CellPainter;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI
{
	/// <summary>
	/// Column support class for the udas editor.
	/// </summary>
	internal sealed class UdasColumnSupport : IColumnSupport
	{
		#region IColumnSupport Members

		/// <summary>
		/// Header texts are looked up by ResourceId in this resource of this assembly.
		/// </summary>
		private const string s_ResourceAssemblyName = "Siemens.Simatic.Lang.BlockInterface";
		private const string s_ResourceName = "Siemens.Simatic.Lang.BlockInterface.Resources.DataBinding";

		private IList<BrowsableGridColumnInfo> ColumnInfoList { get; set; }

		public void Dispose()
		{
		}

		/// <summary>
		/// Returns no painter here; each column carries its own painter and editor, set in
		/// CreateColumnInfos.
		/// </summary>
		public CellPainter CreatePainter(BrowsableGridColumnInfo columnInfo)
		{
			return null;
		}

		public CellEditor CreateEditor(BrowsableGridColumnInfo columnInfo)
		{
			return null;
		}

		public IList<BrowsableGridColumnInfo> ColumnInfos
		{
			// The first read stores the list, and later reads return that same instance.
			get { return ColumnInfoList ?? (ColumnInfoList = CreateColumnInfos()); }
		}

		public IBrowsingSorter DefaultSorter
		{
			get { return null; }
		}

		#endregion

		/// <summary>
		/// The order of adding sets the column order from left to right, with widths of 160, 50 and
		/// 160.
		/// </summary>
		internal IList<BrowsableGridColumnInfo> CreateColumnInfos()
		{
			List<BrowsableGridColumnInfo> infos = new List<BrowsableGridColumnInfo>();

			infos.Add(new BrowsableGridColumnInfo
				{
          ColumnName = "UdaProperty.Name",
          ResourceAssemblyName = s_ResourceAssemblyName,
          ResourceName = s_ResourceName,
          ResourceId = "UdaName",
					CellPainter = new StringCellPainter(),
					CellEditor = new StringCellEditor(),
					ColumnWidth = 160
				});

      infos.Add(new BrowsableGridColumnInfo
        {
          ColumnName = "UdaProperty.Type",
          ResourceAssemblyName = s_ResourceAssemblyName,
          ResourceName = s_ResourceName,
          ResourceId = "UdaType",
          CellPainter = new StringCellPainter(),
          CellEditor = new StringCellEditor(),
          ColumnWidth = 50
        });

      infos.Add(new BrowsableGridColumnInfo
        {
          ColumnName = "UdaProperty.Value",
          ResourceAssemblyName = s_ResourceAssemblyName,
          ResourceName = s_ResourceName,
          ResourceId = "UdaValue",
          CellPainter = new StringCellPainter(),
          CellEditor = new StringCellEditor(),
          ColumnWidth = 160
        });

			return infos;
		}

	}
}
