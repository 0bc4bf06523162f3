/*
 * Builds the text grid's columns from the image manager's language manager and supplies a painter
 * and editor for each column. GetAllColumns yields a name column, a default image column and one
 * column per valid language, and records each language's number through UpdateCache.
 * GetColumnDescriptions takes the column identifiers back and builds one description per
 * identifier. Only the name column is sortable; the image column and every language column share
 * the text/image painter and editor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using static Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Column;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    #region Column Provider

    /// <summary>
    /// provides columns for text grid, based on the language manager contained in the image manager
    /// </summary>
    internal class ColumnProvider : IImageColumnProvider
    {
        /// <summary>
        /// Maps each language name to its language number; it is filled only by UpdateCache and
        /// starts with capacity 32.
        /// </summary>
        private readonly Hashtable languageNumberCache = new Hashtable(32);
        SafeResourceManager safeResourceManager;
        Siemens.Welrator.Hmi.Utah.Common.Base.IContext context;

        /// <summary>
        /// Created on first access for this type and reused on later calls.
        /// </summary>
        internal SafeResourceManager SafeResourceManager
        {
            get
            {
                if (null == safeResourceManager)
                {
                    safeResourceManager = new SafeResourceManager(GetType());
                }
                return safeResourceManager;
            }
        }

        const string defaultImageColumnIdentifier = "DefaultInternalImage";
        const string nameColumnIdentifier = "Name";

        public ColumnProvider(Siemens.Welrator.Hmi.Utah.Common.Base.IContext context)
        {
            this.context = context;
        }

        #region IColumnProvider Members

        /// <summary>
        /// Returns an empty array when mgr, its language manager or its language collection is
        /// null; otherwise the name column comes first, the default image column second, then the
        /// valid languages in collection order.
        /// </summary>
        public Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies.HmiObjectColumn[] GetAllColumns(IImageManager mgr)
        {
            // populate grid with all columns from the language manager
            ArrayList columns = new ArrayList();
            if (null != mgr)
            {
                ILanguageManager langMgr = mgr.LanguageManager;

                if (null != langMgr)
                {
                    // The collection is disposed when the using block ends, after every language
                    // has been visited.
                    using (Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjectCollection languages = langMgr.GetLanguages())
                    {
                        if (null != languages)
                        {
                            columns.Add(new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies.HmiObjectColumn(NameColumnIdentifier, nameColumnIdentifier));

                            Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies.HmiObjectColumn internalImageColumn = new HmiObjectColumn(DefaultImageColumnIdentifier, defaultImageColumnIdentifier);
                            // The image column and each language column list the same referred
                            // property names.
                            internalImageColumn.ReferredPropertyNames = new string[] { "Image", "GenuineContent" };
                            columns.Add(internalImageColumn);

                            foreach (ILanguage language in languages)
                            {
                                // Null or invalid languages get neither a column nor a cache
                                // entry.
                                if ((null != language) && language.IsValid)
                                {
                                    string name = language.Name;
                                    // The language name is passed as both arguments, in the same
                                    // way the constant identifiers are for the first two columns.
                                    Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies.HmiObjectColumn languageColumn = new HmiObjectColumn(name, name);
                                    languageColumn.ReferredPropertyNames = new string[] { "Image", "GenuineContent" };
                                    // store languages into list for later retrieval
                                    columns.Add(languageColumn);
                                    // update language cache
                                    UpdateCache(language);
                                }
                            }
                        }
                    }
                }
            }

            return (Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies.HmiObjectColumn[])columns.ToArray(typeof(Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies.HmiObjectColumn));
        }

		/// <summary>
		/// Returns one description per identifier in the same order; an identifier matching neither
		/// fixed identifier goes to the language branch, and an entry stays null only if its
		/// construction throws, because each exception is logged and the loop continues.
		/// </summary>
		public ColumnDescription[] GetColumnDescriptions(string[] ColumnIdentifiers)
		{
			int n = ColumnIdentifiers.Length;
			// create array full of nulls
			ColumnDescription[] retColDesc = new ColumnDescription[n];

			for (int i = 0; i < n; i++)
			{
				// 1. Name
				if (ColumnIdentifiers[i] == NameColumnIdentifier)
				{
					try
					{
						StringCellPainter namePainter = new StringCellPainter();
						namePainter.ExpandCollapseImageColor = Color.Blue;
						namePainter.IndentRectColor = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.GridIndentRectColor;
						namePainter.IndentLineColor = Siemens.Welrator.Hmi.Utah.Common.UI.Theme.Colors.GridIndentLineColor;
						retColDesc[i] = new ColumnDescription(ColumnIdentifiers[i], namePainter, new UITypeCellEditor(context), 50, false);
						// activate column sorting
						retColDesc[i].Sortable = true;
						retColDesc[i].Hideable = false;
						// The name column is the only sortable column, starts in ascending order
						// and cannot be hidden.
						retColDesc[i].SortOrder = ColumnSortOrder.Ascending;
					}
					catch (Exception ex)
					{
						ErrorService.AddMessageToLogFile(this, ex);
					}
				}
				// 2. DefaultInternalImage
				else if (ColumnIdentifiers[i] == DefaultImageColumnIdentifier)
				{
					try
					{
						StringCellPainter imagePainter = new StringCellPainter();
						retColDesc[i] = new ColumnDescription(ColumnIdentifiers[i], new TextImageCellPainter(context), new TextImageCellEditor(context), 50, false);
						retColDesc[i].Sortable = false;
					}
					catch (Exception ex)
					{
						ErrorService.AddMessageToLogFile(this, ex);
					}
				}
				// 3. other language columns
				else
				{
					try
					{
						string columnIdentifier = ColumnIdentifiers[i];
						retColDesc[i] = new ColumnDescription(columnIdentifier, new TextImageCellPainter(context), new TextImageCellEditor(context), 50, false);
						int languageNumber = (int)this.languageNumberCache[columnIdentifier];
						retColDesc[i].Sortable = false;
					}
					catch (Exception ex)
					{
						ErrorService.AddMessageToLogFile(this, ex);
					}
				}
			}

			return retColDesc;
		}

        public void SetSortConditions(ColumnDescription colDescription)
        {
        }

        #endregion

		// each column of grid will be created by an identifier string
		// col name -> identifier "Name"
		// image/text col -> identifier "Image"
		// language cols -> languageName as identifier

		public virtual string NameColumnIdentifier
		{
			get
			{
				return nameColumnIdentifier;
			}
		}

		public virtual string DefaultImageColumnIdentifier
		{
			get { return defaultImageColumnIdentifier; }
		}
		#region ICacheClient Members

		/// <summary>
		/// Inserts or overwrites the number for the language name, so a repeated name keeps the
		/// most recent number.
		/// </summary>
		public void UpdateCache(ILanguage language)
		{
			string nam = language.Name;
			IDictionary dictionary = languageNumberCache;
			string key = nam;
			// Hashtable.Add throws on an existing key, so an existing entry is overwritten in
			// place instead.
			if (dictionary.Contains(key))
			{
				languageNumberCache[key] = language.LanguageNumber;
				return;
			}

			languageNumberCache.Add(key, language.LanguageNumber);
		}
		#endregion
	}

	#endregion
}
