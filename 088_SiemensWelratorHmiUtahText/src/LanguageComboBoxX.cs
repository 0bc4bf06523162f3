using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A combo box of the project languages (by display name) for one language role (editing or
	/// reference language): its adapter says which language to select and takes the user's choice;
	/// it follows the language view data's changes.
	/// </summary>
	public class LanguageComboBoxX : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ComboBox
	{
		private LanguageViewData languageViewData;
		private ILanguageComboBoxAdapter adapter;
		private bool filling;

		public LanguageComboBoxX()
		{
			this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		/// <summary>Shows the project languages and selects the adapter's language.</summary>
		public void Initialize(LanguageViewData languageViewData, ILanguageComboBoxAdapter adapter)
		{
			this.languageViewData = languageViewData;
			this.adapter = adapter;
			this.languageViewData.LanguageViewDataChanged += this.OnLanguageViewDataChanged;
			this.FillItems();
		}

		/// <summary>Shows the language names in the new language of the user interface.</summary>
		public void HandleUICultureChange()
		{
			this.FillItems();
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (!this.filling && this.adapter != null && this.SelectedItem is LanguageItem item)
			{
				this.adapter.HandleLanguageSelection(this.languageViewData, item.Culture);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.languageViewData != null)
			{
				this.languageViewData.LanguageViewDataChanged -= this.OnLanguageViewDataChanged;
			}
			base.Dispose(disposing);
		}

		private void OnLanguageViewDataChanged(object sender, LanguageEventArgs args)
		{
			if (this.adapter == null || !this.adapter.ShouldSelectItem(args.Action))
			{
				this.FillItems();
			}
			else
			{
				this.Select(args.LanguageName);
			}
		}

		private void FillItems()
		{
			if (this.languageViewData == null)
			{
				return;
			}
			this.filling = true;
			try
			{
				this.Items.Clear();
				foreach (CultureInfoX culture in this.languageViewData.ProjectLanguages)
				{
					this.Items.Add(new LanguageItem(culture));
				}
			}
			finally
			{
				this.filling = false;
			}
			this.Select(this.adapter?.GetLanguageToSelect(this.languageViewData));
		}

		private void Select(string languageName)
		{
			this.filling = true;
			try
			{
				for (int i = 0; i < this.Items.Count; i++)
				{
					if (((LanguageItem)this.Items[i]).Culture.Name == languageName)
					{
						this.SelectedIndex = i;
						return;
					}
				}
			}
			finally
			{
				this.filling = false;
			}
		}

		private sealed class LanguageItem
		{
			public LanguageItem(CultureInfoX culture)
			{
				this.Culture = culture;
			}

			public CultureInfoX Culture { get; }

			public override string ToString()
			{
				return this.Culture.DisplayName;
			}
		}
	}
}
