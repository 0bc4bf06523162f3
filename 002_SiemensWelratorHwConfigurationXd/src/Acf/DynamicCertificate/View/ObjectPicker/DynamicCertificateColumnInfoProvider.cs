/*
 * Replaces the object picker's default columns with three fixed certificate columns: service type,
 * which shows the hierarchy, then group id and folder name. The framework's original defaults are
 * ignored, and each call builds new column objects. Every column is 110 wide, with string painting
 * and editing and an ascending sorter on its own property name. Unlike the dialog grid, this list
 * never adds an application URI column and always uses the plain folder-name caption.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Hwcn.Basics.CsiInterop;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.ObjectPicker
{
	internal class DynamicCertificateColumnInfoProvider : IDefaultColumnsProvider
	{
		/// <summary>
		/// Property names of the picked rows. OpcUaClientObjectPickerTypeConverter reads group id
		/// and folder name under these same names.
		/// </summary>
		private const string ColumnDynamicConfigurationGroupIdName = "DynamicConfigurationGroupId";
		private const string ColumnDynamicConfigurationGroupFolderName = "DynamicConfigurationGroupFolderName";
		private const string ColumnDynamicConfigurationServiceType = "DynamicConfigurationServiceType";

		public IEnumerable<BrowsableGridColumnInfo> ProvideDefaultColumns(IEnumerable<BrowsableGridColumnInfo> originalDefaultColumns)
		{
			// originalDefaultColumns is ignored entirely, and this fixed list is returned instead.
			return GetColumnInfos();
		}

		private List<BrowsableGridColumnInfo> GetColumnInfos()
		{
			List<BrowsableGridColumnInfo> columnsInfos = new List<BrowsableGridColumnInfo>();

			BrowsableGridColumnInfo serviceType = GetColumn(ColumnDynamicConfigurationServiceType, "ColumnNameService", DynamicCertificateResources.ColumnNameService);
			serviceType.DisplaysHierarchy = true;

			BrowsableGridColumnInfo groupId = GetColumn(ColumnDynamicConfigurationGroupIdName, "ColumnNameId", DynamicCertificateResources.ColumnNameId);

			BrowsableGridColumnInfo folderName = GetColumn(ColumnDynamicConfigurationGroupFolderName, "ColumnNameRuntime", DynamicCertificateResources.ColumnNameRuntime);

			columnsInfos.Add(serviceType);
			columnsInfos.Add(groupId);
			columnsInfos.Add(folderName);

			return columnsInfos;
		}

		private BrowsableGridColumnInfo GetColumn(string columnPropertyAdapterName, string columnName,
			string toolTipText)
		{
			// The width is set once here, so all three columns share 110, unlike the varying
			// widths in the dialog grid.
			BrowsableGridColumnInfo columnInfo = new BrowsableGridColumnInfo
			{
				ColumnName = columnPropertyAdapterName,
				Caption = CreateResourceBased(columnName),
				ColumnWidth = 110,
				ToolTipText = new MultiLanguageString(toolTipText),
				ToolTipCascadeUri = new Uri("oh-hlp:CTHWC/4741").ToString(),
				CellEditor = new StringCellEditor(),
				CellPainter = new StringCellPainter()
			};
			
			// The sort key is the same name as the bound property, so sorting follows the
			// displayed value.
			columnInfo.SetAscendingSorter(new BrowsingSorter(new SortOrder(columnPropertyAdapterName, SortDirection.Ascending)));
			return columnInfo;
		}

		/// <summary>
		/// Looks the caption up by resource id in DynamicCertificateResources, in the assembly that
		/// holds this class.
		/// </summary>
		private MultilingualText CreateResourceBased(string resourceId)
		{
			string resourceClassName = typeof (DynamicCertificateResources).FullName;
			string assemblyName = this.GetType().Assembly.GetName().Name;
			return MultilingualTextFactory.CreateResourceBased(resourceId, assemblyName, resourceClassName) as MultilingualText;
		}
	}
}
