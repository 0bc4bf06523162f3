/*
 * Describes a three-column power usage grid for module type name, slot and supply consumption,
 * bound to the Module, Slot and SupplyConsumption members of each row. Services advertises only
 * the attributes provider, and GetService hands out a new PowerUsageGridAttributesProvider for
 * that type and null for any other. The grid offers no commands.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.UI.Abstraction.Grid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation
{
   #region Power usage grid view description
   /// <summary>
   /// Describes the grid view for the power usage by
   /// providing a list of columns.
   /// </summary>
   class PowerUsageGridViewDescription : IViewDescription, IServiceProvider
   {

      #region IServiceProvider Members

      public object GetService(Type serviceType)
      {
         // Each request creates a new provider instance.
         if (serviceType == typeof(IAttributesProvider))
            return new PowerUsageGridAttributesProvider();
         return null;
      }

      #endregion

      #region IViewDescription Members

      public IEnumerable<Column> Columns
      {
         // A new column list is built on every read, so separate readers never share column
         // objects.
         get { return GetColumns(); }
      }

      public ViewDescriptionServices Services
      {
         get { return ViewDescriptionServices.AttributesProvider; }
      }


      public IEnumerable<CommandDescription> CommandDescriptions
      {
         get { return GetCommandDescriptions(); }
      }

      #endregion

      #region private methods
      /// <summary>
      /// All three columns are 110 wide, show text and sort ascending by their localized column
      /// name; each has its own help link.
      /// </summary>
      private IList<Column> GetColumns()
      {
         IList<Column> columns = new List<Column>();

         // The caption is resource-based text resolved through the factory, while the tooltip is
         // built from the DialogResource string value.
         Column column = new Column
         {
            BindingName = "Module",
            Caption = CreateResourceBased("Column_TypeName"),
            Width = 110,
            ToolTipText = new MultiLanguageString(DialogResource.Column_TypeName),
            HelpUri = new Uri("oh-hlp:CTHWC/4741"),
            AscendingSorter = new BrowsingSorter(new SortOrder(DialogResource.Column_TypeName, SortDirection.Ascending)),
            Visualization = Visualization.Create(VisualizationType.Text)
         };
         columns.Add(column);

         column = new Column
         {
            BindingName = "Slot",
            Caption = CreateResourceBased("Column_Slot"),
            Width = 110,
            ToolTipText = new MultiLanguageString(DialogResource.Column_Slot),
            HelpUri = new Uri("oh-hlp:CTHWC/4742"),
            AscendingSorter = new BrowsingSorter(new SortOrder(DialogResource.Column_Slot, SortDirection.Ascending)),
            Visualization = Visualization.Create(VisualizationType.Text)
         };
         columns.Add(column);

         column = new Column
         {
            BindingName = "SupplyConsumption",
            Caption = CreateResourceBased("Column_PowerConsumption"),
            Width = 110,
            ToolTipText = new MultiLanguageString(DialogResource.Column_PowerConsumption),
            HelpUri = new Uri("oh-hlp:CTHWC/4743"),
            AscendingSorter = new BrowsingSorter(new SortOrder(DialogResource.Column_PowerConsumption, SortDirection.Ascending)),
            Visualization = Visualization.Create(VisualizationType.Text)
         };
         columns.Add(column);

         return columns;
      }

      /// <summary>
      /// Create a resource-based multilanguage text.
      /// </summary>
      private MultilingualText CreateResourceBased(string resourceId)
      {
         // Resolves the id against the resource base name given here, inside the named assembly.
         return MultilingualTextFactory.CreateResourceBased(
             resourceId,
             "Siemens.Welrator.Hwcn.XddBusinessLogic",                
             "Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources.DialogResource");
      }
      /// <summary>
      /// Create an empty command descriptions list.
      /// </summary>
      private List<CommandDescription> GetCommandDescriptions()
      {
         // An empty list means no commands are offered for the grid.
         return new List<CommandDescription>();
      }


      #endregion
   }
   #endregion
}
