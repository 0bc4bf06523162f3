using System;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for CultureListView.
	/// </summary>
	public class CultureListView : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListView, IHmiHelpObjectSupport
	{
		public CultureListView()
		{
			AutoArrange = false;
			BorderStyle = BorderStyle.FixedSingle;
			CheckBoxes = true;
			MultiSelect = false;
			Sorting = SortOrder.Ascending;
			// The comparer sorts on column 0, the display name, in the same order as Sorting.
			ListViewItemSorter = new ListViewItemComparer(0, Sorting);
			View = View.List;
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			HideSelection = false;

			// After a handled check change, further clicks within 350 ms are ignored; the tick
			// only switches the timer off again.
			debounceTimer.Interval = 350;
			debounceTimer.Tick += DebounceTimerTick;
		}

		/// <summary>
		/// The background is not painted separately; together with AllPaintingInWmPaint and double
		/// buffering this avoids flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{

		}

		// for fonts and color
		private static Font fontEditLang = null;
		private static Font fontRefLang = null;
		private static Font fontEditRefLang = null;
		private static Font fontRegular = null;
		private static Color colorEditRefLang = Color.Green;
		private static Color colorRegular; 
		private static Color colorPrjLang = Color.Blue;
		private static Color colorNotInstalledLang = Color.Gray;

		//For editing language and reference language
		private ListViewItem lvitemeditlang = null, lvitemreflang = null;
		private LanguageViewData languageViewData = null;

		// flag whether to process check event of listview items
		private bool isChecking = false;

		// flag whether currently initializing this control
		private bool isInitializing = true;

		private System.Windows.Forms.Timer debounceTimer = new System.Windows.Forms.Timer();

		/// <summary>
		/// While initializing or while code sets Checked itself, the event passes through
		/// unchanged. A user click asks the view data to add or delete the language, and the box
		/// goes back to its old state; the box changes later, through OnLanguageViewDataChanged.
		/// </summary>
		protected override void OnItemCheck(ItemCheckEventArgs e)
		{
			if (!isInitializing && !isChecking)
			{
				if (!debounceTimer.Enabled)
				{
					BeginUpdate();
					// get item
					ListViewItem item = Items[e.Index];
					if (null != item)
					{
						// get culture info of current language item via tag sotred in item it
						CultureInfoX cultureInfo = item.Tag as CultureInfoX;
						if (null != cultureInfo)
						{
							if (e.NewValue == CheckState.Checked)
							{// language is checked => new state
								e.NewValue = CheckState.Unchecked;
								languageViewData.CreateProjectLanguage(cultureInfo.Name);
							}
							else
							{// language isn't checked => new state
								e.NewValue = CheckState.Checked;
								languageViewData.DeleteProjectLanguage(cultureInfo);
							}
						}
					}
					EndUpdate();
					debounceTimer.Enabled = true;
				}
				else
				{
					// A click while the debounce timer runs is cancelled.
					e.NewValue = e.CurrentValue;
				}
			}
			base.OnItemCheck(e);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			// set an initialized flag in order not to get item check events
			// when control is initializing
			isInitializing = true;
			base.OnHandleCreated(e);
			isInitializing = false;
		}

		protected override void OnSelectedIndexChanged(System.EventArgs e)
		{
			System.Windows.Forms.ListView.SelectedListViewItemCollection items = SelectedItems;
			if (items.Count > 0)
				SetAutotestInfo(items[0].Text);
			else
				SetAutotestInfo("No item selected");
			base.OnSelectedIndexChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (languageViewData != null)
				{
					languageViewData.LanguageViewDataChanged -= OnLanguageViewDataChanged;
				}

				languageViewData = null;

				debounceTimer.Tick -= DebounceTimerTick;
				debounceTimer.Dispose();
			}
			base.Dispose(disposing);
		}

		private void DebounceTimerTick(object sender, EventArgs e)
		{
			debounceTimer.Enabled = false;
		}

		private void UpdateFonts()
		{
			BeginUpdate();
			// An item that is not set (a language that is not installed) keeps its style.
			if (lvitemreflang == lvitemeditlang)
			{	//For same editing and reference language
				if (lvitemeditlang != null)
				{
					lvitemeditlang.Font = fontEditRefLang;
					lvitemeditlang.ForeColor = colorEditRefLang;
				}
			}
			else
			{	//For different editing and reference language
				//ListView item of old Editing Language
				if (lvitemeditlang != null)
				{
					lvitemeditlang.Font = fontEditLang;
					lvitemeditlang.ForeColor = colorEditRefLang;
				}
				
				//ListView item of old ReferenceLanguage
				if (lvitemreflang != null)
				{
					lvitemreflang.Font = fontRefLang;
					lvitemreflang.ForeColor = colorEditRefLang;
				}
			}
			EndUpdate();
		}

		private void InitAllFont()
		{
			// The fonts and colours are static, so the last list to run InitAllFont decides them
			// for every instance.
			colorRegular = this.ForeColor;
			fontRegular = this.Font;
			fontEditLang = FontGenerator.GenerateFont(this.Font, (this.Font.Style | FontStyle.Bold));
			fontRefLang = FontGenerator.GenerateFont(this.Font, (this.Font.Style | FontStyle.Italic));
			fontEditRefLang = FontGenerator.GenerateFont(this.Font, (this.Font.Style | FontStyle.Bold | FontStyle.Italic));
		}

		/// <summary>
		/// displays list of all available cultures
		/// </summary>
		public void ListCultures(LanguageViewData languageViewData)
		{
			try
			{
				// start initialization
				isInitializing = true;

				BeginUpdate();

                InitAllFont();

				this.languageViewData = languageViewData;

				// get languages in project
				CultureInfoXCollection projectLanguages = this.languageViewData.ProjectLanguages;
				// Starts with all project languages; every one matched by an installed culture is
				// removed, leaving project languages that are not installed on this machine.
				CultureInfoXCollection unusedLanguages = new CultureInfoXCollection();
				foreach (CultureInfoX cultureInfo in projectLanguages)
				{
					unusedLanguages.Add(cultureInfo);
				}

				// register to changes of all collection
				this.languageViewData.LanguageViewDataChanged += this.OnLanguageViewDataChanged;

				//Finds the ReferenceLanguageListViewItem and EditingLanguageListViewItem
				//by comparing the Culture Object with the Refererence Language object
				//and..................with the Editing Language Object
				string sEditLange = this.languageViewData.EditingLanguage;
				string sRefLang = this.languageViewData.ReferenceLanguage;

				// store custom cultures of custom lnaguages in listview item collection
				foreach (CultureInfoX cultureInfo in CultureInfoX.GetCustomCultures(CultureInfoX.CustomCultureTypes.All))
				{
					// Neutral cultures are never listed.
					if (!cultureInfo.IsNeutralCulture)
					{
						bool inProject = (null != projectLanguages.Find(cultureInfo));
						ListViewItem item = CreateListViewItem(cultureInfo);
						// is custom culture contained in project?
						if (inProject)
						{
							unusedLanguages.Remove(cultureInfo);

							// if Language = Ref. and Edit. Language
							if ((cultureInfo.Name == sEditLange) && (cultureInfo.Name == sRefLang))
							{
								item.Checked = true;
								item.Font = fontEditRefLang;
								item.ForeColor = colorEditRefLang;
								lvitemeditlang = lvitemreflang = item;
							}
								// if Language = Editing Language
							else if (cultureInfo.Name == sEditLange)
							{
								item.Checked = true;
								item.Font = fontEditLang;
								item.ForeColor = colorEditRefLang;
								lvitemeditlang = item;
							}
								// if Language = Ref. Language
							else if (cultureInfo.Name == sRefLang)
							{
								item.Checked = true;
								item.Font = fontRefLang;
								item.ForeColor = colorEditRefLang;
								lvitemreflang = item;
							}
							else if (inProject)
							{
								item.Checked = true;
								item.ForeColor = colorPrjLang;
							}
							else
							{
								item.Checked = false;
							}
						}
						else
						{
							item.Checked = false;
						}
					}
				}
				// languages still remaining in unusedList are not installed but are still listed in the project file (UTAH-3298). Add these languages as not installed and checked
				foreach (CultureInfoX unusedLanguage in unusedLanguages)
				{
					ListViewItem unsedLvi = CreateListViewItem(unusedLanguage);
					if (unsedLvi != null)
					{
						unsedLvi.ForeColor = colorNotInstalledLang;
						unsedLvi.Checked = true;
					}
				}

				EndUpdate();
			}
			catch (SystemException sysExcept)
			{
				LanguageSnapinDebug.LogException(this, sysExcept);
				EndUpdate();
				return;
			}
			finally
			{
				// end initialization
				isInitializing = false;
			}

			this.languageViewData.LanguageSnapIn.RegisterHelpInterface(this);

			// Throws when no culture was listed.
			Items[0].Selected = true;
		}

		/// <summary>
		/// handle ui culture change
		/// </summary>
		public void HandleUICultureChange()
		{
			foreach (ListViewItem lvi in Items)
			{
				if (lvi != null)
				{
					if (lvi.Tag != null)
					{
						CultureInfoX cultureInfo = lvi.Tag as CultureInfoX;
						if (cultureInfo != null)
						{
							lvi.Text = cultureInfo.DisplayName;
						}
					}
				}
			}
			Sort();
			// No matching BeginUpdate happens in this method, so callers should call BeginUpdate
			// first.
			EndUpdate();
		}

		/// <summary>
		/// gets or sets selected item based on item text
		/// </summary>
		public string SelectedItemText
		{
			set
			{
				// Returns the first item whose displayed text matches, so it depends on the
				// current UI culture.
				ListViewItem item = FindItem(value);
				if (null != item)
				{
					item.Selected = true;
				}
			}
		}

		/// <summary>
		/// finds list view item based on item text
		/// </summary>
		private ListViewItem FindItem(string text)
		{
			foreach (ListViewItem item in Items)
			{
				if (item.Text == text)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// finds list view item for culture info
		/// </summary>
		private ListViewItem FindItem(CultureInfoX cultureInfo)
		{
			foreach (ListViewItem item in Items)
			{
				CultureInfoX itemCultureInfo = item.Tag as CultureInfoX;
				if ((null != itemCultureInfo) && itemCultureInfo.Equals(cultureInfo))
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// finds list view item for culture info
		/// </summary>
		private ListViewItem FindItemByCultureName(string name)
		{
			foreach (ListViewItem item in Items)
			{
				CultureInfoX itemCultureInfo = item.Tag as CultureInfoX;
				if ((null != itemCultureInfo) && itemCultureInfo.Name == name)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// event handler for updates of language view data
		/// </summary>
		private void OnLanguageViewDataChanged(object sender, LanguageEventArgs args)
		{
			try
			{
				if (null != args)
				{
					// find list view item for changed culture
					ListViewItem item = FindItem(args.Culture);

					// handle any action
					switch (args.Action)
					{
						case Action.Added:
							// A culture added by the view data that is not in the list yet gets a
							// new item. isInitializing stays set while it is added so no check
							// event goes back to the view data.
							if (null == item)
							{
								// create new listview item
								// this item should generated once (and only once) during the project editing session, when the language is enabled.
								isInitializing = true;
								item = CreateListViewItem(args.Culture);
								isInitializing = false;
								Sort();
							}
							if (null != item)
							{
								// the item has a color depending if its known to the operating system or not
								if (args.Culture.IsInstalledCulture)
								{
									item.ForeColor = colorPrjLang;
								}
								else
								{
									item.ForeColor = colorNotInstalledLang;
								}
								if (!item.Checked)
								{
									// avoid CheckChanged-Event
									isChecking = true;
									item.Checked = true;
									isChecking = false;
								}
							}
							break;

						case Action.Removed:
							if (null != item)
							{
								// the item has a color depending if its known to the operating system or not
								if (args.Culture.IsInstalledCulture)
								{
									// A removed installed language shows in the normal colour and
									// stays in the list; a removed language that is not installed
									// stays grey.
									item.ForeColor = colorRegular;
								}
								else
								{
									item.ForeColor = colorNotInstalledLang;
								}
								// avoid ItemCheck-Event
								if (item.Checked)
								{
									isChecking = true;
									item.Checked = false;
									isChecking = false;
								}

							}
							break;

						case Action.EditLanguage:
							if (null != item)
							{
								EditingLanguageListViewItem = item;
							}
							break;

						case Action.ReferenceLanguage:
							if (null != item)
							{
								ReferenceLanguageListViewItem = item;
							}
							break;
					}
				}
			}
			catch (SystemException sysExcept)
			{
				LanguageSnapinDebug.LogException(this, sysExcept);
			}
		}

		/// <summary>
		/// get or set editing language listbox item
		/// </summary>
		private ListViewItem EditingLanguageListViewItem
		{
			get
			{
				return lvitemeditlang;
			}

			set
			{
				// The old item is reset to regular font and project colour before the new one is
				// styled; UpdateFonts then styles both stored items, so a former item that is
				// still the other role gets its style back.
				if (lvitemeditlang != value)
				{
					if (lvitemeditlang != null)
					{
						lvitemeditlang.Font = fontRegular;
						lvitemeditlang.ForeColor = colorPrjLang;
					}
					lvitemeditlang = value;
					UpdateFonts();
				}
			}

		}

		/// <summary>
		/// get or set reference language listbox item
		/// </summary>
		private ListViewItem ReferenceLanguageListViewItem
		{
			get
			{
				return lvitemreflang;
			}

			set
			{
				if (lvitemreflang != value)
				{
					if (lvitemreflang != null)
					{
						lvitemreflang.Font = fontRegular;
						lvitemreflang.ForeColor = colorPrjLang;
					}
					lvitemreflang = value;
					UpdateFonts();
				}
			}

		}

		/// <summary>
		/// creates list view item for culture info and add it to items
		/// </summary>
		private ListViewItem CreateListViewItem(CultureInfoX culture)
		{
			ListViewItem lvi = new ListViewItem(culture.DisplayName);
			lvi.Tag = culture;
			Items.Add(lvi);
			return lvi;
		}

        #region HelpSupport

        public HelpSupportType GetSupportType()
        {
            return HelpSupportType.HelpKeySupport;
        }

        public string GetHelpKey(object sender, System.Drawing.Point ptMouse)
        {
            return "TEXT_LANGUAGESNAPIN_LANGUAGEVIEW_CULTURELISTVIEW";
        }       

        public string GetHelpString(object sender, System.Drawing.Point ptMouse)
        {
            return languageViewData.LanguageSnapIn.LanguageSnapInResourceManager.GetString("TooltipCultureListView", "Check the language to use as the project language.\r\nUncheck the current project language, not to use as the project language.");
        }

        public string HelpFile(object sender)
        {
            // no local HelpFile set
            return null;
        }

        /// <summary>
        /// no values to replace
        /// </summary>
        public string GetActualValue(object sender, String key)
        {
            return null;
        }

        /// <summary>
        /// get area of the help object (replacement text support)
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <returns>the area of the help object</returns>
        public Rectangle GetHelpObjectRectangle(object sender)
        {
            return ClientRectangle;
        }

		#endregion HelpSupport
    }
}
