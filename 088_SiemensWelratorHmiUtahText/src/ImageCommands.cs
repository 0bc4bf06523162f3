using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.CopyConvert;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.AddressParse;
using Siemens.Welrator.Hmi.Utah.Common.UI.CommandFramework;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Reports;


namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Wraps an image and provides an implementation of DataGrid view IViewData
	/// that implements the properties getters and setters. 
    /// </summary>
	public partial class ImageViewData : HmiObjectViewData
	{
		#region Attributes

	    private IImageManager imageManager;
        private SplitterView splitterView;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="coll"></param>
        /// <param name="columns"></param>
        public ImageViewData(IHmiObjectCollection coll, HmiObjectColumn[] columns, IImageManager imageManager, SplitterView view)
            : base(coll, columns)
        {
		    this.imageManager = imageManager;
            this.splitterView = view;

			// A handler is attached on construction and removed in the finalizer.
			base.CreateEvent +=new HmiObjectViewDataCreateEventHandler(HandleCreate);
		}

        /// <summary>
        /// Destructor method.
        /// </summary>
        ~ImageViewData()
        {
			// A new delegate wrapping the same method still removes the handler, because delegate
			// equality compares target and method.
			base.CreateEvent -= new HmiObjectViewDataCreateEventHandler(HandleCreate);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handle DeviceTypeChnaging.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected override void HandleDeviceTypeChanging(object sender, DeviceTypeChangeEventArgs args)
        {
        }
        #endregion
    }

	/// <summary>
	/// Create a grid column for each language in language table.
	/// </summary>
	public class LanguageColumnProvider
	{
        #region Attributes

			/// <summary>
			/// Several members share these fields; languageTable maps language name to the number
			/// used in the sort expressions.
			/// </summary>
			IGrid grid;
			ITextManager textManager;
			IContext snapInContext;
			IDictionary<string, int> languageTable;
			string referenceLanguageName;

        #endregion

        #region Construction

		/// <summary>
		/// Constructor method
		/// </summary>
		/// <param name="grid">Grid that will host the columns.</param>
		/// <param name="snapInContext">The context associated with the snapin.</param>
		/// <param name="textManager">Text manager associated with the context of the snapin.</param>
		/// <param name="languageTable">Dictionary containing the initial language entries.</param>
		/// <param name="referenceLanguageName">The name of the reference language in the language table.</param>
		public LanguageColumnProvider(IGrid grid, IContext snapInContext, ITextManager textManager,
            IDictionary<string, int> languageTable, string referenceLanguageName)
        {
            this.snapInContext = snapInContext;
			this.grid = grid;
			this.textManager = textManager;
			this.languageTable = languageTable;
			this.referenceLanguageName = referenceLanguageName;
        }

        #endregion
		
		/// <summary>
		/// Create nedeed language columns.
		/// </summary>
		/// <returns>An <see cref="HmiObjectColumn"/>[] containing column descriptions.</returns>
		public HmiObjectColumn[] CreateLanguageColumns()
		{
			// Column order is fixed: reference language first, then ReferenceHost, then every
			// other language in the dictionary's key order.
			ArrayList columnsList = new ArrayList();

            // reference language
			columnsList.Add(new HmiObjectColumn(referenceLanguageName, referenceLanguageName));
			columnsList.Add(new HmiObjectColumn("ReferenceHost", "ReferenceHost"));

			// other needed languages
			foreach (string languageName in languageTable.Keys)
			{
                // The reference language is already the first column, so it is skipped here to
                // avoid a duplicate.
                if (languageName != referenceLanguageName)
                {
					// Translation columns also carry "TextTranslationStatus"; the reference column
					// does not.
					columnsList.Add(new HmiObjectColumn(languageName, languageName, null,"TextTranslationStatus"));
                }
			}
			return (HmiObjectColumn[])columnsList.ToArray(typeof(HmiObjectColumn));
		}

        /// <summary>
		/// Create columns for each column in the input array.
		/// </summary>
        /// <param name="columnIdentifiers">Array with names of columns to create column description for.</param>
		/// <returns>A <see cref="ColumnDescription"/>[] containing column descriptions.</returns>
        public ColumnDescription[] CreateColumnDescriptions(string[] columnIdentifiers)
        {
            // One description per identifier, in input order; an empty array gives an empty
            // result.
            ColumnDescription[] columnDescriptions = new ColumnDescription[columnIdentifiers.Length];
            for (int i = 0; i < columnDescriptions.Length; i++)
            {
                string PropertyName = columnIdentifiers[i];
                // ReferenceHost is drawn with icon and text by ImageStringCellPainter, 500 wide,
                // and sorted by its own name.
                if (PropertyName == "ReferenceHost")
                {
					ImageStringCellPainter p = new ImageStringCellPainter();
                    p.ExpandCollapseImageColor = Color.Blue;
                    p.IndentRectColor = Color.LightYellow;
                    p.IndentLineColor = Color.Gray;

                    columnDescriptions[i] = new ColumnDescription(PropertyName, p, null, 500, false);

                    columnDescriptions[i].Hideable = true;
                    columnDescriptions[i].Hidden = false;
                    columnDescriptions[i].Sortable = true;
                    columnDescriptions[i].SortConditionAsc = "ReferenceHost ASC";
                    columnDescriptions[i].SortConditionDesc = "ReferenceHost DESC";
                }
                else
                {
                    // Every other identifier is treated as a language and gets the base text
                    // painter and editor, 100 wide.
                    columnDescriptions[i] = new ColumnDescription(PropertyName, 
                        new BaseTextCellPainter(this.snapInContext, ((IHmiObjects)textManager).GetHmiPrototype(), PropertyName),
                        new BaseTextCellEditor(this.snapInContext, ((IHmiObjects)textManager).GetHmiPrototype(), PropertyName),
                        100, false);
					// Sorting language columns depends on the identifier being in languageTable;
					// unknown ones are made unsortable.
					SetSortCondition(columnDescriptions[i]);
                }
            }
            return columnDescriptions;
        }

		/// <summary>
		/// Set the freshly created language columns to grid
		/// </summary>
		/// <param name="persistencyDataExists">false if no persistency data exists.</param>
        /// <param name="referenceByCaption">Sets the caption of reference (first) column.</param>
        /// <param name="captionItems">If true sets column header captions.</param>
		public void SetLanguageColumns(bool persistencyDataExists, string referenceByCaption, bool captionItems)
		{
            // Assumes the grid's first body holds HmiObjectViewData and has a column for each
            // identifier, else the cast or lookup fails.
            foreach (string Ident in ((HmiObjectViewData)grid.Bodies[0].GridData).ColumnIdentifiers)
            {
                Column column = grid.Bodies[0].Columns[Ident];
                // Only the reference language column is locked and shows the hierarchy; every
                // other column is unlocked and flat.
                if (column.Identifier == referenceLanguageName)
                {
                    column.Lock = true;
                    column.DisplayHierarchy = true;
                }
                else
                {
                    column.Lock = false;
                    column.DisplayHierarchy = false;
                }

                #region Set Column headers
                if (captionItems)
                {
                    string headerCaption = string.Empty;
                    // Padding added to the measured caption width: 100 for the ReferenceHost
                    // column, 10 for a language column.
                    int extra = 0;
                    if (Ident == "ReferenceHost") // Reference column
                    {
                        headerCaption = referenceByCaption;
                        extra = 100;
                    }
                    else // Translation column
                    {
                        // The identifier is taken as a culture name; the null check can never fail
                        // after "new".
                        CultureInfoX cultureInfo = new CultureInfoX(Ident);
                        if (cultureInfo != null)
                        {
                            headerCaption = cultureInfo.DisplayName;
                            extra = 10;
                        }
                    }
                    if (headerCaption != string.Empty)
                    {
                        // Widths are measured only when no saved layout exists, so saved column
                        // widths are kept.
                        if (!persistencyDataExists)
                        {
                            IGridColumnHeader gw = grid.ColumnHeaders[0];
                            Font f = gw.Font;
                            // For example, a caption measured at 57.4 pixels in a language column
                            // gives a width of 57 + 10 = 67.
                            SizeF size;
                            using (Graphics g = Graphics.FromHwnd(gw.BaseControl.Handle))
                            {
                                size = g.MeasureString(headerCaption, f);
                            }
                            column.Width = Convert.ToInt32(size.Width) + extra;
                        }
                        // The caption is written even when a saved layout exists, so header text
                        // follows the current UI language.
                        grid.ColumnHeaders[0].CaptionItems[Ident, 0].Content.WriteAttribute(headerCaption);
                    }
                }
                #endregion
            }
        }

		/// <summary>
		/// For a column set attributes that are needed to sort the column. 
		/// </summary>
		/// <param name="columnDescription">Column description to set attributes to.</param>
		public void SetSortCondition(ColumnDescription columnDescription)
		{
			if (columnDescription != null && columnDescription.PropertyName != "ReferenceHost")
			{
				int number;
				// For example, a language with number 3 sorts by "Language3 ASC" or "Language3
				// DESC".
				if (languageTable.TryGetValue(columnDescription.PropertyName, out number))
				{
					columnDescription.Sortable = true;
					columnDescription.SortConditionAsc = String.Format("Language{0} ASC", number);
					columnDescription.SortConditionDesc = String.Format("Language{0} DESC", number);
					// Only language columns get a default ascending order; ReferenceHost keeps the
					// order set in CreateColumnDescriptions.
					columnDescription.SortOrder = Column.ColumnSortOrder.Ascending;
				}
				else
				{
					columnDescription.Sortable = false;
				}
			}
		}

		/// <summary>
		/// Method to tell LanguageColumnProvider that a language was added.
		/// </summary>
		/// <remarks>
		/// Before appending new column descriptions needed for the language, call this method to keep 
		/// languageTable up to date.
		/// </remarks>
		/// <param name="languageName">Name of the language added.</param>
		/// <param name="languageNumber">The number of the language added.</param>
		public void LanguageAdded(string languageName, int languageNumber)
		{
			// Dictionary.Add throws if the name is already present, so each language may be
			// reported only once until it is removed.
			languageTable.Add(languageName, languageNumber);
		}

		/// <summary>
		/// Method to tell LanguageColumnProvider that a language was removed. 
		/// </summary>
		/// <param name="languageName">Name of the language removed.</param>
		public void LanguageRemoved(string languageName)
		{
			// Removing a name that is not present does nothing.
			languageTable.Remove(languageName);
		}

		/// <summary>
		/// Method to tell LanguageColumnProvider that reference language changed.
		/// </summary>
		/// <param name="referenceLanguageName">The name of the new reference language.</param>
		public void ReferenceLanguageChanged(string referenceLanguageName)
		{
			// Only the stored name changes; columns need to be rebuilt to lock the new reference
			// column.
			this.referenceLanguageName = referenceLanguageName;
		}
	}

    /// <summary>
    /// Combo box adapter that shows and sets the editing language of the language view.
    /// </summary>
    internal class EditingLanguageComboBoxAdapter : ILanguageComboBoxAdapter
    {

        #region ILanguageComboboxAdapter Members

        public virtual string GetLanguageToSelect(LanguageViewData languageViewData)
        {
            return languageViewData.EditingLanguage;            
        }

        public virtual void HandleLanguageSelection(LanguageViewData languageViewData, CultureInfoX language)
        {
            languageViewData.EditingLanguage = language.Name;        
        }

        public virtual bool ShouldSelectItem(Action action)
        {
            // The combo box selects an item only for the EditLanguage action.
            if (action == Action.EditLanguage)
            {
                return true;
            }
            return false;
        }

        public virtual string GetHelpKey()
        {
            return "TEXT_LANGUAGESNAPIN_LANGUAGEVIEW_EDITING_LANGUAGE_COMBOBOX";
        }

        public virtual string GetHelpString(LanguageViewData languageViewData)
        {
            // Falls back to the English tooltip when the resource key is missing.
            return languageViewData.LanguageSnapIn.LanguageSnapInResourceManager.GetString("TooltipEditingLanguage", "Select Editing Project Language");
        }

        #endregion
    }

    /// <summary>
    /// Combo box adapter that shows and sets the reference language of the language view.
    /// </summary>
    internal class ReferenceLanguageComboBoxAdapter : ILanguageComboBoxAdapter
    {

        #region ILanguageComboboxAdapter Members

        public virtual string GetLanguageToSelect(LanguageViewData languageViewData)
        {
            return languageViewData.ReferenceLanguage;
        }

        public virtual void HandleLanguageSelection(LanguageViewData languageViewData, CultureInfoX language)
        {
            languageViewData.ReferenceLanguage = language.Name;
        }

        public virtual bool ShouldSelectItem(Action action)
        {
            // The combo box selects an item only for the ReferenceLanguage action.
            return action == Action.ReferenceLanguage;
        }

        public virtual string GetHelpKey()
        {
            return "TEXT_LANGUAGESNAPIN_LANGUAGEVIEW_REFERENCE_LANGUAGE_COMBOBOX";
        }

        public virtual string GetHelpString(LanguageViewData languageViewData)
        {
            // Falls back to the English tooltip when the resource key is missing.
            return languageViewData.LanguageSnapIn.LanguageSnapInResourceManager.GetString("TooltipReferenceLanguage", "Select Reference Project Language");
        }

        #endregion
    }

    internal class ToolBarEditingLanguageComboBoxAdapter : EditingLanguageComboBoxAdapter
    {
        #region Private members
        IGlobalSelectionService globalselectionservice;
        #endregion

        #region ILanguageComboBoxAdapter Members

        /// <summary>
        /// The editing language is set inside a transaction, preferring the active view's
        /// transaction host and falling back to the context's own.
        /// </summary>
        public override void HandleLanguageSelection(LanguageViewData languageViewData, CultureInfoX language)
        {
            if (globalselectionservice == null)
            {
                // The service is cached after a successful lookup; a null result is retried on the
                // next selection.
                globalselectionservice = languageViewData.Context.GetService(typeof(IGlobalSelectionService)) as IGlobalSelectionService;
            }
            ITransactionHost transaction = null;
            if (globalselectionservice != null)
            {
                IView view = globalselectionservice.ActiveView;
                if (view != null && view.ServiceProvider != null)
                {
                    transaction = view.ServiceProvider.GetService(typeof(ITransactionHost)) as ITransactionHost;
                }
            }
            if(transaction == null)
            {
                transaction = languageViewData.Context.GetService(typeof(ITransactionHost)) as ITransactionHost;
            }
            // If neither source gives a transaction host, the selection is ignored.
            if (transaction != null)
            {
                languageViewData.SetEditingLanguage(language.Name, transaction);
            }
        }

        #endregion
    }

}
