/*
 * Defines the columns of the certificate usage grid: service type, which draws the tree, then
 * group id and folder name, plus an application URI column only when runtime certificate
 * management counts as supported. That decision is made once in the constructor: a feature flag is
 * checked, then a boolean attribute of the CPU reached from the configuration object is read. The
 * same decision also picks the caption resource for the folder-name column. Every column gets
 * string painting and editing and an ascending sorter keyed on its own property name.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Features;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Hwcn.Basics.CsiInterop;
using Siemens.Welrator.Hwcn.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using CellEditor = Siemens.Automation.UI.Controls.Grid.CellEditor;
using CellPainter = Siemens.Automation.UI.Controls.Grid.CellPainter;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController.GridSupports
{
    internal class DynamicCertificateColumnSupport : IColumnSupport
    {
        /// <summary>
        /// These strings are each column's ColumnName and sort key, so they name the row properties
        /// being shown. The browsable provider and the picker type converter refer to the same
        /// names.
        /// </summary>
        private const string ColumnDynamicConfigurationGroupIdName = "DynamicConfigurationGroupId";
        private const string ColumnDynamicConfigurationGroupFolderName = "DynamicConfigurationGroupFolderName";
        private const string ColumnDynamicConfigurationServiceType = "DynamicConfigurationServiceType";
        private const string ColumnDynamicConfigurationApplicationUri = "DynamicConfigurationApplicationUri";

        private readonly IConfigObject m_ConfigObject;

        /// <summary>
        /// Recomputed on every read, so each caller gets new column objects rather than a shared
        /// list.
        /// </summary>
        public IList<BrowsableGridColumnInfo> ColumnInfos => GetColumnInfos();

        /// <summary>
        /// Fixed at construction, so a later change to the feature or the attribute doesn't alter
        /// an existing instance's columns.
        /// </summary>
        private bool IsRuntimeCertificateSupported { get; }

        public DynamicCertificateColumnSupport(IConfigObject configObject)
        {
            m_ConfigObject = configObject;
            // Must run after m_ConfigObject is assigned, because the check navigates from it to
            // the CPU.
            IsRuntimeCertificateSupported = IsCertificateManagementRuntimeSupported();
        }

        private List<BrowsableGridColumnInfo> GetColumnInfos()
        {
            List<BrowsableGridColumnInfo> columnsInfos = new List<BrowsableGridColumnInfo>();

            // Service type is added first and carries DisplaysHierarchy, so expand and collapse
            // are drawn in this column.
            var serviceType = GetColumn(ColumnDynamicConfigurationServiceType, "ColumnNameService", DynamicCertificateResources.ColumnNameService);
            serviceType.DisplaysHierarchy = true;
            serviceType.ColumnWidth = 150;

            var groupId = GetColumn(ColumnDynamicConfigurationGroupIdName, "ColumnNameId", DynamicCertificateResources.ColumnNameId);
            groupId.ColumnWidth = 80;

            string columnName = GetColumnNameForFolderNameColumn();
            // The caption id varies with runtime support, but the tooltip is ColumnNameRuntime in
            // both cases.
            var folderName = GetColumn(ColumnDynamicConfigurationGroupFolderName, columnName, DynamicCertificateResources.ColumnNameRuntime);
            folderName.ColumnWidth = 250;

            columnsInfos.Add(serviceType);
            columnsInfos.Add(groupId);
            columnsInfos.Add(folderName);

            if (IsRuntimeCertificateSupported)
            {
                // Only this optional column is resizable, and its tooltip is a literal rather than
                // a resource text.
                var applicationUri = GetColumn(ColumnDynamicConfigurationApplicationUri, "ApplicationUri", "");
                applicationUri.ColumnWidth = 300;
                applicationUri.AllowResize = true;
                columnsInfos.Add(applicationUri);
            }

            return columnsInfos;
        }

        /// <summary>
        /// Returns a resource id for the folder column caption. When runtime support is off it
        /// returns ColumnNameRuntime, and when it is on it returns
        /// ColumnNameRuntimeCertificateSupported.
        /// </summary>
        private string GetColumnNameForFolderNameColumn()
        {
            if (!IsRuntimeCertificateSupported)
                return "ColumnNameRuntime";

            return "ColumnNameRuntimeCertificateSupported";
        }

        /// <summary>
        /// No default sorter, so rows stay in collection order until the user sorts a column.
        /// </summary>
        public IBrowsingSorter DefaultSorter
        {
            get { return null; }
        }

        /// <summary>
        /// The same painter type is returned for every column, and columnInfo is ignored.
        /// </summary>
        public CellPainter CreatePainter(BrowsableGridColumnInfo columnInfo)
        {
            return new StringCellPainter();
        }

        /// <summary>
        /// The same editor type is returned for every column, and columnInfo is ignored.
        /// </summary>
        public CellEditor CreateEditor(BrowsableGridColumnInfo columnInfo)
        {
            return new StringCellEditor();
        }

        /// <summary>
        /// columnPropertyAdapterName becomes both the bound property name and the sort key.
        /// columnName is a resource id resolved to the caption, and toolTipText is used as literal
        /// text.
        /// </summary>
        private BrowsableGridColumnInfo GetColumn(string columnPropertyAdapterName, string columnName,
            string toolTipText)
        {
            BrowsableGridColumnInfo columnInfo = new BrowsableGridColumnInfo
            {
                ColumnName = columnPropertyAdapterName,
                Caption = CreateResourceBased(columnName),
                ToolTipText = new MultiLanguageString(toolTipText),
                ToolTipCascadeUri = new Uri("oh-hlp:CTHWC/4741").ToString(),
                CellEditor = new StringCellEditor(),
                CellPainter = new StringCellPainter()
            };
            columnInfo.SetAscendingSorter(new BrowsingSorter(new SortOrder(columnPropertyAdapterName, SortDirection.Ascending)));
            return columnInfo;
        }

        /// <summary>
        /// Resolves the id against DynamicCertificateResources in the assembly that holds this
        /// class. The as cast yields null if the factory returns another text type.
        /// </summary>
        private MultilingualText CreateResourceBased(string resourceId)
        {
            string resourceClassName = typeof (DynamicCertificateResources).FullName;
            string assemblyName = this.GetType().Assembly.GetName().Name;
            return MultilingualTextFactory.CreateResourceBased(resourceId, assemblyName, resourceClassName) as MultilingualText;
        }

        /// <summary>
        /// Two gates apply in order: the feature flag first, then the attribute read, which runs
        /// only if the flag is on. The bool the read returns is not consulted; only whether
        /// attributeAccessCode reports the access as okay decides the result.
        /// </summary>
        private bool IsCertificateManagementRuntimeSupported()
        {
            if (!FeatureSet.Current.IsEnabled("Hwcn-DynamicCertificateUsageSupport"))
                return false;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            NavigationUtilities.GetCpu(m_ConfigObject).AttributeAccess.GetAnyAttribute<bool>("EnableCertificateManagementRuntimeService", attributeAccessCode, false);
            return attributeAccessCode.IsOkay;
        }
    }
}
