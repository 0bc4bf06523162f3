/*
 * Describes a grid view with two text columns, bound to Slot and ArticleNumber. Each column has a
 * localized caption and tooltip, a help link, a fixed width and an ascending sorter. The grid host
 * calls GetService, which returns the companion attributes provider, and reads Columns and
 * CommandDescriptions. Each read of those properties builds a fresh collection, and the command
 * list is always empty.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Abstraction.Grid;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules.GridSupport.Grid.GridSupports
{
    class ET200MReplaceModuleGridViewDescription : IViewDescription
    {
        public object GetService(Type serviceType)
        {
            // Only the attributes provider is offered, and a new instance is created for each
            // request.
            if (serviceType == typeof(IAttributesProvider))
            {
                return new ET200MReplaceModuleGridAttributesProvider();
            }

            // Any other service type gets null, which tells the caller it is not supported.
            return null;
        }

        /// <summary>
        /// Expression-bodied, so every read rebuilds the column list instead of caching it.
        /// </summary>
        public IEnumerable<Column> Columns => GetColumns();

        public ViewDescriptionServices Services => ViewDescriptionServices.CreatableDescription;

        public IEnumerable<CommandDescription> CommandDescriptions => GetCommandDescriptions();

        private IList<Column> GetColumns()
        {
            IList<Column> columns = new List<Column>();

            // The caption is built by resource id through the factory, while the tooltip and sort
            // key use the DialogResource string as read at this moment.
            Column column = new Column()
            {
                BindingName = "Slot",
                Caption = CreateResourceBased("Column_Slot"),
                Width = 110,
                ToolTipText = new MultiLanguageString(DialogResource.Column_Slot),
                HelpUri = new Uri("oh-hlp:CTHWC/9152"),
                AscendingSorter = new BrowsingSorter(new[]
                {
                    new SortOrder(DialogResource.Column_Slot, SortDirection.Ascending)
                }),
                Visualization = Visualization.Create(VisualizationType.Text)
            };
            columns.Add(column);

            // Same settings as the Slot column except for the binding, the resource entry and the
            // help target.
            Column column1 = new Column()
            {
                BindingName = "ArticleNumber",
                Caption = CreateResourceBased("Column_OrderNumber"),
                Width = 110,
                ToolTipText = new MultiLanguageString(DialogResource.Column_OrderNumber),
                HelpUri = new Uri("oh-hlp:CTHWC/9153"),
                AscendingSorter = new BrowsingSorter(new[]
                {
                    new SortOrder(DialogResource.Column_OrderNumber, SortDirection.Ascending)
                }),
                Visualization = Visualization.Create(VisualizationType.Text)
            };
            columns.Add(column1);

            return columns;
        }

        private MultilingualText CreateResourceBased(string resourceId)
        {
            // Passes the resource id along with an assembly name and the full resource type name,
            // with null as the last argument.
            return MultilingualTextFactory.CreateResourceBased(resourceId, "Siemens.Welrator.Hwcn.XddBusinessLogic", "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources.DialogResource", null);
        }

        /// <summary>
        /// Returns an empty list, so the view adds no commands of its own.
        /// </summary>
        private List<CommandDescription> GetCommandDescriptions()
        {
            List<CommandDescription> cmdDescriptions = new List<CommandDescription>();
            return cmdDescriptions;
        }
    }
}
